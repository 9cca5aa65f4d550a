/*
 * Receives byte progress for one content Guid, along with its source kind and URL.
 */
using EvteTo.Hub.HubApi.Apps;
using System;

namespace EvteTo.Hub.SfdAgent.Downloader
{
    public interface IDownloadProgress
    {
        void OnDownloadProgress(Guid contentId, long bytesTransferred, long bytesTotal, SourceType sourceType, string sourceUrl);
    }
}
