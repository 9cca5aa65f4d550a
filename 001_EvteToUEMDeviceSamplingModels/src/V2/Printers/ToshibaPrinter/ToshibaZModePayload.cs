namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ToshibaPrinter
{ 
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="ToshibaZModePayload" />
    /// </summary>
    [DataContract]
    public class ToshibaZModePayload
    {
        /// <summary>
        /// Gets or sets the LabelLength
        /// </summary>
        [DataMember(Name = "Zmode.LabelLength")]
        public string LabelLength { get; set; }

        /// <summary>
        /// Gets or sets the LabelWidth
        /// </summary>
        [DataMember(Name = "Zmode.LabelWidth")]
        public string LabelWidth { get; set; }

        /// <summary>
        /// Gets or sets the Dpm
        /// </summary>
        [DataMember(Name = "Zmode.DPM")]
        public string Dpm { get; set; }
    }
}
