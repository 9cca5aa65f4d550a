namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ToshibaPrinter
{ 
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="ToshibaAdjustmentPayload" />
    /// </summary>
    [DataContract]
    public class ToshibaAdjustmentPayload
    {
        /// <summary>
        /// Gets or sets the Feed
        /// </summary>
        [DataMember(Name = "Adjustment.Feed")]
        public string AdjustmentFeed { get; set; }

        /// <summary>
        /// Gets or sets the Peeloff
        /// </summary>
        [DataMember(Name = "Adjustment.Peeloff")]
        public string AdjustmentPeeloff { get; set; }

        /// <summary>
        /// Gets or sets the XCoordinate
        /// </summary>
        [DataMember(Name = "Adjustment.Xcoordinate")]
        public string XCoordinate { get; set; }

        /// <summary>
        /// Gets or sets the DirectThermal
        /// </summary>
        [DataMember(Name = "Adjustment.DirectThemal")]
        public string DirectThermal { get; set; }
    }
}
