/*
 * Carries only the six numeric signal readings, without line identifiers, and hashes them in the
 * same order as CellSignalQualitySample.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2 {
    using System;
    using System.Text;
    
    [Serializable()]
    public class CellSignalQualitySampleV2 : InterrogatorTypedSample {
        
        public override SampleTypes SampleType => SampleTypes.CellSignalQualityV2;
        
        public int? BitErrorRate { get; set; }
        
        public short? HighSignalStrength { get; set; }
        
        public short? LowSignalStrength { get; set; }
        
        public short? MaximumSignalStrength { get; set; }
        
        public short? MinimumSignalStrength { get; set; }
        
        public short? SignalStrength { get; set; }
        
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder) {
            // The different type name keeps the two classes' texts apart: BitErrorRate 5 alone
            // gives "CellSignalQualityV25" here but "CellSignalQuality5" in the other class.
            stringBuilder.Append(SampleType);
            stringBuilder.Append(BitErrorRate);
            stringBuilder.Append(HighSignalStrength);
            stringBuilder.Append(LowSignalStrength);
            stringBuilder.Append(MaximumSignalStrength);
            stringBuilder.Append(MinimumSignalStrength);
            stringBuilder.Append(SignalStrength);
            return stringBuilder.ToString();
        }
    }
}
