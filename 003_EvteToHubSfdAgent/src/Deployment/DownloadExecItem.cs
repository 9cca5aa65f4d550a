/*
 * Runs the download step of a deployment plan for one execution record. It looks up the record's
 * deployment manifest in the object cache, resolves a downloader plugin, and follows the manifest
 * to its content manifest. It then hands that content manifest to the downloader. The result is a
 * triple of result code, downloaded amount and success flag. Every failure and exception comes
 * back as E_FAIL with nothing downloaded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Downloader;
using EvteTo.Hub.SfdAgent.Interop.Windows;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public class DownloadExecItem : ExecutionItem
    {
        /// <summary>
        /// Both properties must be set before ExecuteAsync runs; a null here throws inside the try
        /// block and ends as E_FAIL.
        /// </summary>
        public ContentDownloader ContentDownloader { get; set; }
        public IDeploymentObjectCache DeploymentObjectCache { get; set; }

        public DownloadExecItem(ExecutionPlan executionPlan, ExecutionRecord executionRecord)
            : base(executionPlan, executionRecord)
        {
        }

        /// <summary>
        /// The first item reports whether the step could run, and the third reports whether the
        /// download itself succeeded.
        /// </summary>
        public async override Task<(uint, uint, bool)> ExecuteAsync(CancellationToken cancellationToken)
        {
            Guid contentManifestId = default;
            try
            {
                if (!DeploymentObjectCache.GetDeploymentManifest(ExecutionRecord.ManifestId, out var deploymentManifest))
                {
                    Logger.TraceSource.Error("Failed to get deployment manifest");
                    return (ResultCodes.E_FAIL, 0, false);
                }

                if (!ContentDownloader.ResolveDownloader(ExecutionLogger, out var contentDownloader))
                {
                    Logger.TraceSource.Error("Failed to load downloader plugin");
                    return (ResultCodes.E_FAIL, 0, false);
                }

                // A deployment manifest without content is not an error: the step succeeds with
                // zero downloaded.
                if (!deploymentManifest.GetContentManifestId(out contentManifestId))
                {
                    ExecutionLogger?.Log(LogLevel.Info, "Warning: No content manifest associated with deployment manifest.");
                    return (ResultCodes.S_OK, 0, true);
                }

                if (!DeploymentObjectCache.GetContentManifest(contentManifestId, out var contentManifest))
                    return (ResultCodes.E_FAIL, 0, false);

                var requestStart = Environment.TickCount;
                ExecutionLogger?.Log(LogLevel.Info, "Download started...");
                // This item is passed to the downloader along with the content manifest and the
                // cancellation token.
                var (downloadResult, contentDownloaded) = await contentDownloader
                    .DownloadAsync(contentManifest, this, cancellationToken)
                    .SuppressContextFlow();

                // TickCount is in milliseconds and integer division truncates, so 2500 ms logs as
                // 2.
                ExecutionLogger?.Log(LogLevel.Info, $"Download request completed in {(Environment.TickCount - requestStart) / 1000}/sec. Result = {downloadResult:X}");
                // S_OK is returned even when the download failed; that outcome is carried only by
                // the third item.
                return (ResultCodes.S_OK, contentDownloaded, downloadResult.Succeeded());
            }
            catch (Exception e)
            {
                Logger.TraceSource.Error(e);
                return (ResultCodes.E_FAIL, 0, false);
            }
        }
    }
}
