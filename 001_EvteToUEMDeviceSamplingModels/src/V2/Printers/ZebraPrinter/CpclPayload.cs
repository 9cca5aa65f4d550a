/*
 * Data contract of seven CPCL and media settings. Each is a string bound to a dotted key, such as
 * media.sense_mode, through its DataMember name. None sets EmitDefaultValue, so null members are
 * still written. ZebraPrinterSample appends all seven, in this order, to its returned string.
 */
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter
{
    /// <summary>
    /// Cpcl Payload.
    /// </summary>
    [DataContract]
    public class CpclPayload
    {
        #region Properties

        [DataMember(Name = "media.sense_mode")]
        public string MediaSenseMode { get; set; }
        [DataMember(Name = "media.tof")]
        public string MediaTof { get; set; }
        [DataMember(Name = "media.type")]
        public string MediaType { get; set; }
        [DataMember(Name = "media.printmode")]
        public string MediaPrintMode { get; set; }
        [DataMember(Name = "media.feed_length")]
        public string MediaFeedLength { get; set; }
        [DataMember(Name = "media.feed_skip")]
        public string MediaFeedSkip { get; set; }
        [DataMember(Name = "line_print.buffer_height")]
        public string LinePrintBufferHeight { get; set; }
        #endregion
    }
}
