using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Schemas;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Common;
using Microsoft.Win32.SafeHandles;
using Task = System.Threading.Tasks.Task;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Determines if a content manifest cache is deleted and/or complete.
    /// </summary>
    public class CacheConsistencyExecItem : ExecutionItem
    {
        private const uint E_FAIL = 0x80004005;

        public ICacheUtility DeploymentCacheUtility { get; set; }

        /// <summary>
        /// The deployment object cache.
        /// </summary>
        public IDeploymentObjectCache DeploymentObjectCache { get; set; }
        

        /// <summary>
        /// Creates an instance of CacheConsistencyExecItem with the specified parameters.
        /// </summary>
        /// <param name="executionPlan">The parent execution plan owning this item.</param>
        /// <param name="executionRecord">The execution record details.</param>
        public CacheConsistencyExecItem(ExecutionPlan executionPlan, ExecutionRecord executionRecord)
            : base(executionPlan, executionRecord)
        {
        }

        /// <summary>
        /// Checks that the cache of the content manifest belonging to the deployment manifest exists and is complete.
        /// 
        /// Return values:
        ///  success = true  - No content manifest is associated with the deployment manifest, or the cache is
        ///                    consistent and no download is needed.
        ///  success = false - The cache could not be created, was refreshed, or still lacks content, so a
        ///                    download is required.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override async Task<(uint, uint, bool)> ExecuteAsync(CancellationToken cancellationToken)
        {
            // Yielding first hands the caller a pending task before any of the cache work below
            // runs.
            await Task.Yield();
            DeploymentManifest deploymentManifest;
            if (!DeploymentObjectCache.GetDeploymentManifest(ExecutionRecord.ManifestId, out deploymentManifest))
            {
                Logger.TraceSource.Error($"GetDeploymentManifest({ExecutionRecord.ManifestId}) failed!");
                // This is the only path that reports E_FAIL. Every later failure returns SFD_S_OK
                // with success false, which signals that a download is needed rather than an
                // error.
                return (E_FAIL, 0, false);
            }
            Guid contentManifestId = default;
            if (!deploymentManifest.GetContentManifestId(out contentManifestId))
            {
                ExecutionLogger?.Log((int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_INFO, "Warning: No content manifest associated with deployment manifest.");
                // With no content manifest there is nothing to cache or download, so this counts
                // as consistent.
                return (ReturnCodes.SFD_S_OK, 0, true);
            }
            SecurityIdentifier sid;
            if (!GetDeploymentUser(out sid))
            {
                Logger.TraceSource.Error($"GetDeploymentUser({ExecutionRecord.ManifestId}) failed!");
                // Without a deployment user the cache cannot be checked, so fall back to requiring
                // a download.
                return (ReturnCodes.SFD_S_OK, 0, false);
            }
            bool refreshed;
            if (!DeploymentCacheUtility.CreateCache(contentManifestId, sid, out refreshed ))
            {
                Logger.TraceSource.Error($"CreateCache({contentManifestId}, {ExecutionRecord.ManifestId}) failed!");
                return (ReturnCodes.SFD_S_OK, 0, false );
            }
            // A refreshed cache skips the delta check and reaches the final return, so it still
            // reports success false.
            if (!refreshed)
            {
                // If the cache was refreshed this iteration, the cache has already been validated and corrected (if necessary),
                // so skip this step.
                IEnumerable<ContentManifestContent> contents;
                // If the delta lookup fails, control falls through to the download result. Only an
                // empty delta proves the cache is complete.
                if (DeploymentCacheUtility.GetDeltaCache(contentManifestId, out contents))
                {
                    if( !contents.Any() )
                    {
                        ExecutionLogger?.Log((int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_INFO, "Cache is consistent.  Download not needed.");
                        return (ReturnCodes.SFD_S_OK, 0, true);
                    }
                }
            }
            // This is reached when the cache was refreshed, the delta lookup failed, or content is
            // still missing.
            return (ReturnCodes.SFD_S_OK, 0, false);
        }
    }
}
