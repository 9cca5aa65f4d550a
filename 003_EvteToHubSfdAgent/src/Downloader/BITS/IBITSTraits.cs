/*
 * Supplies BITS job settings: retry delay, no-progress timeout, poll interval, priority and proxy
 * lists. IsHttpGetOnly is the only settable member.
 */
using BITSReference1_5;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    public interface IBITSTraits
    {
        bool IsHttpGetOnly { get; set; }

        uint MinimumRetryDelay { get; }

        uint NoProgressTimeout { get; }

        int PollInterval { get; }

        BG_JOB_PRIORITY Priority { get; }

        BG_JOB_PROXY_USAGE GetProxySettings(out string proxyList, out string proxyBypassList);
    }
}
