/*
 * A data contract for the printer's Wi-Fi settings under 'sys.WIFI.*' keys, covering addressing,
 * DNS, ports, authentication, WEP keys, radio tuning and the live interface addresses. All members
 * are strings, so addresses, ports and timeouts arrive unparsed, and any absent key leaves its
 * property null. Binding goes by the DataMember Name strings, several of which differ from the
 * property names.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    [DataContract]
    public class DataMaxWiFiPayload
    {
        /// <summary>
        /// The DNS settings span the static switch, two server addresses, the suffix, registration
        /// and suffix use, and each binds on its own.
        /// </summary>
        [DataMember(Name = "sys.WIFI.EnableStaticDNS")]
        public string EnableStaticDNS { get; set; }

        [DataMember(Name = "sys.WIFI.PreferredDNS_Server")]
        public string PreferredDNSServer { get; set; }

        [DataMember(Name = "sys.WIFI.SecondaryDNS_Server")]
        public string SecondaryDNSServer { get; set; }

        [DataMember(Name = "sys.WIFI.DNS_Suffix")]
        public string DNSSuffix { get; set; }

        [DataMember(Name = "sys.WIFI.InActiveTimeout")]
        public string InActiveTimeout { get; set; }

        [DataMember(Name = "sys.WIFI.IpAddressMethod")]
        public string IpAddressMethod { get; set; }

        [DataMember(Name = "sys.WIFI.PrinterDNS_Name")]
        public string PrinterDNSName { get; set; }

        [DataMember(Name = "sys.WIFI.RegisterToDNS")]
        public string RegisterToDNS { get; set; }

        [DataMember(Name = "sys.WIFI.UseDNS_Suffix")]
        public string UseDNSSuffix { get; set; }

        /// <summary>
        /// The ports (UDP, TCP, LPD, SSL) are strings, and no range check happens here.
        /// </summary>
        [DataMember(Name = "sys.WIFI.UDP_Port")]
        public string UDPPort { get; set; }

        [DataMember(Name = "sys.WIFI.TCP_Port")]
        public string TCPPort { get; set; }

        /// <summary>
        /// The key is ConnStatusReport while the property is StatusReport.
        /// </summary>
        [DataMember(Name = "sys.WIFI.ConnStatusReport")]
        public string StatusReport { get; set; }

        [DataMember(Name = "sys.WIFI.DHCP_UserClassOption")]
        public string DHCPUserClassOption { get; set; }

        /// <summary>
        /// The static address, mask and gateway bind to their own keys, separate from the Active*
        /// values further down.
        /// </summary>
        [DataMember(Name = "sys.WIFI.StaticIP_Address")]
        public string StaticIPAddress { get; set; }

        [DataMember(Name = "sys.WIFI.StaticSubnetMask")]
        public string StaticSubnetMask { get; set; }

        [DataMember(Name = "sys.WIFI.StaticGateway")]
        public string StaticGateway { get; set; }

        [DataMember(Name = "sys.WIFI.LPD_Port")]
        public string LPDPort { get; set; }

        [DataMember(Name = "sys.WIFI.LPD_Enable")]
        public string LPDEnable { get; set; }

        [DataMember(Name = "sys.WIFI.NetworkType")]
        public string NetworkType { get; set; }

        [DataMember(Name = "sys.WIFI.ESSID")]
        public string ESSID { get; set; }

        /// <summary>
        /// The authentication-related keys start here, and the credentials bind as plain strings
        /// like every other member.
        /// </summary>
        [DataMember(Name = "sys.WIFI.NetworkAuthenType")]
        public string NetworkAuthenType { get; set; }

        [DataMember(Name = "sys.WIFI.EAP_Type")]
        public string EAPType { get; set; }

        [DataMember(Name = "sys.WIFI.Phase2Method")]
        public string Phase2Method { get; set; }

        [DataMember(Name = "sys.WIFI.UserName")]
        public string UserName { get; set; }

        [DataMember(Name = "sys.WIFI.Password")]
        public string Password { get; set; }

        [DataMember(Name = "sys.WIFI.PassPhrase")]
        public string PassPhrase { get; set; }

        [DataMember(Name = "sys.WIFI.WEP_DataEncryption")]
        public string WEPDataEncryption { get; set; }

        /// <summary>
        /// WEP_AP_Authen and WEP_SelectedKey keep the key's underscores in the property names,
        /// unlike WEPDataEncryption above.
        /// </summary>
        [DataMember(Name = "sys.WIFI.WEP_AP_Authen")]
        public string WEP_AP_Authen { get; set; }

        [DataMember(Name = "sys.WIFI.WEP_SelectedKey")]
        public string WEP_SelectedKey { get; set; }

        /// <summary>
        /// These key names end in '#1' to '#4', and '#' can't appear in an identifier, so the
        /// properties are WEPKey1 to WEPKey4.
        /// </summary>
        [DataMember(Name = "sys.WIFI.WEP_Key#1")]
        public string WEPKey1 { get; set; }

        [DataMember(Name = "sys.WIFI.WEP_Key#2")]
        public string WEPKey2 { get; set; }

        [DataMember(Name = "sys.WIFI.WEP_Key#3")]
        public string WEPKey3 { get; set; }

        [DataMember(Name = "sys.WIFI.WEP_Key#4")]
        public string WEPKey4 { get; set; }

        [DataMember(Name = "sys.WIFI.SignalIndicator")]
        public string SignalIndicator { get; set; }

        [DataMember(Name = "sys.WIFI.PowerSavingMode")]
        public string PowerSavingMode { get; set; }

        [DataMember(Name = "sys.WIFI.GroupCipher")]
        public string GroupCipher { get; set; }

        [DataMember(Name = "sys.WIFI.RegulatoryDomain")]
        public string RegulatoryDomain { get; set; }

        [DataMember(Name = "sys.WIFI.RadioPhysicalMode")]
        public string RadioPhysicalMode { get; set; }

        /// <summary>
        /// The minimum and maximum dwell times are separate strings, and nothing here checks that
        /// the minimum is below the maximum.
        /// </summary>
        [DataMember(Name = "sys.WIFI.MinimumDwellTime")]
        public string MinimumDwellTime { get; set; }

        [DataMember(Name = "sys.WIFI.MaximumDwellTime")]
        public string MaximumDwellTime { get; set; }

        [DataMember(Name = "sys.WIFI.ScanChannelSelection")]
        public string ScanChannelSelection { get; set; }

        /// <summary>
        /// The key reads HexadecimalPassPha while the property is HexadecimalPassPhase, and the
        /// Name string must stay exactly as the key is.
        /// </summary>
        [DataMember(Name = "sys.WIFI.HexadecimalPassPha")]
        public string HexadecimalPassPhase { get; set; }

        [DataMember(Name = "sys.WIFI.UseHexadecimalPass")]
        public string UseHexadecimalPass { get; set; }

        [DataMember(Name = "sys.WIFI.WIFI_TestingMode")]
        public string WIFITestingMode { get; set; }

        /// <summary>
        /// In the same way, the key is UseClientCertifica and the property is UseClientCertificate.
        /// </summary>
        [DataMember(Name = "sys.WIFI.UseClientCertifica")]
        public string UseClientCertificate { get; set; }

        /// <summary>
        /// The active address, mask and gateway are keys separate from the Static* ones, so both
        /// sets can be present at once.
        /// </summary>
        [DataMember(Name = "sys.WIFI.ActiveIP_Address")]
        public string ActiveIPAddress { get; set; }

        [DataMember(Name = "sys.WIFI.ActiveSubnetMask")]
        public string ActiveSubnetMask { get; set; }

        [DataMember(Name = "sys.WIFI.ActiveGateway")]
        public string ActiveGateway { get; set; }

        /// <summary>
        /// SSL_Port keeps its underscore in the property name, unlike UDPPort and TCPPort.
        /// </summary>
        [DataMember(Name = "sys.WIFI.SSL_Port")]
        public string SSL_Port { get; set; }
    }
}
