/*
 * Writes BranchCache download statistics into a content-manifest state record and reads whether
 * the BranchCache service is switched on in the local machine registry. SaveBranchCacheStatistics
 * turns the caller's byte counts, service state, peer flag and source types into four named record
 * values. GetBranchCacheServiceEnableValue reports the registry Enable setting as a boolean. The
 * class holds no state, so its methods can be called in any order.
 */
using BITSReference1_5;
using Microsoft.Win32;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Deployment;
using System;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    public class BranchCache : IBranchCache
    {
        //
        // Defines BranchCache download source types for P2P.
        //
        public const string DOWNLOAD_SOURCE_TYPE_BRANCHCACHE = "P2P_BC";
        /// <summary>
        /// Source-type labels exposed for callers; nothing in this class reads them, and they are
        /// separate from the DownloadSourceTypes value that SaveBranchCacheStatistics saves.
        /// </summary>
        public const string DOWNLOAD_SOURCE_TYPE_CDN = "CDN";
        public const string DOWNLOAD_SOURCE_TYPE_AW = "AW";
        public const string DOWNLOAD_SOURCE_TYPE_ADAPTIVA = "P2P";

        //
        // Defines the names of the BranchCache download attributes in ContentManifests
        //
        public const string P2P_BRANCHCACHE_BYTES_FROM_CACHE = "P2PBranchCacheBytesFromCache";
        /// <summary>
        /// Together with P2PBranchCacheBytesFromCache above, these are the value names written into
        /// the record, so renaming one changes where that statistic is stored.
        /// </summary>
        public const string P2P_BRANCHCACHE_BYTES_FROM_SERVER = "P2PBranchCacheBytesFromServer";
        public const string P2P_BRANCHCACHE_ENABLED = "P2PBranchCacheEnabled";
        public const string P2P_BRANCHCACHE_ORIGIN_SOURCE_TYPES = "P2PBranchCacheOriginSourceTypes";

        //
        // Defines the Service value override for BranchCache
        //
        public const string BRANCHCACHE_SERVICE_KEY = @"Software\Microsoft\Windows NT\CurrentVersion\PeerDist\Service";
        public const string BRANCHCACHE_SERVICE_ENABLE_VALUE = @"Enable";

        /// <summary>
        /// ContentManifest DWORD value
        /// </summary>
        public const int BRANCHCACHE_DISABLED_MODE = 0;

        /// <summary>
        /// ContentManifest DWORD value
        /// </summary>
        public const int BRANCHCACHE_ENABLED_MODE_NO_PEERS = 1;

        /// <summary>
        /// ContentManifest DWORD value
        /// </summary>
        public const int BRANCHCACHE_ENABLED_MODE_WITH_PEERS = 2;

        /// <summary>
        /// Perform Branch Cache Operation.
        /// </summary>
        /// <param name="cmRecord"></param>
        /// <param name="bytesFromCache"></param>
        /// <param name="bytesFromServer"></param>
        /// <param name="downloadedFromPeer"></param>
        /// <param name="serviceEnabled"></param>
        /// <param name="downloadSourceTypes"></param>
        /// <returns></returns>
        public bool SaveBranchCacheStatistics(
            IStateRecord cmRecord,
            long bytesFromCache,
            long bytesFromServer,
            bool downloadedFromPeer,
            bool serviceEnabled,
            DownloadSourceTypes downloadSourceTypes)
        {
            // Checked before any write, so a null record writes nothing and just returns false.
            if (cmRecord == null)
            {
                TraceSourceExtensions.Error(Logger.TraceSource, "cmRecord cannot be null.");
                return false;
            }

            // Writes run in a fixed order and the first failure returns false; nothing is rolled
            // back, so a failure at the mode write leaves both byte counts already stored.
            if (!cmRecord.SetValue<long>(P2P_BRANCHCACHE_BYTES_FROM_CACHE, bytesFromCache))
            {
                TraceSourceExtensions.Error(Logger.TraceSource, $"Write P2PBranchCacheBytesFromCache failed.");
                return false;
            }

            if (!cmRecord.SetValue<long>(P2P_BRANCHCACHE_BYTES_FROM_SERVER, bytesFromServer))
            {
                TraceSourceExtensions.Error(Logger.TraceSource, $"Write P2PBranchCacheBytesFromServer failed");
                return false;
            }

            // The mode starts as Disabled and only the service flag can raise it; the two checks
            // below never both match. For example, serviceEnabled=true with
            // downloadedFromPeer=false gives EnabledNoPeers, both true gives EnabledWithPeers, and
            // serviceEnabled=false gives Disabled even when downloadedFromPeer is true.
            var modeToSave = BranchCacheMode.Disabled;
            if (serviceEnabled && !downloadedFromPeer)
            {
                modeToSave = BranchCacheMode.EnabledNoPeers;
            }

            if (serviceEnabled && downloadedFromPeer)
            {
                modeToSave = BranchCacheMode.EnabledWithPeers;
            }

            if (!cmRecord.SetValue<int>(P2P_BRANCHCACHE_ENABLED, (int)modeToSave))
            {
                TraceSourceExtensions.Error(Logger.TraceSource, $"Write P2PBranchCacheEnabled failed.");
                return false;
            }

            // The source types are stored as their underlying integer, so the record holds
            // whatever DownloadSourceTypes value the caller passed.
            if (!cmRecord.SetValue<int>(P2P_BRANCHCACHE_ORIGIN_SOURCE_TYPES, (int)downloadSourceTypes))
            {
                TraceSourceExtensions.Error(Logger.TraceSource, $"Write P2PBranchCacheOriginSourceTypes failed");
                return false;
            }
            Logger.TraceSource.Information($"Successfully saved BranchCache statistics");
            return true;
        }

        /// <summary>
        /// Get BranchCache service enable value from registry
        /// </summary>
        /// <param name="enabled"></param>
        /// <returns>bool</returns>
        public bool GetBranchCacheServiceEnableValue(out bool enabled)
        {
            // Every failure path returns false with enabled still false, so a caller must check
            // the return value to tell a disabled service from a failed read.
            enabled = false;
            try
            {
                // OpenSubKey opens the key read-only and returns null when it does not exist; that
                // case is logged at Information level, not thrown.
                var peerDist = Registry.LocalMachine.OpenSubKey(BRANCHCACHE_SERVICE_KEY);
                if (peerDist == null)
                {
                    TraceSourceExtensions.Information(Logger.TraceSource, "Error: " + BRANCHCACHE_SERVICE_KEY + " key does not exist.");
                    return false;
                }

                using (peerDist)
                {
                    uint value;
                    if (!peerDist.GetValue(BRANCHCACHE_SERVICE_ENABLE_VALUE, out value))
                    {
                        TraceSourceExtensions.Information(Logger.TraceSource, $"Error: failed reading {BRANCHCACHE_SERVICE_ENABLE_VALUE} value");
                        return false;
                    }
                    TraceSourceExtensions.Information(Logger.TraceSource, $"BranchCache service Enable value is set to {value}");
                    // Any non-zero value counts as enabled: 1 or 2 give true, 0 gives false.
                    enabled = value != 0;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Registry exceptions, such as a permission error, are logged and turned into a
                // false return instead of propagating.
                TraceSourceExtensions.Error(Logger.TraceSource, ex);
                return false;
            }
        }
    }
}
