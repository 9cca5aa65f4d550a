/*
 * Holds a MACAddress and RSSI reading and flattens it for hashing as the NetworkWLANSamples type
 * name, then MACAddress, then RSSI, where a null RSSI adds nothing.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Text;

    [Serializable]
    public class NetworkWlanSample : InterrogatorTypedSample
    {
        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.NetworkWLANSamples;

        /// <summary>
        /// The MAC address
        /// </summary>
        public string MACAddress { get; set; }

        /// <summary>
        /// The RSSI
        /// </summary>
        public int? RSSI { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            stringBuilder.Append(this.MACAddress);
            stringBuilder.Append(this.RSSI);

            return stringBuilder.ToString();
        }
    }
}
