using System;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Downloader
{
    public interface IContentDownloader
    {
        /// <summary>
        /// Defaults applied when the manifest gives no retry settings.
        /// </summary>
        int DefaultInterval { get; }

        int DefaultRetries { get; }

        /// <summary>
        /// Returns the download's HRESULT and the retry count and interval packed by RetryStatus,
        /// which the caller passes on to OnDownloadFailed.
        /// </summary>
        Task<(uint result, uint retryStatus)> DownloadAsync(ContentManifest contentManifest, Deployment.IServiceProvider services, CancellationToken cancellationToken);
    }
}
