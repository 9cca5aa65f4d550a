namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.EpsonPrinter
{ 
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="EpsonPrintSettingsDetails" />
    /// </summary>
    [DataContract]
    public class EpsonPrintSettingsDetails
    {
        /// <summary>
        /// Gets or sets the AccumulativeLineFeed
        /// </summary>
        [DataMember(Name = "PrinterInfo.AccumulativeLineFeed")]
        public string AccumulativeLineFeed { get; set; }

        /// <summary>
        /// Gets or sets the AccumulativeHeadEnergizations
        /// </summary>
        [DataMember(Name = "PrinterInfo.AccumulativeHeadEnergizations")]
        public string AccumulativeHeadEnergizations { get; set; }

        /// <summary>
        /// Gets or sets the AccumulativeLineFeedHeadReplaced
        /// </summary>
        [DataMember(Name = "PrinterInfo.AccumulativeLineFeedHeadReplaced")]
        public string AccumulativeLineFeedHeadReplaced { get; set; }

        /// <summary>
        /// Gets or sets the AccumulativeAutoCutterOperations
        /// </summary>
        [DataMember(Name = "PrinterInfo.AccumulativeAutoCutter")]
        public string AccumulativeAutoCutterOperations { get; set; }

        /// <summary>
        /// Gets or sets the AccumulativePrinterOperations
        /// </summary>
        [DataMember(Name = "PrinterInfo.AccumulativePrinterOperations")]
        public string AccumulativePrinterOperations { get; set; }

        /// <summary>
        /// Gets or sets the ResetableLineFeed
        /// </summary>
        [DataMember(Name = "PrinterInfo.ResetableLineFeed")]
        public string ResetableLineFeed { get; set; }

        /// <summary>
        /// Gets or sets the ResetableHeadEnergizations
        /// </summary>
        [DataMember(Name = "PrinterInfo.ResetableHeadEnergizations")]
        public string ResetableHeadEnergizations { get; set; }

        /// <summary>
        /// Gets or sets the ResetableLineFeedHeadReplaced
        /// </summary>
        [DataMember(Name = "PrinterInfo.ResetableLineFeedHeadReplaced")]
        public string ResetableLineFeedHeadReplaced { get; set; }

        /// <summary>
        /// Gets or sets the ResetableAutoCutterOperations
        /// </summary>
        [DataMember(Name = "PrinterInfo.ResetableAutoCutterOperations")]
        public string ResetableAutoCutterOperations { get; set; }

        /// <summary>
        /// Gets or sets the ResetablePrinterOperations
        /// </summary>
        [DataMember(Name = "PrinterInfo.ResetablePrinterOperations")]
        public string ResetablePrinterOperations { get; set; }

        /// <summary>
        /// Gets or sets the AutomaticPaperCut
        /// </summary>
        [DataMember(Name = "PrinterInfo.AutomaticPaperCut")]
        public string AutomaticPaperCut { get; set; }

        /// <summary>
        /// Gets or sets the AutomaticLineFeed
        /// </summary>
        [DataMember(Name = "PrinterInfo.AutomaticLineFeed")]
        public string AutomaticLineFeed { get; set; }

        /// <summary>
        /// Gets or sets the PrintDensity
        /// </summary>
        [DataMember(Name = "PrinterInfo.PrintDensity")]
        public string PrintDensity { get; set; }

        /// <summary>
        /// Gets or sets the PaperSaving
        /// </summary>
        [DataMember(Name = "PrinterInfo.PaperSaving")]
        public string PaperSaving { get; set; }

    }
}
