/*
 * Holds nine optional counters for one device sample. It builds a hashing string by appending the
 * sample type and then each counter, in declared order, to a StringBuilder that the caller
 * supplies.
 */
using System;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class CollectedMetricsSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.CollectedMetrics;

        #region Metrics
        /// <summary>
        /// Every counter is nullable, and a null one is boxed to null, so it appends nothing and
        /// leaves no placeholder.
        /// </summary>
        public uint? ACChargeTime { get; set; }
        public uint? ACCycles { get; set; }
        public uint? BacklightOnTime { get; set; }
        public uint? BootCount { get; set; }
        public uint? CPUTime { get; set; }
        public uint? KeyLightOnTime { get; set; }
        public uint? OnTime { get; set; }
        public uint? ScanBeamOnTime { get; set; }
        public uint? ScanCompletions { get; set; }
        #endregion

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // Example: ACChargeTime 5, ACCycles null, BacklightOnTime 7 and the rest null append
            // "CollectedMetrics57", because the enum writes its name and no separators are used.
            stringBuilder.Append(SampleType);
            stringBuilder.Append(ACChargeTime);
            stringBuilder.Append(ACCycles);
            stringBuilder.Append(BacklightOnTime);
            stringBuilder.Append(BootCount);
            stringBuilder.Append(CPUTime);
            stringBuilder.Append(KeyLightOnTime);
            stringBuilder.Append(OnTime);
            stringBuilder.Append(ScanBeamOnTime);
            stringBuilder.Append(ScanCompletions);
            // Returns the builder's whole content, so any text already in it before the call is
            // part of the result.
            return stringBuilder.ToString();
        }
    }
}
