namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="ZebraCustomSettingsPayload" />
    /// </summary>
    [DataContract]
    public class ZebraCustomSettingsPayload
    {
        /// <summary>
        /// Gets or sets the CustomSettings
        /// </summary>
        [DataMember(Name = "CustomSettings")]
        public string CustomSettings { get; set; }
    }
}
