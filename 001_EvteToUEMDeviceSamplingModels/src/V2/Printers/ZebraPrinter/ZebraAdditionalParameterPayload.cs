namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter
{ 
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="ZebraAdditionalParameterPayload" />
    /// </summary>
    [DataContract]
    public class ZebraAdditionalParameterPayload
    {
        /// <summary>
        /// Gets or sets the MacAddress
        /// </summary>
        [DataMember(Name = "interface.network.active.mac_addr", EmitDefaultValue = false)]
        public string MacAddress { get; set; }

        /// <summary>
        /// Gets or sets the NetworkAdapter
        /// </summary>
        [DataMember(Name = "ip.active_network", EmitDefaultValue = false)]
        public string NetworkAdapter { get; set; }

    }
}
