/*
 * Saves BranchCache byte counts, peer use, service state and source types into a state record, and
 * reads whether the BranchCache service is enabled.
 */
using BITSReference1_5;
using Microsoft.Win32;
using EvteTo.Hub.SfdAgent.Configuration;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    public interface IBranchCache
    {
        bool SaveBranchCacheStatistics(IStateRecord cmRecord, long bytesFromCache, long bytesFromServer, bool downloadedFromPeer, bool serviceEnabled, DownloadSourceTypes downloadSourceTypes);

        bool GetBranchCacheServiceEnableValue(out bool enabled);
    }
}
