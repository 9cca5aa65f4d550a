namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;

    /// <summary>
    /// Class for OS update sample at status level.
    /// </summary>
    [Serializable]
    public class OsUpdateStatus
    {
        /// <summary>
        /// Gets or sets the Product Key.
        /// </summary>
        public string ProductKey { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether gets or sets isDownloaded property.
        /// </summary>
        public bool IsDownloaded { get; set; }

        /// <summary>
        /// Gets or sets the Percentage complete of the downloaded result.
        /// </summary>
        public float DownloadPercentComplete { get; set; }

        /// <summary>
        /// Gets or sets the OS update status.
        /// </summary>
        public string Status { get; set; }
    }
}
