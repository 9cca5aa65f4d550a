/*
 * Defines a sample that carries one activation lock bypass code; its hash text is the sample type
 * name followed by the code, added after any text already in the caller's builder.
 */
using System;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// The activation lock bypass code a device reported.
    /// </summary>
    [Serializable]
    public class ActivationLockBypassCodeSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.ActivationLockBypassCodeSamples;

        public string ActivationLockBypassCode { get; set; }

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The type name comes first, so the same code in another sample type gives different
            // hash text.
            stringBuilder.Append(SampleType);
            stringBuilder.Append(ActivationLockBypassCode);
            return stringBuilder.ToString();
        }
    }
}
