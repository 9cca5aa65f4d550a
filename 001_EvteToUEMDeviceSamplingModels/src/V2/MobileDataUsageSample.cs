/*
 * Holds mobile data usage entries and flattens them for hashing: the MobileDataUsageSamples type
 * name, then ten fields per entry in list order.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    [Serializable]
    public class MobileDataUsageSample : InterrogatorTypedSample
    {
        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.MobileDataUsageSamples;

        /// <summary>
        /// The list of entries
        /// </summary>
        public List<MobileDataUsageEntry> Entries { get; set; }

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            if (this.Entries != null)
            {
                foreach (var entry in this.Entries)
                {
                    stringBuilder.Append(entry.MobileDataUsageID);
                    // SampleDate is a DateTime appended through ToString, which follows the
                    // current culture, so the same date can produce different text on differently
                    // configured machines.
                    stringBuilder.Append(entry.SampleDate);
                    stringBuilder.Append(entry.BytesReceived);
                    stringBuilder.Append(entry.BytesTransmitted);
                    stringBuilder.Append(entry.PacketsReceived);
                    stringBuilder.Append(entry.PacketsTransmitted);
                    // IsRoaming is the only nullable field here: null adds nothing, otherwise it
                    // adds "True" or "False". The int and long counters always add digits,
                    // including "0".
                    stringBuilder.Append(entry.IsRoaming);
                    stringBuilder.Append(entry.MCC);
                    stringBuilder.Append(entry.MNC);
                    stringBuilder.Append(entry.CarrierName);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
