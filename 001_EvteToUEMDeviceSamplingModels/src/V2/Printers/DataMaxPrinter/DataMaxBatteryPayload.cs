namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="DataMaxBatteryPayload" />
    /// </summary>
    [DataContract]
    public class DataMaxBatteryPayload
    {
        /// <summary>
        /// Gets or sets the StateOfCharge
        /// </summary>
        [DataMember(Name = "sys.SmartBattery.StateOfCharge")]
        public string StateOfCharge { get; set; }

        /// <summary>
        /// Gets or sets the AverageCurrent
        /// </summary>
        [DataMember(Name = "sys.SmartBattery.AverageCurrent")]
        public string AverageCurrent { get; set; }

        /// <summary>
        /// Gets or sets the Current
        /// </summary>
        [DataMember(Name = "sys.SmartBattery.Current")]
        public string Current { get; set; }

        /// <summary>
        /// Gets or sets the CycleCount
        /// </summary>
        [DataMember(Name = "sys.SmartBattery.CycleCount")]
        public string CycleCount { get; set; }

        /// <summary>
        /// Gets or sets the ManufactureDate
        /// </summary>
        [DataMember(Name = "sys.SmartBattery.ManufactureDate")]
        public string ManufactureDate { get; set; }

        /// <summary>
        /// Gets or sets the SerialNumber
        /// </summary>
        [DataMember(Name = "sys.SmartBattery.SerialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the Status
        /// </summary>
        [DataMember(Name = "sys.SmartBattery.Status")]
        public string Status { get; set; }

        /// <summary>
        /// Gets or sets the Temperature
        /// </summary>
        [DataMember(Name = "sys.SmartBattery.Temperature")]
        public string Temperature { get; set; }

        /// <summary>
        /// Gets or sets the Voltage
        /// </summary>
        [DataMember(Name = "sys.SmartBattery.Voltage")]
        public string Voltage { get; set; }
    }
}
