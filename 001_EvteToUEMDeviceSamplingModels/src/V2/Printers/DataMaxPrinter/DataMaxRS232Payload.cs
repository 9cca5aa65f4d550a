/*
 * A data contract for serial port settings under 'sys.RS232.*' keys. Baud rate, protocol, parity,
 * data bits and stop bits are all strings, so the values arrive unparsed.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    [DataContract]
    public class DataMaxRS232Payload
    {
        [DataMember(Name = "sys.RS232.BaudRate")]
        public string BaudRate { get; set; }

        [DataMember(Name = "sys.RS232.Protocol")]
        public string Protocol { get; set; }

        [DataMember(Name = "sys.RS232.Parity")]
        public string Parity { get; set; }

        [DataMember(Name = "sys.RS232.DataBits")]
        public string DataBits { get; set; }

        [DataMember(Name = "sys.RS232.StopBits")]
        public string StopBits { get; set; }
    }
}
