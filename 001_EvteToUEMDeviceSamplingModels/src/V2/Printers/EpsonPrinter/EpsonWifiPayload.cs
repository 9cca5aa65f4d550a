namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.EpsonPrinter
{ 
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="EpsonWifiPayload" />
    /// </summary>
    [DataContract]
    public class EpsonWifiPayload
    {
        /// <summary>
        /// Gets or sets the CommunicationStandard
        /// </summary>
        [DataMember(Name = "sys.Wifi.CommunicationStandard")]
        public string CommunicationStandard { get; set; }

        /// <summary>
        /// Gets or sets the NetworkMode
        /// </summary>
        [DataMember(Name = "sys.Wifi.NetworkMode")]
        public string NetworkMode { get; set; }

        /// <summary>
        /// Gets or sets the SSID
        /// </summary>
        [DataMember(Name = "sys.Wifi.Ssid")]
        public string SSID { get; set; }
        /// <summary>
        /// Gets or sets the Channel
        /// </summary>
        [DataMember(Name = "sys.Wifi.Channel")]
        public string Channel { get; set; }

        /// <summary>
        /// Gets or sets the EncryptionType
        /// </summary>
        [DataMember(Name = "sys.Wifi.EncryptionType")]
        public string EncryptionType { get; set; }

        /// <summary>
        /// Gets or sets the PowerSave
        /// </summary>
        [DataMember(Name = "sys.Wifi.PowerSave")]
        public string PowerSave { get; set; }

        /// <summary>
        /// Gets or sets the WPAPreSharedKey
        /// </summary>
        [DataMember(Name = "sys.Wifi.Wpapsk")]
        public string WPAPreSharedKey { get; set; }

        /// <summary>
        /// Gets or sets the DefaultWEPKey
        /// </summary>
        [DataMember(Name = "sys.Wifi.DefaultWEPKey")]
        public string DefaultWEPKey { get; set; }

        /// <summary>
        /// Gets or sets the WEPKey1
        /// </summary>
        [DataMember(Name = "sys.Wifi.Wep1")]
        public string WEPKey1 { get; set; }

        /// <summary>
        /// Gets or sets the WEPKey2
        /// </summary>
        [DataMember(Name = "sys.Wifi.Wep2")]
        public string WEPKey2 { get; set; }

        /// <summary>
        /// Gets or sets the WEPKey3
        /// </summary>
        [DataMember(Name = "sys.Wifi.Wep3")]
        public string WEPKey3 { get; set; }

        /// <summary>
        /// Gets or sets the WEPKey4
        /// </summary>
        [DataMember(Name = "sys.Wifi.Wep4")]
        public string WEPKey4 { get; set; }

        /// <summary>
        /// Gets or sets the AuthenticationAlgorithm
        /// </summary>
        [DataMember(Name = "sys.Wifi.AuthenticationAlgorithm")]
        public string AuthenticationAlgorithm { get; set; }

        /// <summary>
        /// Gets or sets the EAPType
        /// </summary>
        [DataMember(Name = "sys.Wifi.EapType")]
        public string EAPType { get; set; }

        /// <summary>
        /// Gets or sets the ServerID
        /// </summary>
        [DataMember(Name = "sys.Wifi.ServerID")]
        public string ServerID { get; set; }

        /// <summary>
        /// Gets or sets the AnonymousName
        /// </summary>
        [DataMember(Name = "sys.Wifi.AnonymousName")]
        public string AnonymousName { get; set; }

        /// <summary>
        /// Gets or sets the UserID
        /// </summary>
        [DataMember(Name = "sys.Wifi.UserID")]
        public string UserID { get; set; }

        /// <summary>
        /// Gets or sets the Password
        /// </summary>
        [DataMember(Name = "sys.Wifi.Password")]
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the ClientCertificate
        /// </summary>
        [DataMember(Name = "sys.Wifi.ClientCertificate")]
        public string ClientCertificate { get; set; }

        /// <summary>
        /// Gets or sets the CACertificate
        /// </summary>
        [DataMember(Name = "sys.Wifi.CACertificate")]
        public string CACertificate { get; set; }

        /// <summary>
        /// Gets or sets the EncryptionStrength
        /// </summary>
        [DataMember(Name = "sys.Wifi.EncryptionStrength")]
        public string EncryptionStrength { get; set; }

        /// <summary>
        /// Gets or sets the ServerCertificate
        /// </summary>
        [DataMember(Name = "sys.Wifi.ServerCertificate")]
        public string ServerCertificate { get; set; }

        /// <summary>
        /// Gets or sets the SsltlsEncryptionStrength
        /// </summary>
        [DataMember(Name = "sys.Wifi.SsltlsEncryptionStrength")]
        public string SsltlsEncryptionStrength { get; set; }

        /// <summary>
        /// Gets or sets the RedirectHttptoHttps
        /// </summary>
        [DataMember(Name = "sys.Wifi.RedirectHttptoHttps")]
        public string RedirectHttptoHttps { get; set; }

        /// <summary>
        /// Gets or sets the AcquireIPAddress
        /// </summary>
        [DataMember(Name = "sys.Wifi.AcquireIPAddress")]
        public string AcquireIPAddress { get; set; }

        /// <summary>
        /// Gets or sets the IPAddress
        /// </summary>
        [DataMember(Name = "sys.Wifi.IPAddress")]
        public string IPAddress { get; set; }

        /// <summary>
        /// Gets or sets the SubnetMask
        /// </summary>
        [DataMember(Name = "sys.Wifi.SubnetMask")]
        public string SubnetMask { get; set; }

        /// <summary>
        /// Gets or sets the DefaultGateway
        /// </summary>
        [DataMember(Name = "sys.Wifi.DefaultGateway")]
        public string DefaultGateway { get; set; }

        /// <summary>
        /// Gets or sets the Apipa
        /// </summary>
        [DataMember(Name = "sys.Wifi.Apipa")]
        public string Apipa { get; set; }

        /// <summary>
        /// Gets or sets the AcquireDnsAutomatically
        /// </summary>
        [DataMember(Name = "sys.Wifi.AcquireDnsAutomatically")]
        public string AcquireDnsAutomatically { get; set; }

        /// <summary>
        /// Gets or sets the DnsServerAddresses
        /// </summary>
        [DataMember(Name = "sys.Wifi.DnsServerAddresses")]
        public string DnsServerAddresses { get; set; }

        /// <summary>
        /// Gets or sets the AcquireHostAndDnsName
        /// </summary>
        [DataMember(Name = "sys.Wifi.AcquireHostAndDnsName")]
        public string AcquireHostAndDnsName { get; set; }

        /// <summary>
        /// Gets or sets the HostName
        /// </summary>
        [DataMember(Name = "sys.Wifi.HostName")]
        public string HostName { get; set; }

        /// <summary>
        /// Gets or sets the DomainName
        /// </summary>
        [DataMember(Name = "sys.Wifi.DomainName")]
        public string DomainName { get; set; }

        /// <summary>
        /// Gets or sets the RegisterNiAddresstoDns
        /// </summary>
        [DataMember(Name = "sys.Wifi.RegisterNiAddresstoDns")]
        public string RegisterNiAddresstoDns { get; set; }

        /// <summary>
        /// Gets or sets the CommunityReadOnly
        /// </summary>
        [DataMember(Name = "sys.Wifi.CommunityReadOnly")]
        public string CommunityReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the CommunityReadWrite
        /// </summary>
        [DataMember(Name = "sys.Wifi.CommunityReadWrite")]
        public string CommunityReadWrite { get; set; }

        /// <summary>
        /// Gets or sets the IPTrap1
        /// </summary>
        [DataMember(Name = "sys.Wifi.IPTrap1")]
        public string IPTrap1 { get; set; }

        /// <summary>
        /// Gets or sets the Address
        /// </summary>
        [DataMember(Name = "sys.Wifi.Address")]
        public string Address { get; set; }

        /// <summary>
        /// Gets or sets the Community
        /// </summary>
        [DataMember(Name = "sys.Wifi.Community")]
        public string Community { get; set; }

        /// <summary>
        /// Gets or sets the UseTimeServer
        /// </summary>
        [DataMember(Name = "sys.Wifi.UseTimeServer")]
        public string UseTimeServer { get; set; }

        /// <summary>
        /// Gets or sets the TimeServerAddress
        /// </summary>
        [DataMember(Name = "sys.Wifi.TimeServerAddress")]
        public string TimeServerAddress { get; set; }

        /// <summary>
        /// Gets or sets the UpdateInterval
        /// </summary>
        [DataMember(Name = "sys.Wifi.UpdateInterval")]
        public string UpdateInterval { get; set; }

        /// <summary>
        /// Gets or sets the LPR
        /// </summary>
        [DataMember(Name = "sys.Wifi.LPR")]
        public string LPR { get; set; }

        /// <summary>
        /// Gets or sets the RAW
        /// </summary>
        [DataMember(Name = "sys.Wifi.RAW")]
        public string RAW { get; set; }
    }
}
