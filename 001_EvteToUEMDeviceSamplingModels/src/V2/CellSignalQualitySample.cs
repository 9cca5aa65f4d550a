/*
 * Records one cellular signal reading with the identifiers of the line it was taken on. It renders
 * the reading as hash text: the sample type, the six numeric readings, then the six strings, in
 * declaration order.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2 {
    using System;
    using System.Text;

    [Serializable()]
    public class CellSignalQualitySample : InterrogatorTypedSample {
        
        /// <summary>
        /// All six readings are nullable, so a missing value adds nothing to the hash text rather
        /// than "0".
        /// </summary>
        public Nullable<int> BitErrorRate { get; set; }
        
        public Nullable<short> HighSignalStrength { get; set; }
        
        public Nullable<short> LowSignalStrength { get; set; }
        
        public Nullable<short> MaximumSignalStrength { get; set; }
        
        public Nullable<short> MinimumSignalStrength { get; set; }
        
        public Nullable<short> SignalStrength { get; set; }
        
        public string PhoneNumber { get; set; }
        
        public string Carrier { get; set; }
        
        public string EquipmentID { get; set; }
        
        public string SubscriberID { get; set; }
        
        public string CardID { get; set; }
        
        public string APN { get; set; }
        
        public override SampleTypes SampleType => SampleTypes.CellSignalQuality;
        
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder) {
            // Example: on an empty builder with BitErrorRate 5, SignalStrength -70 and everything
            // else null, the result is "CellSignalQuality5-70".
            stringBuilder.Append(SampleType);
            stringBuilder.Append(BitErrorRate);
            stringBuilder.Append(HighSignalStrength);
            stringBuilder.Append(LowSignalStrength);
            stringBuilder.Append(MaximumSignalStrength);
            stringBuilder.Append(MinimumSignalStrength);
            stringBuilder.Append(SignalStrength);
            // The identifier strings follow the readings without separators; a null string adds
            // nothing.
            stringBuilder.Append(PhoneNumber);
            stringBuilder.Append(Carrier);
            stringBuilder.Append(EquipmentID);
            stringBuilder.Append(SubscriberID);
            stringBuilder.Append(CardID);
            stringBuilder.Append(APN);
            return stringBuilder.ToString();
        }
    }
}
