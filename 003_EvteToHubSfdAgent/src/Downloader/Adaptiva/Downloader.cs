/*
 * Downloads a content manifest's files into the deployment cache through the injected client and
 * returns an HRESULT together with a retry value. The public DownloadAsync checks its inputs, gets
 * the logger and an optional progress callback from the service provider, and asks the cache
 * utility for the contents still missing. It passes that list to the private DownloadAsync. On a
 * thread-pool task, that method starts one P2P download per content, then polls every started
 * download until all report done or the token is cancelled. On any failure it passes the source
 * ids gathered so far to Cancel, which cancels them in parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.HubApi.Apps;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Converters;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;
using IServiceProvider = EvteTo.Hub.SfdAgent.Deployment.IServiceProvider;

namespace EvteTo.Hub.SfdAgent.Downloader.Adaptiva
{
    /// <summary>
    /// Holds no per-download state, so each download call keeps its own list of source ids.
    /// </summary>
    public class Downloader : IContentDownloader
    {
        /// <summary>
        /// A source whose Type matches this value, ignoring case, carries the P2P content id. Every
        /// other source value is collected as a fallback URL.
        /// </summary>
        private const string ADAPTIVA_DOWNLOAD_URL_TYPE = "P2P";
        /// <summary>
        /// The defaults are 5 and 3. When the ShortDownloadRetry flag is set, the constructor
        /// lowers DefaultRetries to 1 and leaves DefaultInterval at 5.
        /// </summary>
        public int DefaultInterval { get; private set; } = 5;
        public int DefaultRetries { get; private set; } = 3;
        private readonly ICacheUtility deploymentCacheUtility;
        private readonly IAdaptivaClient adaptivaClient;
        public Downloader(ICacheUtility deploymentCacheUtility, ISfdFlags sfdFlags, IAdaptivaClient adaptivaClient)
        {
            this.deploymentCacheUtility = deploymentCacheUtility;
            this.adaptivaClient = adaptivaClient;

            // sfdFlags may be null, in which case both defaults stay as they are.
            if (null != sfdFlags && sfdFlags.HasFlag("ShortDownloadRetry")) {
                DefaultRetries = 1;
                DefaultInterval = 5;
            }
        }

        /// <summary>
        /// Returns (HRESULT, retry value). The second element is 0 only when the inputs or the
        /// logger are missing. Every later path returns the value built by
        /// RetryStatus.GetRetryInfo(300, 3).
        /// </summary>
        public async Task<(uint, uint)> DownloadAsync(
            ContentManifest contentManifest,
            IServiceProvider services,
            CancellationToken cancellationToken) {

            if (null == contentManifest || null == services) {
                Logger.TraceSource.Error("contentManifest or services cannot be null.");

                return ((uint)HRESULT.E_FAIL, 0);
            }

            if (!services.GetService(out IDeploymentLogger logger)) {
                Logger.TraceSource.Error("GetService<ILogger> Failed!");

                return ((uint)HRESULT.E_FAIL, 0);
            }

            var retryInfo = RetryStatus.GetRetryInfo(300, 3);

            // A missing progress callback is only logged. The download still runs, and progress
            // reports are skipped through the null-conditional call further down.
            if (!services.GetService(out IDownloadProgress progressCallback)) {
                Logger.TraceSource.Error("GetService<IDownloadProgress> Failed!");
            }

            Guid cmId = default;
            // The identity id must parse as a Guid. It keys both cache lookups and every progress
            // report.
            if (!GuidExtensions.FromString(contentManifest.Identity?.Id, ref cmId)) {
                logger.Log(ILogger.TRACE, "Unable to get CMID");
                return ((uint)HRESULT.E_FAIL, retryInfo);
            }

            // A successful delta lookup that returns an empty list means the cache already holds
            // everything, so the call succeeds without contacting the client.
            if (deploymentCacheUtility.GetDeltaCache(cmId, out var contents)) {
                if (!contents.Any()) {
                    logger.Log(ILogger.TRACE, "Cache is consistent.  Download not needed.");
                    return ((uint)HRESULT.S_OK, retryInfo);
                }
            }

            // Any non-null list left by GetDeltaCache becomes the work set. Only a null list falls
            // back to the manifest's full content list, and that list must itself be present.
            if (null == contents) {
                if (null == contentManifest.Contents) {
                    Logger.TraceSource.Error("ContentManifest has no contents!");
                    return ((uint)HRESULT.E_FAIL, retryInfo);
                }

                contents = contentManifest.Contents;
            }

            // The caller's token stops the status polling loop.
            if (await DownloadAsync(cmId, contents, logger, progressCallback, cancellationToken).SuppressContextFlow()) {
                logger.Log(ILogger.TRACE, "Download completed successfully.");
                return ((uint)HRESULT.S_OK, retryInfo);
            }
            else {
                logger.Log(ILogger.TRACE, "Download failed");
                return ((uint)HRESULT.E_FAIL, retryInfo);
            }
        }

        /// <summary>
        /// Returns true only when every content's download has started and a later poll shows the
        /// byte sum at or above the manifest total with every content completed. Any failure,
        /// exception or cancellation returns false.
        /// </summary>
        private async Task<bool> DownloadAsync(
            Guid cmId,
            IEnumerable<ContentManifestContent> contents,
            IDeploymentLogger logger,
            IDownloadProgress progressCallback,
            CancellationToken cancellationToken)
        {
            // The whole body, including the blocking client calls and the polling loop, runs on a
            // thread-pool task. Any exception is logged and turned into false.
            return await Task.Run(() =>
            {
                try
                {
                    // Each P2P id is recorded as soon as it is found, before its download is
                    // requested, so Cancel also covers a content whose start failed.
                    List<String> p2pSourceIds = new List<string>();

                    // cacheDir is the target folder passed to the client for every content.
                    if (!deploymentCacheUtility.GetCache(cmId, out string cacheDir))
                    {
                        Logger.TraceSource.Error($"GetCache {cmId} - Failed!");
                        return false;
                    }

                    int tick = Environment.TickCount;
                    Int64 totalSize = 0;
                    byte[] checksum = null;

                    foreach (var manifestContent in contents)
                    {
                        String contentId = manifestContent.LocalName;
                        // Whole seconds since the download began, used only as a prefix in log
                        // lines.
                        int elapse = (Environment.TickCount - tick) / 1000;
                        string sha256 = manifestContent.SHA256;

                        // Both the Base64 SHA-256 and the decimal file size must parse. The
                        // decoded bytes serve only as a format check, because the client receives
                        // the original Base64 string.
                        if (!ByteConverter.FromBase64(sha256, ref checksum) ||
                            !long.TryParse(manifestContent.FileSize, out long contentSize))
                        {
                            // This is likely contents misconfiguration.
                            // Wrong checksum must be "ignored" by downloader.
                            logger.Log(ILogger.TRACE, $"[{elapse}] ContentRecord::GetFileInfo failed.");
                            Cancel(p2pSourceIds, logger);
                            return false;
                        }

                        // Sum of all content sizes. The polling loop measures the reported
                        // downloaded bytes against this total.
                        totalSize += contentSize;

                        List<String> fallbackUrls = new List<string>();
                        string sourceId = null;
                        Boolean foundP2pSource = false;

                        // Each content needs exactly one P2P source: a second one aborts at once,
                        // and none aborts after the loop. Example: sources [P2P:a, http:u1,
                        // http:u2] give sourceId a and fallbackUrls [u1, u2].
                        foreach (ContentManifestContentSource source in manifestContent.Source)
                        {
                            string urlType = source.Type;
                            string url = source.Value;

                            if (String.Equals(ADAPTIVA_DOWNLOAD_URL_TYPE, urlType, StringComparison.OrdinalIgnoreCase))
                            {
                                if (foundP2pSource)
                                {
                                    logger.Log(ILogger.TRACE, $"%[{elapse}] Unexpected additional P2P ContentId is present. Abort!");
                                    Cancel(p2pSourceIds, logger);
                                    return false;
                                }

                                foundP2pSource = true;
                                sourceId = url;
                                p2pSourceIds.Add(sourceId);
                            }

                            else
                            {
                                logger.Log(ILogger.TRACE, $"[{elapse}] Add URL: {url}");
                                fallbackUrls.Add(url);
                            }
                        }

                        if (!foundP2pSource)
                        {
                            logger.Log(ILogger.TRACE, $"[{elapse}] P2P ContentId is not found. Abort!");
                            Cancel(p2pSourceIds, logger);
                            return false;
                        }

                        logger.Log(ILogger.TRACE, $"[{elapse}] Download starts. ContentId={sourceId}. FileName={contentId}");

                        // This call only starts the download, with CDN fallback on and the non-P2P
                        // URLs as fallbacks, and completion is checked later by polling. Both the
                        // call's return value and res.ResultBoolean must be true to continue.
                        if (!adaptivaClient.ContentDownload(sourceId, contentId, cacheDir, sha256, fallbackToCdn: true, fallbackUrls, out var res))
                        {
                            logger.Log(ILogger.TRACE, $"[{elapse}] AdaptivaContentDownload failed. ContentId={sourceId}.");
                            Cancel(p2pSourceIds, logger);
                            return false;
                        }

                        if (!Convert.ToBoolean(res.ResultBoolean))
                        {
                            logger.Log(ILogger.TRACE, $"[{elapse}] Adaptiva download has encountered a error. " +
                                $"ContentId={sourceId}. error({res.ResultWholeNumber})={res.ResultText}.");
                            Cancel(p2pSourceIds, logger);
                            return false;
                        }
                    }

                    // Each pass polls every started id, and passes repeat until completion or
                    // until the caller's token is set. At least one pass runs even if the token is
                    // already cancelled.
                    do
                    {
                        int elapse = (Environment.TickCount - tick) / 1000;
                        long total = 0;
                        int numCompleted = 0;

                        foreach (string p2pSourceId in p2pSourceIds)
                        {
                            // Four conditions abort the pass and cancel every download: the call
                            // fails, ResultBoolean is false, ResultWholeNumber is nonzero (its
                            // text is logged from index 2), or the whole-number array does not
                            // hold exactly three entries.
                            if (!adaptivaClient.GetContentDownloadStatus(p2pSourceId, null, out var res))
                            {
                                logger.Log(ILogger.TRACE, $"[{elapse}] AdaptivaGetContentDownloadStatus failed. ContentId={p2pSourceId}.");
                                Cancel(p2pSourceIds, logger);
                                return false;
                            }

                            if (!res.ResultBoolean)
                            {
                                logger.Log(ILogger.TRACE, $"[{elapse}] AdaptivaGetContentDownloadStatus failed. " +
                                    $"ContentId={p2pSourceId}. err({res.ResultWholeNumber})={res.ResultText}");
                                Cancel(p2pSourceIds, logger);
                                return false;
                            }

                            if (res.ResultWholeNumber != 0)
                            {
                                logger.Log(ILogger.TRACE, $"[{elapse}] Adaptiva download failed. " +
                                    $"ContentId={p2pSourceId}. err({res.ResultWholeNumber})={res.GetResultTextAt(2)}");
                                Cancel(p2pSourceIds, logger);
                                return false;
                            }

                            if (res.ResultArrayOfWholeNumbers?.Length != 3)
                            {
                                logger.Log(ILogger.TRACE, $"[{elapse}] AdaptivaGetContentDownloadStatus returned unexpected result. " +
                                    $"ContentId={p2pSourceId}");
                                Cancel(p2pSourceIds, logger);
                                return false;
                            }
                            else
                            {
                                // Index 1 is the progress byte count shown in the log below, and
                                // it is added only while the running total is still under
                                // totalSize. Example: with totalSize 100 and reports 70, 50, 20,
                                // the total goes 70, then 120, then stays 120 because the third
                                // report is skipped.
                                total += (total >= totalSize) ? 0 : res.GetResultWholeNumbersAt(1);
                                // A content counts as completed when boolean 0 is true and boolean
                                // 1 is false. A missing entry reads as false.
                                numCompleted += (res.GetResultBooleanAt(0) && !res.GetResultBooleanAt(1)) ? 1 : 0;

                                logger.Log(ILogger.TRACE, $"[{elapse}] |--- " +
                                    $"Content download progress {res.GetResultWholeNumbersAt(1)} of {res.GetResultWholeNumbersAt(0)} bytes. " +
                                    $"ContentId={p2pSourceId}. DownloadSource={res.GetResultTextAt(0)}" +
                                    $"({(!String.IsNullOrEmpty(res.GetResultTextAt(1)) ? res.GetResultTextAt(1) : "*")})");
                            }
                        }

                        logger.Log(ILogger.TRACE, $"[{elapse}] Download progress {total} of {totalSize} bytes");

                        // Progress is reported on every pass, with all P2P ids joined by commas as
                        // the source description.
                        progressCallback?.OnDownloadProgress(cmId, total, totalSize, SourceType.P2P, string.Join(",", p2pSourceIds));

                        // Both conditions are required, because the byte sum can reach totalSize
                        // before every content reports completed.
                        if (total >= totalSize && numCompleted == p2pSourceIds.Count)
                        {
                            logger.Log(ILogger.TRACE, $"[{elapse}] Download job completed for {numCompleted} contents.");
                            return true;
                        }

                    } while (!cancellationToken.IsCancellationRequested);

                    // Reached only after cancellation was requested, so the started downloads are
                    // cancelled before returning false.
                    Cancel(p2pSourceIds, logger);

                    return false;
                }
                catch (Exception e)
                {
                    Logger.TraceSource.Error(e);
                    return false;
                }
            }).SuppressContextFlow();
        }

        /// <summary>
        /// Cancels each given id with the client. Failures are only logged, and nothing is reported
        /// back to the caller.
        /// </summary>
        private void Cancel(IEnumerable<string> p2pSourceIds, IDeploymentLogger logger)
        {
            // A null logger is allowed. Per-id messages then go nowhere through the
            // null-conditional calls.
            if (logger == null)
            {
                Logger.TraceSource.Error("logger is NULL");
            }

            if (null == p2pSourceIds || !p2pSourceIds.Any())
            {
                Logger.TraceSource.Information("p2pSourceIds is empty");
                return;
            }

            // Each id is handled in its own try block, so an exception for one id is logged and
            // does not stop the cancellation of the others.
            Parallel.ForEach(p2pSourceIds, p2pSourceId =>
            {
                try
                {
                    if (!adaptivaClient.CancelContentDownload(p2pSourceId, null, out var res))
                    {
                        logger?.Log(ILogger.TRACE, $"AdaptivaCancelContentDownload failed. ContentId={p2pSourceId}.");
                    }

                    // res can be null when the call fails, and the nullable comparison is then not
                    // true. Only a returned result that reports false logs this message.
                    if (res?.ResultBoolean == false)
                    {
                        logger?.Log(ILogger.TRACE, $"Adaptiva download cancelling has encountered an error. " +
                            $"ContentId={p2pSourceId}. " +
                            $"error({res.ResultWholeNumber})={res.ResultText}.");
                    }
                }
                catch (Exception e)
                {
                    Logger.TraceSource.Error($"ContentId={p2pSourceId} - {e}");
                    logger?.Log(ILogger.TRACE, $"Adaptiva download cancelling has encountered an error. " +
                            $"ContentId={p2pSourceId}. " +
                            $"error: {e.Message}.");
                }
            });
        }
    }
}
