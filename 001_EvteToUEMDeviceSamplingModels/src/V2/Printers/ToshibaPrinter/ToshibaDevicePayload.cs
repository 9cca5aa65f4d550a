namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ToshibaPrinter
{ 
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="ToshibaDevicePayload" />
    /// </summary>
    [DataContract]
    public class ToshibaDevicePayload
    {
        /// <summary>
        /// Gets or sets the HeadCheckPowerOn
        /// </summary>
        [DataMember(Name = "Control.HeadcheckPoweron")]
        public string HeadCheckPowerOn { get; set; }

        /// <summary>
        /// Gets or sets the HeadCheckCoverClose
        /// </summary>
        [DataMember(Name = "Control.HeadcheckCoverClose")]
        public string HeadCheckCoverClose { get; set; }

        /// <summary>
        /// Gets or sets the PrintingBrokenDots
        /// </summary>
        [DataMember(Name = "Control.PrintingBrokenDots")]
        public string PrintingBrokenDots { get; set; }

        /// <summary>
        /// Gets or sets the FeedCoverClose
        /// </summary>
        [DataMember(Name = "Control.FeedCoverClose")]
        public string FeedCoverClose { get; set; }

        /// <summary>
        /// Gets or sets the AutoCalibPowerOn
        /// </summary>
        [DataMember(Name = "Control.AutoCalibPoweron")]
        public string AutoCalibPowerOn { get; set; }

        /// <summary>
        /// Gets or sets the AutoCalibCoverClose
        /// </summary>
        [DataMember(Name = "Control.AutoCalibCoverClose")]
        public string AutoCalibCoverClose { get; set; }

        /// <summary>
        /// Gets or sets the SensorTypeAutoCalib
        /// </summary>
        [DataMember(Name = "Control.SensorTypeAutoCalib")]
        public string SensorTypeAutoCalib { get; set; }

        /// <summary>
        /// Gets or sets the AutoCalibFeedLength
        /// </summary>
        [DataMember(Name = "Control.AutoCalibFeedLength")]
        public string AutoCalibFeedLength { get; set; }

        /// <summary>
        /// Gets or sets the HeadOutputDivision
        /// </summary>
        [DataMember(Name = "Control.HeadOutputDivision")]
        public string HeadOutputDivision { get; set; }

        /// <summary>
        /// Gets or sets the IssueMode
        /// </summary>
        [DataMember(Name = "Control.IssueMode")]
        public string IssueMode { get; set; }

        /// <summary>
        /// Gets or sets the FeedStopPositionAfterPrinting
        /// </summary>
        [DataMember(Name = "Control.FeedStopPositionAfterPrinting")]
        public string FeedStopPositionAfterPrinting { get; set; }

        /// <summary>
        /// Gets or sets the BackfeedRestriction
        /// </summary>
        [DataMember(Name = "Control.BackfeedRestriction")]
        public string BackfeedRestriction { get; set; }

        /// <summary>
        /// Gets or sets the BackfeedAfterPeeloff
        /// </summary>
        [DataMember(Name = "Control.BackfeedAfterPeeloff")]
        public string BackfeedAfterPeeloff { get; set; }
    }
}
