using BITSReference1_5;

namespace EvteTo.Hub.SfdAgent.Downloader.BITS
{
    /// <summary>
    /// Defines how a <see cref="BITSJob"/> should behave.
    /// Should be used with the BITS 1.5 API only.
    /// </summary>
    public class BITSTraits : IBITSTraits
    {
        /// <summary>
        /// Used only to build the shared Traits instance, which keeps the property initializer
        /// defaults (60 s timeout, 5 s retry delay, 2500 ms poll).
        /// </summary>
        private BITSTraits()
        {

        }

        /// <summary>
        /// Passing any argument here replaces every default, including the initializer values, so
        /// callers must supply all five.
        /// </summary>
        public BITSTraits(
            uint noProgressTimeout,
            uint minimumRetryDelay,
            BG_JOB_PRIORITY priority,
            int pollInterval,
            bool httpGetOnly)
        {
            this.NoProgressTimeout = noProgressTimeout;
            this.MinimumRetryDelay = minimumRetryDelay;
            this.Priority = priority;
            this.PollInterval = pollInterval;
            this.IsHttpGetOnly = httpGetOnly;
        }

        /// <summary>
        /// Shared instance with default priority (the enum's zero value) and HTTP GET only off;
        /// because IsHttpGetOnly has a public setter, changing it affects every job that uses this
        /// instance.
        /// </summary>
        public static readonly IBITSTraits Traits = new BITSTraits();

        /// <summary>
        /// If non zero, the number of seconds to wait before giving up after the job stops making progress.
        /// </summary>
        public uint NoProgressTimeout { get; } = 60;

        /// <summary>
        /// The minimum number of seconds to wait between retries.
        /// </summary>
        public uint MinimumRetryDelay { get; } = 5;

        /// <summary>
        /// See <see cref="BG_JOB_PRIORITY"/>.
        /// </summary>
        public BG_JOB_PRIORITY Priority { get; }

        /// <summary>
        /// The poll interval (in milliseconds).
        /// </summary>
        public int PollInterval { get; } = 2500;

        /// <summary>
        /// True to use HTTP GET method only. The job cannot switch to other methods
        /// (SMB for example) or to peer caching.
        /// </summary>
        public bool IsHttpGetOnly { get; set; }

        /// <summary>
        /// Gets the proxy settings.
        /// </summary>
        /// <param name="proxyList">The proxy list.</param>
        /// <param name="proxyBypassList">The proxy bypass list.</param>
        /// <returns>The <see cref="BG_JOB_PROXY_USAGE"/>.</returns>
        public virtual BG_JOB_PROXY_USAGE GetProxySettings(out string proxyList, out string proxyBypassList)
        {
            proxyList = null;
            proxyBypassList = null;

            // Null lists with PRECONFIG make BITS use the system's configured proxy settings.
            return BG_JOB_PROXY_USAGE.BG_JOB_PROXY_USAGE_PRECONFIG;
        }
    }
}
