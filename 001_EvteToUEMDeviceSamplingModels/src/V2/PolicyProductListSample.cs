namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A device sample class for queuing policy product list samples from UEMv2 devices.
    /// </summary>
    [Serializable]
    public class PolicyProductListSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets sample type.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.PolicyProductListSamples;

        /// <summary>
        /// Gets or sets product policies.
        /// </summary>
        public List<PolicyProductEntity> PolicyProductEntries { get; set; }

        /// <summary>
        /// Gets the sample value to calculate hash.
        /// </summary>
        /// <param name="stringBuilder">The string builder to compute hash.</param>
        /// <returns>The sample value to calculate hash.</returns>
        public override string GetSampleValueToComputeHash(System.Text.StringBuilder stringBuilder)
        {
            // Type first, then each entry in list order. Null and empty lists hash alike.
            stringBuilder.Append(this.SampleType);
            if (this.PolicyProductEntries != null)
            {
                foreach (var productPolicyEntity in this.PolicyProductEntries)
                {
                    // The id, status and version are joined with no separator, so digits from
                    // adjacent fields can run together.
                    stringBuilder.Append(productPolicyEntity.PolicyProductId);
                    stringBuilder.Append(productPolicyEntity.Status);
                    stringBuilder.Append(productPolicyEntity.Version);
                    stringBuilder.Append(productPolicyEntity.Uuid);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
