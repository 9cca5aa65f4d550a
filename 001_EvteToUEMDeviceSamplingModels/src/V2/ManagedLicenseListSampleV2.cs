/*
 * Holds ManagedLicenseEntryV2 items with a Reset flag and flattens them for hashing. It reports
 * the same ManagedLicense sample type as ManagedLicenseListSample but is not derived from it. For
 * each entry it writes Expiry and LicenseState before the three fields that the first list writes.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    [Serializable]
    public class ManagedLicenseListSampleV2 : InterrogatorTypedSample
    {
        public bool Reset { get; set; }

        public List<ManagedLicenseEntryV2> ManagedLicenseEntries { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.ManagedLicense;

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            stringBuilder.Append(this.Reset);
            if (this.ManagedLicenseEntries != null)
            {
                foreach (var entry in this.ManagedLicenseEntries)
                {
                    // Expiry and LicenseState are strings, so a null one adds nothing.
                    stringBuilder.Append(entry.Expiry);
                    stringBuilder.Append(entry.LicenseState);
                    stringBuilder.Append(entry.BundleIdentifier);
                    stringBuilder.Append(entry.LicenseContentId);
                    stringBuilder.Append(entry.Status);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
