/*
 * A data contract for a printer's general network settings that binds each string property to a
 * dotted 'sys.GeneralNetwork.*' key. Every value is kept as text, including the switches and the
 * ARP period, so nothing is parsed here.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    [DataContract]
    public class DataMaxGeneralNetworkPayload
    {
        [DataMember(Name = "sys.GeneralNetwork.ActiveInterface")]
        public string ActiveInterface { get; set; }

        [DataMember(Name = "sys.GeneralNetwork.NetworkPassword")]
        public string NetworkPassword { get; set; }

        /// <summary>
        /// The key has underscores (SNMP_Enable) and the property drops them; the property can be
        /// renamed, but the Name string must keep matching the key.
        /// </summary>
        [DataMember(Name = "sys.GeneralNetwork.SNMP_Enable")]
        public string SNMPEnable { get; set; }

        [DataMember(Name = "sys.GeneralNetwork.TelnetEnable")]
        public string TelnetEnable { get; set; }

        [DataMember(Name = "sys.GeneralNetwork.FTP_ServerEnable")]
        public string FTPServerEnable { get; set; }

        [DataMember(Name = "sys.GeneralNetwork.HTTP_ServerEnable")]
        public string HTTPServerEnable { get; set; }

        [DataMember(Name = "sys.GeneralNetwork.LPD_PrintEnable")]
        public string LPDPrintEnable { get; set; }

        [DataMember(Name = "sys.GeneralNetwork.TCP_PrintEnable")]
        public string TCPPrintEnable { get; set; }

        [DataMember(Name = "sys.GeneralNetwork.NetCenterEnable")]
        public string NetCenterEnable { get; set; }

        [DataMember(Name = "sys.GeneralNetwork.GratuitousARP_Period")]
        public string GratuitousARPPeriod { get; set; }

        [DataMember(Name = "sys.GeneralNetwork.WIFI_OPTION_TYPE")]
        public string WiFiOptionType { get; set; }
    }
}
