/*
 * Downloads a content manifest's files through a BITS job and returns an HRESULT-style result
 * together with a packed retry status. DownloadAsync checks its inputs, gets a logger and a
 * progress sink from the service provider, opens the manifest's state record and asks the cache
 * utility for a delta of the contents. An empty delta ends the call with success. Otherwise it
 * gets a BITS job through the job utilities, syncs the job's files with the needed contents and
 * waits for completion. Depending on the outcome, it then saves BranchCache statistics, keeps the
 * job, or cancels it, and clears the record's BITSJob value unless the job is kept.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BITSReference1_5;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Deployment.Downloader.BITS;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    /// <summary>
    /// This class provides methods for downloading content using BITS (1.5) API.
    /// </summary>
    public class Downloader : IContentDownloader
    {
        private readonly ICacheUtility deploymentCacheUtility;
        private readonly IStateStore stateStore;
        private readonly IBITSJobUtils bitsJobUtils;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deploymentCacheUtility"></param>
        /// <param name="stateStore"></param>
        /// <param name="sfdFlags"></param>
        /// <param name="bitsJobUtils"></param>
        public Downloader(ICacheUtility deploymentCacheUtility, IStateStore stateStore, ISfdFlags sfdFlags, IBITSJobUtils bitsJobUtils)
        {
            this.deploymentCacheUtility = deploymentCacheUtility;
            this.stateStore = stateStore;
            this.bitsJobUtils = bitsJobUtils;
            // The ShortDownloadRetry flag cuts retries to 1 attempt at a 5-second interval,
            // instead of the defaults of 3 attempts at 300 seconds.
            if (sfdFlags.HasFlag("ShortDownloadRetry"))
            {
                this.DefaultRetries = 1;
                this.DefaultInterval = 5;
            }
        }

        public int DefaultInterval { get; private set; } = 300;
        public int DefaultRetries { get; private set; } = 3;

        /// <summary>
        /// Download an item
        /// </summary>
        /// <param name="contentManifest"></param>
        /// <param name="services"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>a tuple of the result and the retry status as a combined value</returns>
        public async Task<(uint, uint)> DownloadAsync(
            ContentManifest contentManifest,
            EvteTo.Hub.SfdAgent.Deployment.IServiceProvider services,
            CancellationToken cancellationToken)
        {
            // Failures before the retry status is built return 0 as the retry part of the tuple;
            // every later failure carries the computed retry status.
            if (contentManifest == null || services == null)
            {
                TraceSourceExtensions.Error(Logger.TraceSource, $"contentManifest or services cannot be null.");
                return (0x80004005, 0);
            }

            if (!services.GetService<IDeploymentLogger>(out IDeploymentLogger logger))
            {
                TraceSourceExtensions.Error(Logger.TraceSource, $"GetService<ILogger> failed.");
                return (0x80004005, 0);
            }

            TraceSourceExtensions.Information(Logger.TraceSource, $"Set default retry interval to {this.DefaultInterval} secs and {this.DefaultRetries} attempts");
            // Convert.ToUInt16 and Convert.ToByte throw on out-of-range values; both the default
            // and the short settings fit.
            var retryStatus = RetryStatus.GetRetryInfo(Convert.ToUInt16(this.DefaultInterval), Convert.ToByte(this.DefaultRetries));

            // A missing progress service is only logged and does not stop the download.
            if (!services.GetService<IDownloadProgress>(out IDownloadProgress dr_progress))
            {
                TraceSourceExtensions.Error(Logger.TraceSource, $"GetService<IDownloadProgress> failed.");
            }

            var cmid = default(Guid);
            if (!GuidExtensions.FromString(contentManifest.Identity?.Id, ref cmid))
            {
                logger.Log(DeploymentLogLevel.ERROR, "Unable to get CMID");
                return (0x80004005, retryStatus);
            }

            if (!this.stateStore.OpenRecord("ContentManifests", cmid.AsString(false), false, out var cmRecord))
            {
                logger.Log(DeploymentLogLevel.ERROR, String.Format("Unable to open CMID {0} record", cmid));
                return (0x80004005, retryStatus);
            }

            // Check for consistency of the cache
            if (this.deploymentCacheUtility.GetDeltaCache(cmid, out var contents) && !contents.Any())
            {
                logger.Log(DeploymentLogLevel.ERROR, "Cache is consistent.  Download not needed.");
                return (0, retryStatus);
            }

            // When no delta list came back, the full manifest contents are used. When a non-empty
            // delta came back, only those entries are synced into the job.
            if (contents == null)
            {
                if (contentManifest.Contents == null)
                {
                    TraceSourceExtensions.Error(Logger.TraceSource, $"ContentManifest has no contents!");
                    return (0x80004005, retryStatus);
                }
                contents = contentManifest.Contents;
            }


            // Choosing the job is left to the job utilities, which receive the manifest id and its
            // state record.
            if (!this.bitsJobUtils.GetBitsJob(cmid, cmRecord, logger, out var bitsJob))
            {
                TraceSourceExtensions.Error(Logger.TraceSource, $"GetBitsJob({cmid}) failed.");
                return (0x80004005, retryStatus);
            }
            if (!this.bitsJobUtils.SyncJobWithContent(cmid, contents, bitsJob, logger))
            {
                TraceSourceExtensions.Error(Logger.TraceSource, $" failed {cmid}");
                return (0x80004005, retryStatus);
            }

            // The progress sink, logger and manifest are attached before the wait, so progress and
            // log output reach the caller while the job runs.
            bitsJob.SetProgressCallback(dr_progress);
            bitsJob.SetLogger(logger);
            bitsJob.SetContentManifest(contentManifest);
            var hrResult = await bitsJob.WaitForCompletionAsync(cancellationToken).SuppressContextFlow();
            switch (hrResult)
            {
                // On success, a failed statistics save is only logged and does not change the
                // result; the BITSJob value is removed and the call returns (0, retryStatus).
                case 0: // S_OK
                        // Completed normally
                        //
                    if (!this.bitsJobUtils.SaveBranchCacheStatisticsForJob(bitsJob, cmid, cmRecord, logger))
                    {
                        TraceSourceExtensions.Error(Logger.TraceSource, "Failed to save BranchCache statistics.");
                    }
                    cmRecord.DeleteValue("BITSJob");
                    break;
                // Cancellation keeps both the job and the record's BITSJob value, and it reports
                // its own code instead of S_FALSE.
                case 1: // S_FALSE
                        // Canceled, save job
                        //
                    return (0x8000000A, retryStatus);
                // Any other code cancels the BITS job and clears the record's BITSJob value, then
                // returns that same code to the caller.
                default:
                    bitsJob.Cancel();
                    cmRecord.DeleteValue("BITSJob");
                    break;
            }

            return (hrResult, retryStatus);
        }
    }
}
