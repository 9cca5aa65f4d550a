namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ToshibaPrinter
{ 
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="ToshibaGeneralPayload" />
    /// </summary>
    [DataContract]
    public class ToshibaGeneralPayload
    {
        /// <summary>
        /// Gets or sets the FirmwareVersion
        /// </summary>
        [DataMember(Name = "General.FirmwareVersion")]
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Gets or sets the BatteryLevel
        /// </summary>
        [DataMember(Name = "General.BatteryLevel")]
        public string BatteryLevel { get; set; }

        /// <summary>
        /// Gets or sets the PrintMethod
        /// </summary>
        [DataMember(Name = "General.PrintMethod")]
        public string PrintMethod { get; set; }
    }
}
