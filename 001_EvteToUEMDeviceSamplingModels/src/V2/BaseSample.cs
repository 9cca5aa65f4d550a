using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// Root of every sample. The fingerprint of a sample is the hash of the text that
    /// GetSampleValueToComputeHash builds; the ignored properties name metadata that is kept out
    /// of that text.
    /// </summary>
    public abstract class BaseSample
    {
        protected BaseSample(HashSet<string> ignoredProperties)
        {
            IgnoredPropertyNames = ignoredProperties;
        }

        /// <summary>
        /// Names of the properties that are metadata rather than sample content.
        /// </summary>
        protected IReadOnlyCollection<string> IgnoredPropertyNames { get; }

        /// <summary>
        /// Appends the sample's content to the builder and returns the builder's whole text.
        /// </summary>
        public abstract string GetSampleValueToComputeHash(StringBuilder stringBuilder);

        /// <summary>
        /// Hashes the UTF-8 text built by GetSampleValueToComputeHash. A null builder gets a new
        /// one; text already in the builder is part of the hash.
        /// </summary>
        public virtual byte[] GetComputedHash(HashAlgorithm hashAlgorithm, StringBuilder stringBuilder)
        {
            stringBuilder ??= new StringBuilder(64);
            return hashAlgorithm.ComputeHash(Encoding.UTF8.GetBytes(GetSampleValueToComputeHash(stringBuilder)));
        }
    }
}
