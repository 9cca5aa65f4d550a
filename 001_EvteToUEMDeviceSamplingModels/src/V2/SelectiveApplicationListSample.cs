/*
 * Extends the application list sample with a group type and a list of chosen app identifiers. The
 * hash-text override and both hash-computing overrides append AppGroupType to the shared builder
 * before the ApplicationListSample base produces the result. The validator combines the base rules
 * with per-entry and group-type checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Text;
using FluentValidation;
using EvteTo.UEM.DeviceSampling.Models.V2;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class SelectiveApplicationListSample : ApplicationListSample
    {
        public ApplicationGroupTypes AppGroupType { get; set; }

        public List<SelectedAppIdentifier> SelectedAppIdentifiers { get; set; }

        /// <summary>
        /// Appends the sample type, the group type and each identifier in list order, then passes
        /// the same builder to the base. The returned text therefore starts with these values,
        /// followed by whatever the base adds.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(AppGroupType);
            if (SelectedAppIdentifiers != null)
            {
                foreach (var value in this.SelectedAppIdentifiers)
                {
                    stringBuilder.Append(value.ApplicationIdentifier);
                }
            }
            return base.GetSampleValueToComputeHash(stringBuilder);
        }

        /// <summary>
        /// A null builder is replaced with a new one of capacity 64, so AppGroupType can still be
        /// appended before the base runs. The dictionary is passed on by reference and is not
        /// touched here.
        /// </summary>
        public override byte[] GetComputedHash(HashAlgorithm hashAlgorithm, StringBuilder stringBuilder, ref Dictionary<string, string> applicationEntryHashes)
        {
            if (stringBuilder == null)
            {
                stringBuilder = new StringBuilder(64);
            }
			stringBuilder.Append(this.AppGroupType);
			return base.GetComputedHash(hashAlgorithm, stringBuilder, ref applicationEntryHashes);
        }

        public override byte[] GetComputedHash(HashAlgorithm hashAlgorithm, StringBuilder stringBuilder)
        {
            if (stringBuilder == null)
            {
                stringBuilder = new StringBuilder(64);
            }
			stringBuilder.Append(AppGroupType);
			return base.GetComputedHash(hashAlgorithm, stringBuilder);
        }

        internal sealed class Validator : AbstractValidator<SelectiveApplicationListSample>
        {
            Validator()
            {
                Include(ApplicationListSample.Validator.Instance);
                RuleForEach(s => s.ApplicationEntries).SetValidator(ApplicationEntry.Validator.Instance).When(s => s.ApplicationEntries != null);
                RuleFor(s => s.AppGroupType).IsInEnum().WithName(nameof(AppGroupType));
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
