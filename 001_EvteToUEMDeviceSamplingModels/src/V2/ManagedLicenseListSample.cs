/*
 * Holds the managed license list with a Reset flag and flattens it for hashing. The text is the
 * ManagedLicense type name, then Reset as "True" or "False", then BundleIdentifier,
 * LicenseContentId and Status for each entry.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    [Serializable]
    public class ManagedLicenseListSample : InterrogatorTypedSample
    {
        public bool Reset { get; set; }

        public List<ManagedLicenseEntry> ManagedLicenseEntries { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.ManagedLicense;

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            stringBuilder.Append(this.Reset);
            if (this.ManagedLicenseEntries != null)
            {
                // Entries are written in list order, so the same licenses in a different order
                // give different text.
                foreach (var entry in this.ManagedLicenseEntries)
                {
                    stringBuilder.Append(entry.BundleIdentifier);
                    stringBuilder.Append(entry.LicenseContentId);
                    stringBuilder.Append(entry.Status);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
