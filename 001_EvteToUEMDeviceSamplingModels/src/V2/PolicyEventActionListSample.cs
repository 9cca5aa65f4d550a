namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A device sample class for queuing policy event action list samples from UEMv2 devices.
    /// </summary>
    [Serializable]
    public class PolicyEventActionListSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets sample type.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.PolicyEventActionListSample;

        /// <summary>
        /// Gets or sets policy event actions.
        /// </summary>
        public List<PolicyEventActionEntity> PolicyEventActionEntries { get; set; }

        /// <summary>
        /// Gets the sample value to calculate hash.
        /// </summary>
        /// <param name="stringBuilder">The string builder to compute hash.</param>
        /// <returns>The sample value to calculate hash.</returns>
        public override string GetSampleValueToComputeHash(System.Text.StringBuilder stringBuilder)
        {
            // Type first, then each entry's four values in list order. A null or empty list adds
            // nothing.
            stringBuilder.Append(this.SampleType);
            if (this.PolicyEventActionEntries != null)
            {
                foreach (var actionEntity in this.PolicyEventActionEntries)
                {
                    // The numeric fields are joined with no separator, so status 1 with id 23
                    // reads the same as status 12 with id 3.
                    stringBuilder.Append(actionEntity.EventActionDeviceStatusId);
                    stringBuilder.Append(actionEntity.EventActionId);
                    stringBuilder.Append(actionEntity.VersionInstalled);
                    // The Guid uses its default hyphenated format.
                    stringBuilder.Append(actionEntity.Uuid);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
