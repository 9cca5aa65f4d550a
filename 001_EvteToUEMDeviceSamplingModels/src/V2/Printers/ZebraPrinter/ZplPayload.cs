namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.ZebraPrinter
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="ZplPayload" />
    /// </summary>
    [DataContract]
    public class ZplPayload
    {
        /// <summary>
        /// Gets or sets the ZplLabelLength
        /// </summary>
        [DataMember(Name = "zpl.label_length")]
        public string ZplLabelLength { get; set; }

        /// <summary>
        /// Gets or sets the ZplLeftPosition
        /// </summary>
        [DataMember(Name = "zpl.left_position")]
        public string ZplLeftPosition { get; set; }

        /// <summary>
        /// Gets or sets the AplEnable
        /// </summary>
        [DataMember(Name = "apl.enable")]
        public string AplEnable { get; set; }

        /// <summary>
        /// Gets or sets the EzplPrintWidth
        /// </summary>
        [DataMember(Name = "ezpl.print_width")]
        public string EzplPrintWidth { get; set; }

        /// <summary>
        /// Gets or sets the EzplMediaType
        /// </summary>
        [DataMember(Name = "ezpl.media_type")]
        public string EzplMediaType { get; set; }

        /// <summary>
        /// Gets or sets the EzplPrintMethod
        /// </summary>
        [DataMember(Name = "ezpl.print_method")]
        public string EzplPrintMethod { get; set; }

        /// <summary>
        /// Gets or sets the EzplTearOff
        /// </summary>
        [DataMember(Name = "ezpl.tear_off")]
        public string EzplTearOff { get; set; }

        /// <summary>
        /// Gets or sets the EzplPrintMode
        /// </summary>
        [DataMember(Name = "ezpl.print_mode")]
        public string EzplPrintMode { get; set; }

        /// <summary>
        /// Gets or sets the EzplHeadCloseAction
        /// </summary>
        [DataMember(Name = "ezpl.head_close_action")]
        public string EzplHeadCloseAction { get; set; }

        /// <summary>
        /// Gets or sets the EzplPowerUpAction
        /// </summary>
        [DataMember(Name = "ezpl.power_up_action")]
        public string EzplPowerUpAction { get; set; }

        /// <summary>
        /// Gets or sets the ZbiState
        /// </summary>
        [DataMember(Name = "zbi.state", EmitDefaultValue = false)]
        public string ZbiState { get; set; }

        /// <summary>
        /// Gets or sets the ZbirunningProgramName
        /// </summary>
        [DataMember(Name = "zbi.running_program_name", EmitDefaultValue = false)]
        public string ZbirunningProgramName { get; set; }

        /// <summary>
        /// Gets or sets the ZplSystemStatus
        /// </summary>
        [DataMember(Name = "zpl.system_status", EmitDefaultValue = false)]
        public string ZplSystemStatus { get; set; }

        /// <summary>
        /// Gets or sets the ZplSystemError
        /// </summary>
        [DataMember(Name = "zpl.system_error", EmitDefaultValue = false)]
        public string ZplSystemError { get; set; }
    }
}
