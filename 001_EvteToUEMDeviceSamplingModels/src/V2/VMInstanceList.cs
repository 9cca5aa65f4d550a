/*
 * Carries a list of VMInstanceEntity records and builds text from the sample type followed by each
 * record's five values, in list order.
 */
#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System.Collections.Generic;
    using System.Text;

    [System.Serializable]
    public class VMInstanceEntity
    {
        public string? InstanceId { get; set; }

        /// <summary>
        /// State and Percentage are plain ints with no range check here. They are appended as
        /// numbers, so any value, including a negative one, reaches the string.
        /// </summary>
        public int State { get; set; }

        public long EntitlementId { get; set; }

        public int Percentage { get; set; }

        public string ReportedInstanceName { get; set; }
    }

    [System.Serializable]
    public class VMInstanceList : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.VMInstance;

        public List<VMInstanceEntity>? VMInstanceEntityList { get; set; }

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>The string values after appending.</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // A null list adds nothing beyond the sample type. A null InstanceId or
            // ReportedInstanceName appends nothing, which reads the same as empty text.
            if (this.VMInstanceEntityList != null)
            {
                foreach (var entry in this.VMInstanceEntityList)
                {
                    stringBuilder.Append(entry.InstanceId);
                    stringBuilder.Append(entry.State);
                    stringBuilder.Append(entry.EntitlementId);
                    stringBuilder.Append(entry.Percentage);
                    stringBuilder.Append(entry.ReportedInstanceName);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
