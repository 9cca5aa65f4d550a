/*
 * Holds a device's installed applications and hashes them in two ways: the whole list as one text
 * of sample type plus every entry, and each entry alone for a map keyed by identifier. Both go
 * through AppendEntry, so an entry adds the same text to the list hash as to its own hash. The
 * validator applies ApplicationEntry's rule to each entry only when the list exists.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// The applications installed on a device.
    /// </summary>
    [Serializable]
    public class ApplicationListSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.ApplicationListSamples;

        public List<ApplicationEntry> ApplicationEntries { get; set; }

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            if (ApplicationEntries != null)
            {
                foreach (var entry in ApplicationEntries)
                {
                    AppendEntry(stringBuilder, entry);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Computes the sample's hash and puts one hex hash per application entry, keyed by its
        /// identifier, into applicationEntryHashes (created when null).
        /// </summary>
        public virtual byte[] GetComputedHash(HashAlgorithm hashAlgorithm, StringBuilder stringBuilder, ref Dictionary<string, string> applicationEntryHashes)
        {
            // The map is passed by ref, so a null map is replaced here and the caller sees the new
            // one after the call.
            applicationEntryHashes ??= new Dictionary<string, string>();
            if (ApplicationEntries != null)
            {
                foreach (var entry in ApplicationEntries)
                {
                    var entryText = AppendEntry(new StringBuilder(), entry).ToString();
                    // An identifier that appears twice keeps the hash of its last entry; a null
                    // identifier makes the dictionary indexer throw.
                    applicationEntryHashes[entry.ApplicationIdentifier] =
                        Convert.ToHexString(hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(entryText)));
                }
            }

            // Entry hashes use their own fresh builders, so the caller's builder feeds only this
            // list hash.
            return base.GetComputedHash(hashAlgorithm, stringBuilder);
        }

        /// <summary>
        /// Identifier, name, version and size are joined with no separator; a null size appends
        /// nothing.
        /// </summary>
        private static StringBuilder AppendEntry(StringBuilder stringBuilder, ApplicationEntry entry)
        {
            return stringBuilder.Append(entry.ApplicationIdentifier).Append(entry.Name).Append(entry.Version).Append(entry.Size);
        }

        internal sealed class Validator : AbstractValidator<ApplicationListSample>
        {
            private Validator()
            {
                RuleForEach(s => s.ApplicationEntries).SetValidator(ApplicationEntry.Validator.Instance).When(s => s.ApplicationEntries != null);
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
