namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A device sample class for queuing policy list samples from UEMv2 devices.
    /// </summary>
    [Serializable]
    public class PolicyListSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets sample type.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.PolicyList;

        /// <summary>
        /// Gets or sets policies.
        /// </summary>
        public List<PolicyEntity> PolicyEntries { get; set; }

        /// <summary>
        /// Gets the sample value to calculate hash.
        /// </summary>
        /// <param name="stringBuilder">The string builder to compute hash.</param>
        /// <returns>The sample value to calculate hash.</returns>
        public override string GetSampleValueToComputeHash(System.Text.StringBuilder stringBuilder)
        {
            // Type first, then every entry field in list order. Null and empty lists hash alike.
            stringBuilder.Append(this.SampleType);
            if (this.PolicyEntries != null)
            {
                foreach (var policyEntity in this.PolicyEntries)
                {
                    // Logs is part of the hash, so any change in log text marks the sample as
                    // changed. A null Logs adds nothing.
                    stringBuilder.Append(policyEntity.Logs);
                    stringBuilder.Append(policyEntity.PolicyJobId);
                    stringBuilder.Append(policyEntity.Status);
                    stringBuilder.Append(policyEntity.RetryCount);
                    // Force appends as "True" or "False".
                    stringBuilder.Append(policyEntity.Force);
                    stringBuilder.Append(policyEntity.Uuid);
                    stringBuilder.Append(policyEntity.ProductUuid);
                    stringBuilder.Append(policyEntity.ProductVersion);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
