/*
 * Data contract of nine power values, each a string bound to a power. dotted key through its
 * DataMember name. The first five are always written, even when null, while the last four are
 * omitted while null. ZebraPrinterSample appends all nine, in this order, to its returned string.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter
{
    /// <summary>
    /// Power Payload.
    /// </summary>
    [DataContract]
    public class PowerPayload
    {
        #region Properties

        [DataMember(Name = "power.low_battery_timeout")]
        public string PowerLowBatteryTimeout { get; set; }
        [DataMember(Name = "power.inactivity_timeout")]
        public string PowerInactivityTimeout { get; set; }
        [DataMember(Name = "power.low_battery_audio_alert")]
        public string PowerLowBatteryAudioAlert { get; set; }
        [DataMember(Name = "power.cradle_shutdown_timeout")]
        public string PowerCradleShutdownTimeout { get; set; }
        [DataMember(Name = "power.label_queue.shutdown")]
        public string PowerLabelQueueShutdown { get; set; }
        /// <summary>
        /// Property names from here drop the Power prefix, yet their keys keep it, so Status maps
        /// to power.status.
        /// </summary>
        [DataMember(Name = "power.percent_full", EmitDefaultValue = false)]
        public string PercentFull { get; set; }
        [DataMember(Name = "power.status", EmitDefaultValue = false)]
        public string Status { get; set; }
        [DataMember(Name = "power.power_on_cycles", EmitDefaultValue = false)]
        public string PowerOnCycles { get; set; }
        [DataMember(Name = "power.health", EmitDefaultValue = false)]
        public string Health { get; set; }
        #endregion
    }
}
