namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    ///     A device sample class for queuing product job list samples from UEMv2 devices.
    /// </summary>
    [Serializable]
    public class ProductJobListSample : InterrogatorTypedSample
    {
        /// <summary>
        ///     Gets sample type.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.PolicyList;

        /// <summary>
        ///     Gets or sets the ProductJobEntries.
        /// </summary>
        public List<ProductJobEntity> ProductJobEntries { get; set; }

        /// <summary>
        ///     Gets the sample value to calculate hash.
        /// </summary>
        /// <param name="stringBuilder">The string builder to compute hash.</param>
        /// <returns>The sample value to calculate hash.</returns>
        public override string GetSampleValueToComputeHash(System.Text.StringBuilder stringBuilder)
        {
            // SampleType here is the same PolicyList value used by PolicyListSample, so equal text
            // from both types would hash alike.
            stringBuilder.Append(this.SampleType);
            if (this.ProductJobEntries != null)
            {
                // Entry order is hashed. A null or empty list adds nothing.
                foreach (ProductJobEntity productJobEntity in this.ProductJobEntries)
                {
                    stringBuilder.Append(productJobEntity.Uuid);
                    stringBuilder.Append(productJobEntity.Logs);
                    // The status enum appends its member name, or the number if it is undefined.
                    stringBuilder.Append(productJobEntity.Status);
                    stringBuilder.Append(productJobEntity.ProductUuid);
                    stringBuilder.Append(productJobEntity.ProductVersion);
                    stringBuilder.Append(productJobEntity.RetryCount);
                    stringBuilder.Append(productJobEntity.Force);
                    // ErrorCode is a string here, so null and empty hash alike.
                    stringBuilder.Append(productJobEntity.ErrorCode);
                    stringBuilder.Append(productJobEntity.ErrorMessage);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
