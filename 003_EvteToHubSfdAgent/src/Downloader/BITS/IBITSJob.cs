/*
 * Wraps one BITS job identified by JobId. Callers attach a progress callback, logger and manifest
 * data, add files by remote URL and local name, and control the job through Resume, Suspend,
 * Cancel and Complete. It also reports the job's BranchCache statistics and download source types.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BITSReference1_5;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    public interface IBITSJob
    {
        string JobId { get; }

        void SetProgressCallback(IDownloadProgress progressCallback);

        void SetLogger(IDeploymentLogger logger);

        void SetContentManifest(ContentManifest contentManifest);

        void SetContentManifestContentSource(ContentManifestContentSource contentManifestContentSource);

        Task<uint> WaitForCompletionAsync(CancellationToken cancellationToken);

        bool Cancel();

        bool Resume();

        bool Complete();

        bool Suspend();

        /// <summary>
        /// Takes the source type as a string, while GetJobDownloadSourceTypes returns the
        /// DownloadSourceTypes flags.
        /// </summary>
        bool UpdateJobDownloadSourceTypes(string sourceType);

        bool AddFile(string remoteUrl, string localName);

        bool UpdateJobPriority(long downloadSize);

        bool GetBranchCacheStatisticsForJob(out long bytesFromCache, out long bytesFromServer, out bool downloadedFromPeer, out int filesWithInvalidStats);

        DownloadSourceTypes GetJobDownloadSourceTypes();

        int GetCount();

        /// <summary>
        /// foreach works on an IBITSJob through this pattern-based GetEnumerator, even though the
        /// interface does not extend IEnumerable.
        /// </summary>
        IEnumerator<IBackgroundCopyFile> GetEnumerator();
    }
}
