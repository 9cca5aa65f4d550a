/*
 * Holds the OS updates offered to a device. Its hash text is the sample type followed by each
 * update's identifier, revision number and status in list order, so reordering the list changes
 * the hash.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// The OS updates available to a device.
    /// </summary>
    [Serializable]
    public class AvailableOSUpdatesListSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.AvailableOSUpdate;

        public List<OsUpdateSampleEntry> AvailableOSUpdates { get; set; }

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            // A null list hashes like an empty one, as the sample type alone.
            if (AvailableOSUpdates != null)
            {
                foreach (var update in AvailableOSUpdates)
                {
                    stringBuilder.Append(update.UpdateIdentifier);
                    stringBuilder.Append(update.UpdateRevisionNumber);
                    stringBuilder.Append(update.UpdateStatus);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
