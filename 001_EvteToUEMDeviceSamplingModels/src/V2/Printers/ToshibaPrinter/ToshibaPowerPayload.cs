namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ToshibaPrinter
{ 
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="ToshibaPowerPayload" />
    /// </summary>
    [DataContract]
    public class ToshibaPowerPayload
    {
        /// <summary>
        /// Gets or sets the PowerSaveTime
        /// </summary>
        [DataMember(Name = "Power.PowerSaveTime")]
        public string PowerSaveTime { get; set; }

        /// <summary>
        /// Gets or sets the AutoPoweroffTime
        /// </summary>
        [DataMember(Name = "Power.AutoPoweroffTime")]
        public string AutoPoweroffTime { get; set; }

        /// <summary>
        /// Gets or sets the LcdBackLightoffTime
        /// </summary>
        [DataMember(Name = "Power.LCDBackLightoffTime")]
        public string LcdBackLightoffTime { get; set; }

        /// <summary>
        /// Gets or sets the PoweroffAfterError
        /// </summary>
        [DataMember(Name = "Power.PoweroffAfterError")]
        public string PoweroffAfterError { get; set; }

        /// <summary>
        /// Gets or sets the BatteryChargeMode
        /// </summary>
        [DataMember(Name = "Power.BatteryChargeMode")]
        public string BatteryChargeMode { get; set; }
    }
}
