namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A device interrogator sample class for queuing OS update statuses from iOS and Android devices.
    /// </summary>
    [Serializable]
    public class OsUpdateStatusListSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets or sets the OS update status list.
        /// </summary>
        public List<OsUpdateStatus> OsUpdateStatusList { get; set; }

        /// <summary>
        /// Gets the sample type.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.OsUpdateStatus;

        /// <summary>
        /// Gets the sample value to calculate hash.
        /// </summary>
        /// <returns>The sample value to calculate hash.</returns>
        public override string GetSampleValueToComputeHash(System.Text.StringBuilder stringBuilder)
        {
            // Type first, then each status in list order. Null and empty lists give the same text.
            stringBuilder.Append(this.SampleType);
            if (this.OsUpdateStatusList != null)
            {
                foreach (var osUpdateStatus in this.OsUpdateStatusList)
                {
                    // A null ProductKey or Status appends nothing.
                    stringBuilder.Append(osUpdateStatus.ProductKey);
                    stringBuilder.Append(osUpdateStatus.IsDownloaded);
                    // The float is appended through its culture-dependent ToString, so 12.5 may
                    // appear as "12.5" or "12,5".
                    stringBuilder.Append(osUpdateStatus.DownloadPercentComplete);
                    stringBuilder.Append(osUpdateStatus.Status);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
