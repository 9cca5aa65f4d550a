/*
 * Data contract of twenty device, media and print settings. Each is a string bound to a dotted
 * key, such as device.location, through its DataMember name. Members with EmitDefaultValue set to
 * false are left out of the serialized form while null, and the rest are written even when null.
 * ZebraPrinterSample appends all twenty, in declaration order, to its returned string. Adding a
 * member here leaves that string unchanged unless that method is updated too.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter
{
    /// <summary>
    /// Device payloads.
    /// </summary>
    [DataContract]
    public class DevicePayload
    {
        #region Properties
        [DataMember(Name = "device.location")]
        public string DeviceLocation { get; set; }
        /// <summary>
        /// Idle display format and value are the only members in this first block that are dropped
        /// from output when null.
        /// </summary>
        [DataMember(Name = "device.idle_display_format", EmitDefaultValue = false)]
        public string DeviceIdleDisplayFormat { get; set; }
        [DataMember(Name = "device.idle_display_value", EmitDefaultValue = false)]
        public string DeviceIdleDisplayValue { get; set; }
        [DataMember(Name = "device.cph_enable")]
        public string DeviceCphEnable { get; set; }
        [DataMember(Name = "device.cph_interval")]
        public string DeviceCphInterval { get; set; }
        [DataMember(Name = "device.user_p1")]
        public string DeviceUserP1 { get; set; }
        [DataMember(Name = "device.user_p2")]
        public string DeviceUserP2 { get; set; }
        [DataMember(Name = "device.download_connection_timeout")]
        public string DeviceDownloadConnectionTimeout { get; set; }
        /// <summary>
        /// Media speed and print tone use keys outside the device. prefix, although they sit in
        /// this payload.
        /// </summary>
        [DataMember(Name = "media.speed")]
        public string MediaSpeed { get; set; }
        [DataMember(Name = "print.tone")]
        public string PrintTone { get; set; }
        /// <summary>
        /// From here on, every member is omitted from serialized output while null.
        /// </summary>
        [DataMember(Name = "appl.name", EmitDefaultValue = false)]
        public string ApplName { get; set; }
        [DataMember(Name = "device.product_name", EmitDefaultValue = false)]
        public string ProductName { get; set; }
        [DataMember(Name = "device.unique_id", EmitDefaultValue = false)]
        public string UniqueId { get; set; }
        [DataMember(Name = "device.pnp_string", EmitDefaultValue = false)]
        public string PnpString { get; set; }
        [DataMember(Name = "device.host_identification", EmitDefaultValue = false)]
        public string HostIdentification { get; set; }
        [DataMember(Name = "device.host_status", EmitDefaultValue = false)]
        public string HostStatus { get; set; }
        [DataMember(Name = "input.capture", EmitDefaultValue = false)]
        public string InputCapture { get; set; }
        [DataMember(Name = "usb.connected", EmitDefaultValue = false)]
        public string UsbConnected { get; set; }
        [DataMember(Name = "media.status", EmitDefaultValue = false)]
        public string MediaStatus { get; set; }
        [DataMember(Name = "device.friendly_name", EmitDefaultValue = false)]
        public string FriendlyName { get; set; }

        #endregion
    }
}
