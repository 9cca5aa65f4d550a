/*
 * Holds managed media entries, flattens them for hashing and validates them. The text is the
 * ManagedMedia type name, then eight fields per entry in list order; Kind and State are enums
 * written by name. The nested Validator is a single instance built in its static constructor. When
 * Entries is not null, it applies ManagedMediaEntry's validator to each entry, which requires
 * State to be a defined ManagedStatus value.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using FluentValidation;

    [Serializable]
    public class ManagedMediaListSample : InterrogatorTypedSample
    {
        /// <summary>
        /// The list of Entries
        /// </summary>
        public List<ManagedMediaEntry> Entries { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.ManagedMedia;

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            if (this.Entries != null)
            {
                foreach (var entry in this.Entries)
                {
                    // ItunesStoreId is an int?, so a missing id adds nothing rather than "0".
                    stringBuilder.Append(entry.ItunesStoreId);
                    stringBuilder.Append(entry.State);
                    stringBuilder.Append(entry.PersistentId);
                    stringBuilder.Append(entry.Kind);
                    stringBuilder.Append(entry.Version);
                    stringBuilder.Append(entry.Author);
                    stringBuilder.Append(entry.Title);
                    stringBuilder.Append(entry.HasConfiguration);
                }
            }

            return stringBuilder.ToString();
        }
        internal sealed class Validator : AbstractValidator<ManagedMediaListSample>
        {
            static Validator()
            {
                Instance = new Validator();
            }
            private Validator()
            {
                When(s => s.Entries != null, () =>
                {
                    RuleForEach(s => s.Entries).SetValidator(ManagedMediaEntry.Validator.Instance); ;
                });
            }

            internal static Validator Instance { get; }
        }
    }
}
