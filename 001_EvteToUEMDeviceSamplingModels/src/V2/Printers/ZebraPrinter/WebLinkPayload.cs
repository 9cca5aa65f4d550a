/*
 * Data contract of two web link connections, conn1 and conn2, each described by a location, a
 * proxy and authentication entries held as strings under weblink.ip. dotted keys. Every member has
 * EmitDefaultValue false, so a connection whose three values are null leaves no keys in serialized
 * output. ZebraPrinterSample appends all six, conn1 first, to its returned string.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter
{
    /// <summary>
    /// Weblink Payload.
    /// </summary>
    [DataContract]
    public class WebLinkPayload
    {
        #region Properties
        [DataMember(Name = "weblink.ip.conn1.location", EmitDefaultValue = false)]
        public string IpConn1Location { get; set; }
        [DataMember(Name = "weblink.ip.conn1.proxy", EmitDefaultValue = false)]
        public string IpConn1Proxy { get; set; }
        [DataMember(Name = "weblink.ip.conn1.authentication.entries", EmitDefaultValue = false)]
        public string IpConn1AuthenticationEntries { get; set; }
        [DataMember(Name = "weblink.ip.conn2.location", EmitDefaultValue = false)]
        public string IpConn2Location { get; set; }
        [DataMember(Name = "weblink.ip.conn2.proxy", EmitDefaultValue = false)]
        public string IpConn2Proxy { get; set; }
        [DataMember(Name = "weblink.ip.conn2.authentication.entries", EmitDefaultValue = false)]
        public string IpConn2AuthenticationEntries { get; set; }
        #endregion
    }
}
