/*
 * A data contract for printer identity and firmware details under 'PrinterInfo.*' keys, which lack
 * the 'sys.' prefix that the other printer payloads use. All values are strings.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    [DataContract]
    public class DataMaxGeneralPayload
    {
        [DataMember(Name = "PrinterInfo.PrinterName")]
        public string PrinterName { get; set; }

        [DataMember(Name = "PrinterInfo.ModelNumber")]
        public string ModelNumber { get; set; }

        /// <summary>
        /// The key ends in '#', which a C# identifier can't contain, so the property is called
        /// PrinterSerialNo and only the Name string ties it to the key.
        /// </summary>
        [DataMember(Name = "PrinterInfo.PrinterSerial#")]
        public string PrinterSerialNo { get; set; }

        /// <summary>
        /// This is a string, not System.DateTime, so whatever format arrives is stored without
        /// parsing.
        /// </summary>
        [DataMember(Name = "PrinterInfo.DateTime")]
        public string DateTime { get; set; }

        [DataMember(Name = "PrinterInfo.Boot1Version")]
        public string Boot1Version { get; set; }

        [DataMember(Name = "PrinterInfo.Boot1Architecture")]
        public string Boot1Architecture { get; set; }

        [DataMember(Name = "PrinterInfo.Boot2Version")]
        public string Boot2Version { get; set; }

        [DataMember(Name = "PrinterInfo.Boot2Architecture")]
        public string Boot2Architecture { get; set; }

        [DataMember(Name = "PrinterInfo.VersionInfo")]
        public string VersionInfo { get; set; }

        [DataMember(Name = "PrinterInfo.FirmwareBuild")]
        public string FirmwareBuild { get; set; }

        [DataMember(Name = "PrinterInfo.WIFI_MAC_Address")]
        public string WIFIMACAddress { get; set; }

        [DataMember(Name = "PrinterInfo.WIFI_Type")]
        public string WIFIType { get; set; }

        [DataMember(Name = "PrinterInfo.Odometer")]
        public string Odometer { get; set; }

        [DataMember(Name = "PrinterInfo.BluetoothDeviceAddress")]
        public string BluetoothDeviceAddress { get; set; }
    }
}
