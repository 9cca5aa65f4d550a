/*
 * A data contract for the printer's system settings under 'sys.SystemSettings.*' keys, covering
 * emulation modes, fault handling, power timers, menu behavior and startup scripts. Every member
 * is a string whose DataMember Name must match the incoming key exactly. Property names mostly
 * repeat the key's last segment, with any underscores in the key removed.
 */
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    [DataContract]
    public class DataMaxSystemSettingsPayload
    {
        /// <summary>
        /// The escape sequence setting is kept as text and nothing decodes it here.
        /// </summary>
        [DataMember(Name = "sys.SystemSettings.EscSequences")]
        public string EscSequences { get; set; }

        [DataMember(Name = "sys.SystemSettings.SingleByteSymbols")]
        public string SingleByteSymbols { get; set; }

        [DataMember(Name = "sys.SystemSettings.DoubleByteSymbols")]
        public string DoubleByteSymbols { get; set; }

        [DataMember(Name = "sys.SystemSettings.FormatAttributes")]
        public string FormatAttributes { get; set; }

        [DataMember(Name = "sys.SystemSettings.SopEmulation")]
        public string SopEmulation { get; set; }

        [DataMember(Name = "sys.SystemSettings.DefaultModule")]
        public string DefaultModule { get; set; }

        [DataMember(Name = "sys.SystemSettings.ImagingMode")]
        public string ImagingMode { get; set; }

        /// <summary>
        /// The emulation settings (Dpi, Column, Row, Font) sit in separate keys and are not checked
        /// against each other here.
        /// </summary>
        [DataMember(Name = "sys.SystemSettings.DpiEmulation")]
        public string DpiEmulation { get; set; }

        [DataMember(Name = "sys.SystemSettings.HostTimeout")]
        public string HostTimeout { get; set; }

        [DataMember(Name = "sys.SystemSettings.MenuLanguage")]
        public string MenuLanguage { get; set; }

        [DataMember(Name = "sys.SystemSettings.ScaleableFontCache")]
        public string ScaleableFontCache { get; set; }

        /// <summary>
        /// The four FaultHandling keys together describe fault handling, but each binds on its own,
        /// so any of them may be absent and stay null.
        /// </summary>
        [DataMember(Name = "sys.SystemSettings.FaultHandlingLevel")]
        public string FaultHandlingLevel { get; set; }

        /// <summary>
        /// The retry count is held as a string and has to be parsed before any numeric comparison.
        /// </summary>
        [DataMember(Name = "sys.SystemSettings.FaultHandlingRetryCount")]
        public string FaultHandlingRetryCount { get; set; }

        [DataMember(Name = "sys.SystemSettings.FaultHandlingVoidDistance")]
        public string FaultHandlingVoidDistance { get; set; }

        [DataMember(Name = "sys.SystemSettings.FaultHandlingRetract")]
        public string FaultHandlingRetract { get; set; }

        [DataMember(Name = "sys.SystemSettings.ColumnEmulation")]
        public string ColumnEmulation { get; set; }

        [DataMember(Name = "sys.SystemSettings.RowEmulation")]
        public string RowEmulation { get; set; }

        [DataMember(Name = "sys.SystemSettings.SymbolSetCommand")]
        public string SymbolSetCommand { get; set; }

        [DataMember(Name = "sys.SystemSettings.FontEmulation")]
        public string FontEmulation { get; set; }

        [DataMember(Name = "sys.SystemSettings.InputMode")]
        public string InputMode { get; set; }

        [DataMember(Name = "sys.SystemSettings.RetractDelay")]
        public string RetractDelay { get; set; }

        [DataMember(Name = "sys.SystemSettings.LabelRotation")]
        public string LabelRotation { get; set; }

        [DataMember(Name = "sys.SystemSettings.LabelStore")]
        public string LabelStore { get; set; }

        [DataMember(Name = "sys.SystemSettings.Buzzer")]
        public string Buzzer { get; set; }

        [DataMember(Name = "sys.SystemSettings.MenuMode")]
        public string MenuMode { get; set; }

        /// <summary>
        /// SYS_SleepTime and SYS_PowerDownTime drop their underscores in the property names, while
        /// the keys keep them.
        /// </summary>
        [DataMember(Name = "sys.SystemSettings.SYS_SleepTime")]
        public string SYSSleepTime { get; set; }

        [DataMember(Name = "sys.SystemSettings.SYS_PowerDownTime")]
        public string SYSPowerDownTime { get; set; }

        /// <summary>
        /// RF_PowerDownTime follows the same rule, with the underscore in the key only.
        /// </summary>
        [DataMember(Name = "sys.SystemSettings.RF_PowerDownTime")]
        public string RFPowerDownTime { get; set; }

        [DataMember(Name = "sys.SystemSettings.BacklightMode")]
        public string BacklightMode { get; set; }

        /// <summary>
        /// The property name keeps the key's shortened form, BackltAutoOnTimer, unchanged.
        /// </summary>
        [DataMember(Name = "sys.SystemSettings.BackltAutoOnTimer")]
        public string BackltAutoOnTimer { get; set; }

        [DataMember(Name = "sys.SystemSettings.UserLabelMode")]
        public string UserLabelMode { get; set; }

        /// <summary>
        /// StartupScript, RunOnceScript and StartupConfig hold whatever text is received, and
        /// nothing in this class runs or interprets them.
        /// </summary>
        [DataMember(Name = "sys.SystemSettings.StartupScript")]
        public string StartupScript { get; set; }

        [DataMember(Name = "sys.SystemSettings.RunOnceScript")]
        public string RunOnceScript { get; set; }

        [DataMember(Name = "sys.SystemSettings.StartupConfig")]
        public string StartupConfig { get; set; }

        /// <summary>
        /// TopLevelMenu is the last key in this contract; adding a setting means adding a new
        /// property with its own DataMember Name.
        /// </summary>
        [DataMember(Name = "sys.SystemSettings.TopLevelMenu")]
        public string TopLevelMenu { get; set; }
    }
}
