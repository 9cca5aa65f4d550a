namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.EpsonPrinter
{ 
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="EpsonGeneralDetails" />
    /// </summary>
    [DataContract]
    public class EpsonGeneralDetails
    {
        /// <summary>
        /// Gets or sets the SerialNumber
        /// </summary>
        [DataMember(Name = "Device.SerialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the FirmwareVersion
        /// </summary>
        [DataMember(Name = "Device.FirmwareVersion")]
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the MACAddress
        /// </summary>
        [DataMember(Name = "Device.MACAddress")]
        public string MACAddress { get; set; }

        /// <summary>
        /// Gets or sets the HardVersion
        /// </summary>
        [DataMember(Name = "Device.HardVersion")]
        public string HardVersion { get; set; }

        /// <summary>
        /// Gets or sets the SoftVersion
        /// </summary>
        [DataMember(Name = "Device.SoftVersion")]
        public string SoftVersion { get; set; }

        /// <summary>
        /// Gets or sets the IPAddress
        /// </summary>
        [DataMember(Name = "Device.IPAddress")]
        public string IPAddress { get; set; }

        /// <summary>
        /// Gets or sets the SubnetMask
        /// </summary>
        [DataMember(Name = "Device.SubnetMask")]
        public string SubnetMask { get; set; }

        /// <summary>
        /// Gets or sets the DefaultGateway
        /// </summary>
        [DataMember(Name = "Device.DefaultGateway")]
        public string DefaultGateway { get; set; }

        /// <summary>
        /// Gets or sets the LocationName
        /// </summary>
        [DataMember(Name = "Device.LocationName")]
        public string LocationName { get; set; }

        /// <summary>
        /// Gets or sets the AdministratorName
        /// </summary>
        [DataMember(Name = "Device.AdministratorName")]
        public string AdministratorName { get; set; }
    }
}
