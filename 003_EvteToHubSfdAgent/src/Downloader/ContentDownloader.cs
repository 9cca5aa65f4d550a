using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Downloader.Adaptiva;
using EvteTo.Hub.SfdAgent.Downloader.BITS;

namespace EvteTo.Hub.SfdAgent.Downloader
{
    /// <summary>
    /// Chooses the transport for content downloads: the peer-to-peer client when it reports active,
    /// otherwise background transfers. The dependencies passed in are held and handed to whichever
    /// downloader is built.
    /// </summary>
    public class ContentDownloader
    {
        private readonly ICacheUtility deploymentCacheUtility;
        private readonly IAdaptivaClient adaptivaClient;
        private readonly IStateStore stateStore;
        private readonly BranchCache branchCache;
        private readonly ISfdFlags sfdFlags;

        /// <summary>
        /// Initialize a new ContentDownloader instance.
        /// Keeps track of all external parameters to use while resolving a downloader instance
        /// </summary>
        /// <param name="deploymentCacheUtility">Cache Utility</param>
        /// <param name="adaptivaClient">Adaptiva Client instance</param>
        /// <param name="stateStore">State Store instance</param>
        /// <param name="sfdFlags">Sfd Flags instance</param>
        /// <param name="branchCache">BranchCache instance</param>
        public ContentDownloader(IAdaptivaClient adaptivaClient, ICacheUtility deploymentCacheUtility, IStateStore stateStore, ISfdFlags sfdFlags, BranchCache branchCache)
        {
            this.adaptivaClient = adaptivaClient;
            this.deploymentCacheUtility = deploymentCacheUtility;
            this.stateStore = stateStore;
            this.branchCache = branchCache;
            this.sfdFlags = sfdFlags;
        }

        /// <summary>
        /// Resolves a downloader instance based on adaptiva availability, otherwise BITS is resolved instead.
        /// Requires the respective parameters to be set during initialization
        /// </summary>
        /// <param name="logger">Deployment Log</param>
        /// <param name="downloader">Downloader Output</param>
        public bool ResolveDownloader(IDeploymentLogger logger, out IContentDownloader downloader)
        {
            // The peer-to-peer client is checked on every call, so the transport can change
            // between calls when its state changes.
            if (adaptivaClient.IsActive())
            {
                logger?.Log(DeploymentLogLevel.Info, "Transport: P2P");
                // The peer-to-peer downloader takes neither the state store nor the branch cache.
                downloader = new Adaptiva.Downloader(deploymentCacheUtility, sfdFlags, adaptivaClient);

                return true;
            }

            logger?.Log(DeploymentLogLevel.Info, "External P2P client isn't available or activated.");
            logger?.Log(DeploymentLogLevel.Info, "Transport: BITS");

            // The job helper for background transfers is created only on this path, and the branch
            // cache is passed to it rather than to the downloader.
            var bitsJobUtils = new Deployment.Downloader.BITS.BITSJobUtils(deploymentCacheUtility, branchCache);
            downloader = new BITS.Downloader(deploymentCacheUtility, stateStore, sfdFlags, bitsJobUtils);
            // Always returns true, so callers never see a failure from this method; an exception
            // from the activity check is not caught here.
            return true;
        }
    }
}
