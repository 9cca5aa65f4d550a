/*
 * Builds the text that an OS update sample's hash is computed from, and validates the sample's
 * entries. GetSampleValueToComputeHash appends the sample type, then walks the entries in list
 * order. For each entry it appends the update fields, then approval and install-failure details
 * only when they are present. The nested Validator checks every entry with the entry validator.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using FluentValidation;

    /// <summary>
    /// A device interrogator sample class for queuing OsUpdates from Win32 and MacOS UEM devices.
    /// </summary>
    [Serializable]
    public class OSUpdateSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets or sets the OSUpdateSampleEntries list.
        /// </summary>
        public List<OsUpdateSampleEntry> OsUpdateSampleEntries { get; set; }
        
        /// <summary>
        /// Gets the sample type.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.OsUpdate;

        /// <summary>
        /// Gets the sample value to calculate hash.
        /// </summary>
        /// <returns>The sample value to calculate hash.</returns>
        public override string GetSampleValueToComputeHash(System.Text.StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // A null list adds nothing, so the result holds only the sample type.
            if (this.OsUpdateSampleEntries != null)
            {
                foreach (var osUpdateSampleEntry in this.OsUpdateSampleEntries)
                {
                    stringBuilder.Append(osUpdateSampleEntry.UpdateIdentifier);
                    stringBuilder.Append(osUpdateSampleEntry.UpdateRevisionNumber);
                    stringBuilder.Append(osUpdateSampleEntry.UpdateClassificationGuid);
                    stringBuilder.Append(osUpdateSampleEntry.UpdateStatus);
                    // Values are joined with no separators, and missing details add nothing to the
                    // string.
                    if (osUpdateSampleEntry.ApprovalDetails != null)
                    {
                        stringBuilder.Append(osUpdateSampleEntry.ApprovalDetails.ApprovedTime);
                    }

                    if (osUpdateSampleEntry.InstallFailureDetails != null)
                    {
                        stringBuilder.Append(osUpdateSampleEntry.InstallFailureDetails.Status);
                        stringBuilder.Append(osUpdateSampleEntry.InstallFailureDetails.HResult);
                    }
                }
            }

            // The result is the builder's whole contents, including any text the caller appended
            // before this call.
            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<OSUpdateSample>
        {
            /// <summary>
            /// All callers share this one instance, and the private constructor means the rules are
            /// built only once.
            /// </summary>
            internal static Validator Instance { get; } = new Validator();

            private Validator()
            {
                // Because of the When guard, a null entry list passes validation instead of
                // failing.
                this.RuleForEach(s => s.OsUpdateSampleEntries).SetValidator(OsUpdateSampleEntry.Validator.Instance)
                    .When(s => s.OsUpdateSampleEntries != null);
            }
        }
    }
}
