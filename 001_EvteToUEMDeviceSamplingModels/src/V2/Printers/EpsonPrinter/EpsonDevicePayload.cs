namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.EpsonPrinter
{ 
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="EpsonDevicePayload" />
    /// </summary>
    [DataContract]
    public class EpsonDevicePayload
    {
        /// <summary>
        /// Gets or sets the ExtraUpperSpaceReduction
        /// </summary>
        [DataMember(Name = "sys.Device.ExtraUpperSpaceReduction")]
        public string ExtraUpperSpaceReduction { get; set; }

        /// <summary>
        /// Gets or sets the ExtraLowerSpaceReduction
        /// </summary>
        [DataMember(Name = "sys.Device.ExtraLowerSpaceReduction")]
        public string ExtraLowerSpaceReduction { get; set; }

        /// <summary>
        /// Gets or sets the LineSpaceReductionRate
        /// </summary>
        [DataMember(Name = "sys.Device.LineSpaceReductionRate")]
        public string LineSpaceReductionRate { get; set; }

        /// <summary>
        /// Gets or sets the LineFeedReductionRate
        /// </summary>
        [DataMember(Name = "sys.Device.LineFeedReductionRate")]
        public string LineFeedReductionRate { get; set; }

        /// <summary>
        /// Gets or sets the BarcodeHeightReductionRate
        /// </summary>
        [DataMember(Name = "sys.Device.BarcodeHeightReductionRate")]
        public string BarcodeHeightReductionRate { get; set; }

        /// <summary>
        /// Gets or sets the PrintDensity
        /// </summary>
        [DataMember(Name = "sys.Device.PrintDensity")]
        public string PrintDensity { get; set; }

        /// <summary>
        /// Gets or sets the MultiTonePrintDensity
        /// </summary>
        [DataMember(Name = "sys.Device.MultiTonePrintDensity")]
        public string MultiTonePrintDensity { get; set; }
       
        /// <summary>
        /// Gets or sets the PrintSpeed
        /// </summary>
        [DataMember(Name = "sys.Device.PrintSpeed")]
        public string PrintSpeed { get; set; }

        /// <summary>
        /// Gets or sets the Buzzer
        /// </summary>
        [DataMember(Name = "sys.Device.Buzzer")]
        public string Buzzer { get; set; }
    }
}
