namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="DataMaxBluetoothPayload" />
    /// </summary>
    [DataContract]
    public class DataMaxBluetoothPayload
    {
        /// <summary>
        /// Gets or sets the DeviceName
        /// </summary>
        [DataMember(Name = "sys.Bluetooth.DeviceName")]
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the Discoverable
        /// </summary>
        [DataMember(Name = "sys.Bluetooth.Discoverable")]
        public string Discoverable { get; set; }

        /// <summary>
        /// Gets or sets the Connectable
        /// </summary>
        [DataMember(Name = "sys.Bluetooth.Connectable")]
        public string Connectable { get; set; }

        /// <summary>
        /// Gets or sets the Bondable
        /// </summary>
        [DataMember(Name = "sys.Bluetooth.Bondable")]
        public string Bondable { get; set; }

        /// <summary>
        /// Gets or sets the AuthenticationReq
        /// </summary>
        [DataMember(Name = "sys.Bluetooth.AuthenticationReq")]
        public string AuthenticationReq { get; set; }

        /// <summary>
        /// Gets or sets the Encryption
        /// </summary>
        [DataMember(Name = "sys.Bluetooth.Encryption")]
        public string Encryption { get; set; }

        /// <summary>
        /// Gets or sets the Passkey
        /// </summary>
        [DataMember(Name = "sys.Bluetooth.Passkey")]
        public string Passkey { get; set; }

        /// <summary>
        /// Gets or sets the InactiveDisconnect
        /// </summary>
        [DataMember(Name = "sys.Bluetooth.InactiveDisconnect")]
        public string InactiveDisconnect { get; set; }

        /// <summary>
        /// Gets or sets the PowerDownTime
        /// </summary>
        [DataMember(Name = "sys.Bluetooth.PowerDownTime")]
        public string PowerDownTime { get; set; }

        /// <summary>
        /// Gets or sets the BluetoothDeviceAddress
        /// </summary>
        [DataMember(Name = "sys.Bluetooth.DeviceAddress")]
        public string BluetoothDeviceAddress { get; set; }
    }
}
