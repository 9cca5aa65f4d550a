/*
 * A data contract for media and label settings under 'sys.MediaLabel.*' keys. Each value is stored
 * as an unparsed string, so lengths, distances and counters keep whatever units and format the
 * source uses.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    [DataContract]
    public class DataMaxMediaLabelPayload
    {
        /// <summary>
        /// The property name is singular while the key is UnitsOfMeasure; binding follows the Name
        /// string, not the property name.
        /// </summary>
        [DataMember(Name = "sys.MediaLabel.UnitsOfMeasure")]
        public string UnitOfMeasure { get; set; }

        [DataMember(Name = "sys.MediaLabel.PresentDistance")]
        public string PresentDistance { get; set; }

        [DataMember(Name = "sys.MediaLabel.AllowPrsentBackup")]
        public string AllowPrsentBackup { get; set; }

        [DataMember(Name = "sys.MediaLabel.LabelLength")]
        public string LabelLength { get; set; }

        [DataMember(Name = "sys.MediaLabel.MaximumLabelLength")]
        public string MaximumLabelLength { get; set; }

        [DataMember(Name = "sys.MediaLabel.SensorType")]
        public string SensorType { get; set; }

        [DataMember(Name = "sys.MediaLabel.GapAlternateMode")]
        public string GapAlternateMode { get; set; }

        [DataMember(Name = "sys.MediaLabel.BackAfterPrint")]
        public string BackAfterPrint { get; set; }

        [DataMember(Name = "sys.MediaLabel.LabelWidth")]
        public string LabelWidth { get; set; }

        [DataMember(Name = "sys.MediaLabel.PaperOutDistance")]
        public string PaperOutDistance { get; set; }

        /// <summary>
        /// TOF_Precedence maps to TOFPrecedence, and as elsewhere the underscore appears only in
        /// the key.
        /// </summary>
        [DataMember(Name = "sys.MediaLabel.TOF_Precedence")]
        public string TOFPrecedence { get; set; }

        /// <summary>
        /// The counter stays text and has to be parsed before any numeric comparison.
        /// </summary>
        [DataMember(Name = "sys.MediaLabel.CleanHeadCounter")]
        public string CleanHeadCounter { get; set; }

        [DataMember(Name = "sys.MediaLabel.StopLocation")]
        public string StopLocation { get; set; }
    }
}
