/*
 * Holds the managed application list plus a Reset flag, flattens it for hashing, and carries a
 * validator for its entries. The hash text is the ManagedAppList type name, then Reset as "True"
 * or "False", then six fields per entry in list order. The nested Validator is built once in its
 * static constructor. When Entries is not null, it checks each entry with
 * ManagedApplicationEntry's own validator, which requires Status to be a defined ManagedStatus
 * value.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using FluentValidation;

    [Serializable]
    public class ManagedApplicationListSample : InterrogatorTypedSample
    {
        public bool Reset { get; set; }

        public List<ManagedApplicationEntry> Entries { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.ManagedAppList;

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // Reset is a plain bool, so it always adds text, unlike the nullable HasFeedback and
            // HasConfiguration, which add nothing when null.
            stringBuilder.Append(this.Reset);
            if (this.Entries != null)
            {
                foreach (var entry in this.Entries)
                {
                    stringBuilder.Append(entry.BundleIdentifier);
                    stringBuilder.Append(entry.UnusedRedemptionCode);
                    stringBuilder.Append(entry.Flags);
                    stringBuilder.Append(entry.Status);
                    stringBuilder.Append(entry.HasFeedback);
                    stringBuilder.Append(entry.HasConfiguration);
                }
            }

            return stringBuilder.ToString();
        }
        internal sealed class Validator : AbstractValidator<ManagedApplicationListSample>
        {
            static Validator()
            {
                Instance = new Validator();
            }
            private Validator()
            {
                // Only entries are checked; Reset and the list itself have no rules, so a null
                // list passes.
                When(s => s.Entries != null, () =>
                {
                    RuleForEach(s => s.Entries).SetValidator(ManagedApplicationEntry.Validator.Instance); ;
                });
            }

            internal static Validator Instance { get; }
        }
    }
}
