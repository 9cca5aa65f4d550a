namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;

    /// <summary>
    /// One interval of mobile data use on a carrier.
    /// </summary>
    [Serializable]
    public class MobileDataUsageEntry
    {
        /// <summary>
        /// MobileDataUsageID
        /// </summary>
        public int MobileDataUsageID { get; set; }

        /// <summary>
        /// SampleDate
        /// </summary>
        public DateTime SampleDate { get; set; }

        /// <summary>
        /// BytesReceived
        /// </summary>
        public long BytesReceived { get; set; }

        /// <summary>
        /// BytesTransmitted
        /// </summary>
        public long BytesTransmitted { get; set; }

        /// <summary>
        /// PacketsReceived
        /// </summary>
        public long PacketsReceived { get; set; }

        /// <summary>
        /// PacketsTransmitted
        /// </summary>
        public long PacketsTransmitted { get; set; }

        /// <summary>
        /// IsRoaming
        /// </summary>
        public bool? IsRoaming { get; set; }

        /// <summary>
        /// MCC
        /// </summary>
        public int MCC { get; set; }

        /// <summary>
        /// MNC
        /// </summary>
        public int MNC { get; set; }

        /// <summary>
        /// CarrierName
        /// </summary>
        public string CarrierName { get; set; }
    }
}
