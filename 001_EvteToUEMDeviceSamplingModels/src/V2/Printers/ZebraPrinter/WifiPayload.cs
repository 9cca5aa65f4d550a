namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter
{ 
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="WifiPayload" />
    /// </summary>
    [DataContract]
    public class WifiPayload
    {
        /// <summary>
        /// Gets or sets the WlanEssid
        /// </summary>
        [DataMember(Name = "wlan.essid")]
        public string WlanEssid { get; set; }

        /// <summary>
        /// Gets or sets the IpDhcpEnable
        /// </summary>
        [DataMember(Name = "ip.dhcp.enable")]
        public string IpDhcpEnable { get; set; }

        /// <summary>
        /// Gets or sets the InterfaceNetworkActiveIpAddr
        /// </summary>
        [DataMember(Name = "interface.network.active.ip_addr")]
        public string InterfaceNetworkActiveIpAddr { get; set; }

        /// <summary>
        /// Gets or sets the InterfaceNetworkActiveProtocol
        /// </summary>
        [DataMember(Name = "interface.network.active.protocol")]
        public string InterfaceNetworkActiveProtocol { get; set; }

        /// <summary>
        /// Gets or sets the WlanIpPort
        /// </summary>
        [DataMember(Name = "wlan.ip.port")]
        public string WlanIpPort { get; set; }

        /// <summary>
        /// Gets or sets the WlanIpTimeoutEnable
        /// </summary>
        [DataMember(Name = "wlan.ip.timeout.enable")]
        public string WlanIpTimeoutEnable { get; set; }

        /// <summary>
        /// Gets or sets the WlanIpTimeoutValue
        /// </summary>
        [DataMember(Name = "wlan.ip.timeout.value")]
        public string WlanIpTimeoutValue { get; set; }

        /// <summary>
        /// Gets or sets the WlanIpPortAlternate
        /// </summary>
        [DataMember(Name = "wlan.ip.port_alternate")]
        public string WlanIpPortAlternate { get; set; }

        /// <summary>
        /// Gets or sets the WlanIpSgdJsonPort
        /// </summary>
        [DataMember(Name = "wlan.ip.port_json_config")]
        public string WlanIpSgdJsonPort { get; set; }

        /// <summary>
        /// Gets or sets the SecurityType
        /// </summary>
        [DataMember(Name = "wlan.security")]
        public string SecurityType { get; set; }

        /// <summary>
        /// Gets or sets the UserID
        /// </summary>
        [DataMember(Name = "wlan.userid")]
        public string UserID { get; set; }

        /// <summary>
        /// Gets or sets the Password
        /// </summary>
        [DataMember(Name = "wlan.password")]
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the IdentityCertificate
        /// </summary>
        [DataMember(Name = "wlan.clientcertificate")]
        public string IdentityCertificate { get; set; }

        /// <summary>
        /// Gets or sets the RootCertificate
        /// </summary>
        [DataMember(Name = "wlan.cacertificate")]
        public string RootCertificate { get; set; }

        /// <summary>
        /// Gets or sets the InterfaceNetworkActivePrintserver
        /// </summary>
        [DataMember(Name = "interface.network.active.printserver", EmitDefaultValue = false)]
        public string InterfaceNetworkActivePrintserver { get; set; }

        /// <summary>
        /// Gets or sets the InterfaceNetworkActiveNetmask
        /// </summary>
        [DataMember(Name = "interface.network.active.netmask", EmitDefaultValue = false)]
        public string InterfaceNetworkActiveNetmask { get; set; }

        /// <summary>
        /// Gets or sets the InterfaceNetworkActiveGateway
        /// </summary>
        [DataMember(Name = "interface.network.active.gateway", EmitDefaultValue = false)]
        public string InterfaceNetworkActiveGateway { get; set; }

        /// <summary>
        /// Gets or sets the InterfaceNetworkActiveServerAddress
        /// </summary>
        [DataMember(Name = "interface.network.active.server_address", EmitDefaultValue = false)]
        public string InterfaceNetworkActiveServerAddress { get; set; }

        /// <summary>
        /// Gets or sets the IpDiscoveryEnable
        /// </summary>
        [DataMember(Name = "ip.discovery.enable", EmitDefaultValue = false)]
        public string IpDiscoveryEnable { get; set; }

        /// <summary>
        /// Gets or sets the IpDiscoveryPort
        /// </summary>
        [DataMember(Name = "ip.discovery.port", EmitDefaultValue = false)]
        public string IpDiscoveryPort { get; set; }
    }
}
