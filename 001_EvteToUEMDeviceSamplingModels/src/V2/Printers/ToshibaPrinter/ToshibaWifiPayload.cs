namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ToshibaPrinter
{ 
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="ToshibaWifiPayload" />
    /// </summary>
    [DataContract]
    public class ToshibaWifiPayload
    {
        /// <summary>
        /// Gets or sets the StaticIpAddr
        /// </summary>
        [DataMember(Name = "WLAN.StaticIPAddress")]
        public string StaticIpAddr { get; set; }

        /// <summary>
        /// Gets or sets the PortNumber
        /// </summary>
        [DataMember(Name = "WLAN.PortNumber")]
        public string PortNumber { get; set; }

        /// <summary>
        /// Gets or sets the DhcpEnable
        /// </summary>
        [DataMember(Name = "WLAN.DHCP")]
        public string DhcpEnable { get; set; }

        /// <summary>
        /// Gets or sets the WlanEssid
        /// </summary>
        [DataMember(Name = "WLAN.ESSID")]
        public string WlanEssid { get; set; }
    }
}
