/*
 * A data contract for miscellaneous printer options under 'sys.Miscellaneous.*' keys. Every member
 * is a string, and several property names differ from their keys, so the DataMember Name strings
 * are what must match the incoming payload.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    [DataContract]
    public class DataMaxMiscellaneousPayload
    {
        [DataMember(Name = "sys.Miscellaneous.PresentSensor")]
        public string PresentSensor { get; set; }

        [DataMember(Name = "sys.Miscellaneous.Cutter")]
        public string Cutter { get; set; }

        /// <summary>
        /// ControlCodes and ControlCodesData bind to two different keys (ControlCodes and
        /// Cntrl-codes), so both can be present at once.
        /// </summary>
        [DataMember(Name = "sys.Miscellaneous.ControlCodes")]
        public string ControlCodes { get; set; }

        [DataMember(Name = "sys.Miscellaneous.FeedbackCharacters")]
        public string FeedbackCharacters { get; set; }

        [DataMember(Name = "sys.Miscellaneous.PauseMode")]
        public string PauseMode { get; set; }

        [DataMember(Name = "sys.Miscellaneous.PeelMode")]
        public string PeelMode { get; set; }

        [DataMember(Name = "sys.Miscellaneous.HeatCommand")]
        public string HeatCommand { get; set; }

        [DataMember(Name = "sys.Miscellaneous.SpeedCommands")]
        public string SpeedCommands { get; set; }

        [DataMember(Name = "sys.Miscellaneous.TofSensingCommands")]
        public string TofSensingCommands { get; set; }

        [DataMember(Name = "sys.Miscellaneous.BritishPound")]
        public string BritishPound { get; set; }

        /// <summary>
        /// The key contains a hyphen, which a C# identifier can't, so the property has a separate
        /// name.
        /// </summary>
        [DataMember(Name = "sys.Miscellaneous.Cntrl-codes")]
        public string ControlCodesData { get; set; }

        /// <summary>
        /// The key's hyphen becomes an underscore in the property name, and the rest matches the
        /// key.
        /// </summary>
        [DataMember(Name = "sys.Miscellaneous.STX-V_SW_Settings")]
        public string STX_V_SW_Settings { get; set; }

        [DataMember(Name = "sys.Miscellaneous.MaxLengthCommand")]
        public string MaxLengthCommand { get; set; }

        /// <summary>
        /// The property adds a Data suffix that the key, ProcessSOH, lacks.
        /// </summary>
        [DataMember(Name = "sys.Miscellaneous.ProcessSOH")]
        public string ProcessSOHData { get; set; }

        [DataMember(Name = "sys.Miscellaneous.WD")]
        public string WD { get; set; }

        [DataMember(Name = "sys.Miscellaneous.DelayRate")]
        public string DelayRate { get; set; }

        [DataMember(Name = "sys.Miscellaneous.USB_DeviceClass")]
        public string USBDeviceClass { get; set; }

        [DataMember(Name = "sys.Miscellaneous.DNS_DisplayMode")]
        public string DNSDisplayMode { get; set; }
    }
}
