/*
 * Carries a device's Bluetooth MAC address; its hash text is the sample type name followed by the
 * address, so an empty builder and address "X" give "BlueToothInformationX".
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2 {
    using System;
    using System.Text;
    

    [Serializable()]
    public class BluetoothInformationSample : InterrogatorTypedSample {
        
        public string MACAddress { get; set; }
        
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder) {
            stringBuilder.Append(this.SampleType);
            stringBuilder.Append(this.MACAddress);
            return stringBuilder.ToString();
        }
        
        public override SampleTypes SampleType => SampleTypes.BlueToothInformation;
    }

}
