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
        /// Returns the retry count and interval to use next, which the caller passes on to
        /// OnDownloadFailed.
        /// </summary>
        Task<(uint retryCount, uint retryInterval)> DownloadAsync(ContentManifest contentManifest, Deployment.IServiceProvider services, CancellationToken cancellationToken);
    }
}
