/*
 * Carries a device's compliance level against its baseline; its hash text is the sample type name
 * followed by the level as text.
 */
using System;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// The compliance level of a device against its baseline.
    /// </summary>
    [Serializable]
    public class BaselineSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.BaselineSample;

        public int ComplianceLevel { get; set; }

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(ComplianceLevel);
            return stringBuilder.ToString();
        }
    }
}
