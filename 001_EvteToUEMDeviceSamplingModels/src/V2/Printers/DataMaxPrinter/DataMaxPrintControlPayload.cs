/*
 * A data contract for print control settings under 'sys.PrintControl.*' keys. Offsets,
 * adjustments, speeds and heat levels are all held as strings, so no range or unit checks happen
 * at this layer.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    [DataContract]
    public class DataMaxPrintControlPayload
    {
        [DataMember(Name = "sys.PrintControl.RowOffset")]
        public string RowOffset { get; set; }

        [DataMember(Name = "sys.PrintControl.ColumnOffset")]
        public string ColumnOffset { get; set; }

        /// <summary>
        /// Darkness, Heat and Contrast are separate keys and stay independent; nothing here links
        /// one to another.
        /// </summary>
        [DataMember(Name = "sys.PrintControl.Darkness")]
        public string Darkness { get; set; }

        [DataMember(Name = "sys.PrintControl.Heat")]
        public string Heat { get; set; }

        /// <summary>
        /// Each of the four speed keys (reverse, feed, print, slew) maps to its own string
        /// property.
        /// </summary>
        [DataMember(Name = "sys.PrintControl.ReverseSpeed")]
        public string ReverseSpeed { get; set; }

        [DataMember(Name = "sys.PrintControl.FeedSpeed")]
        public string FeedSpeed { get; set; }

        [DataMember(Name = "sys.PrintControl.PrintSpeed")]
        public string PrintSpeed { get; set; }

        [DataMember(Name = "sys.PrintControl.SlewSpeed")]
        public string SlewSpeed { get; set; }

        /// <summary>
        /// BackupDelay is text, and any time unit is left to whatever reads it.
        /// </summary>
        [DataMember(Name = "sys.PrintControl.BackupDelay")]
        public string BackupDelay { get; set; }

        [DataMember(Name = "sys.PrintControl.ColumnAdjust")]
        public string ColumnAdjust { get; set; }

        [DataMember(Name = "sys.PrintControl.PresentAdjust")]
        public string PresentAdjust { get; set; }

        [DataMember(Name = "sys.PrintControl.RowAdjust")]
        public string RowAdjust { get; set; }

        [DataMember(Name = "sys.PrintControl.Contrast")]
        public string Contrast { get; set; }
    }
}
