/*
 * Lists the provisioning profiles reported by a device, each with a display name, UUID and expiry
 * date. It builds hash text by appending the sample type and then each entry's three fields in
 * list order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class ProvisioningProfileEntry
    {
        public string DisplayName { get; set; }
        public string ProfileUUID { get; set; }
        public DateTime ExpiryDate { get; set; }
    }

    [Serializable]
    public class ProvisioningProfileListSample : InterrogatorTypedSample
    {
        public List<ProvisioningProfileEntry> ProfileEntries { get; set; }

        public override SampleTypes SampleType { get { return SampleTypes.ProvisioningProfile; } }

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            if (ProfileEntries != null)
            {
                foreach (var entry in ProfileEntries)
                {
                    stringBuilder.Append(entry.DisplayName);
                    stringBuilder.Append(entry.ProfileUUID);
                    // DateTime is appended through ToString, which follows the current culture, so
                    // the same expiry can produce different text under different cultures.
                    stringBuilder.Append(entry.ExpiryDate);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
