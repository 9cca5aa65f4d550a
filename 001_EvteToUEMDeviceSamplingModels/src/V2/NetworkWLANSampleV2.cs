/*
 * Extends the WLAN sample with SSID and AdapterName and replaces the hash text without calling the
 * base method. The text is the inherited NetworkWLANSamples type name, then SSID, AdapterName,
 * MACAddress and RSSI.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Text;

    [Serializable]
    public class NetworkWlanSampleV2 : NetworkWlanSample
    {
        /// <summary>
        /// The SSID
        /// </summary>
        public string SSID { get; set; }

        /// <summary>
        /// The adapter name
        /// </summary>
        public string AdapterName { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // The two new fields come before the inherited ones.
            stringBuilder.Append(this.SSID);
            stringBuilder.Append(this.AdapterName);
            stringBuilder.Append(this.MACAddress);
            stringBuilder.Append(this.RSSI);

            return stringBuilder.ToString();
        }
    }
}
