/*
 * Data contract of ten mirror values, each a string bound to an ip.mirror. dotted key through its
 * DataMember name. None sets EmitDefaultValue, so null members are still written.
 * ZebraPrinterSample appends all ten, in this order, to its returned string, so a changed
 * username, password or last error changes that string.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter
{
    /// <summary>
    /// Mirror Payload.
    /// </summary>
    [DataContract]
    public class MirrorPayload
    {
        #region Properties
        [DataMember(Name = "ip.mirror.auto")]
        public string IpMirrorAuto { get; set; }
        [DataMember(Name = "ip.mirror.username")]
        public string IpMirrorUsername { get; set; }
        [DataMember(Name = "ip.mirror.password")]
        public string IpMirrorPassword { get; set; }
        [DataMember(Name = "ip.mirror.server")]
        public string IpMirrorServer { get; set; }
        /// <summary>
        /// Renaming this property leaves its key unchanged, but ZebraPrinterSample reads it and
        /// must be updated too.
        /// </summary>
        [DataMember(Name = "ip.mirror.path")]
        public string IpMirrorpath { get; set; }
        [DataMember(Name = "ip.mirror.feedback.auto")]
        public string IpMirrorFeedbackAuto { get; set; }
        [DataMember(Name = "ip.mirror.feedback.path")]
        public string IpMirrorFeedbackPath { get; set; }
        [DataMember(Name = "ip.mirror.mode")]
        public string IpMirrorMode { get; set; }
        [DataMember(Name = "ip.mirror.success")]
        public string IpMirrorSuccess { get; set; }
        [DataMember(Name = "ip.mirror.last_error")]
        public string IpMirrorLastError { get; set; }
        #endregion
    }
}
