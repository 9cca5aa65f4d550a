/*
 * Carries one health attestation report for a device as a flat set of optional values shared by
 * JSON and protobuf serialization. Each flag is a bool?, so a value the report left out stays null
 * and is kept apart from false. Counters, versions and policy values are long?, while hashes and
 * revision-list details travel as opaque strings. The only converted member is the issue time:
 * callers read and write Issued as a DateTimeOffset?, while the string SerializedIssued is what
 * both serializers actually store.
 */
namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    /// <summary>
    /// The Alias name, SchemaUri and protobuf contract name are fixed strings, so renaming or
    /// moving the class changes none of them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [Alias(@"device.health_attestation", SchemaUri = @"avro://device/health_attestation")]
    [global::ProtoBuf.ProtoContractAttribute(Name = @"V1_Device_HealthAttestation")]
    public sealed class HealthAttestation
    {
        /// <summary>
        /// Protobuf field numbers run from 1 to 24 in declaration order with no gaps, so a new
        /// member needs a number above 24. Changing any existing number breaks previously encoded
        /// data.
        /// </summary>
        [Alias(@"is_aik_present")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_aik_present")]
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = @"is_aik_present")]
        public bool? IsAikPresent
        {
            get;
            set;
        }

        /// <summary>
        /// BitlockerStatus is a number, not a flag; it is stored as received and this class gives
        /// no meaning to its values.
        /// </summary>
        [Alias(@"bitlocker_status")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("bitlocker_status")]
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name = @"bitlocker_status")]
        public long? BitlockerStatus
        {
            get;
            set;
        }

        [Alias(@"boot_app_svn")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("boot_app_svn")]
        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = @"boot_app_svn")]
        public long? BootAppSvn
        {
            get;
            set;
        }

        [Alias(@"is_boot_debugging_enabled")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_boot_debugging_enabled")]
        [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name = @"is_boot_debugging_enabled")]
        public bool? IsBootDebuggingEnabled
        {
            get;
            set;
        }

        [Alias(@"boot_manager_rev_list_version")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("boot_manager_rev_list_version")]
        [global::ProtoBuf.ProtoMemberAttribute(5, IsRequired = false, Name = @"boot_manager_rev_list_version")]
        public long? BootManagerRevListVersion
        {
            get;
            set;
        }

        [Alias(@"boot_manager_svn")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("boot_manager_svn")]
        [global::ProtoBuf.ProtoMemberAttribute(6, IsRequired = false, Name = @"boot_manager_svn")]
        public long? BootManagerSvn
        {
            get;
            set;
        }

        /// <summary>
        /// The revision-list info and both policy hashes are plain strings with no parsing or
        /// format check, so any text is accepted and round-trips unchanged.
        /// </summary>
        [Alias(@"boot_rev_list_info")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("boot_rev_list_info")]
        [global::ProtoBuf.ProtoMemberAttribute(7, IsRequired = false, Name = @"boot_rev_list_info")]
        public string BootRevListInfo
        {
            get;
            set;
        }

        [Alias(@"ci_policy_hash")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("ci_policy_hash")]
        [global::ProtoBuf.ProtoMemberAttribute(8, IsRequired = false, Name = @"ci_policy_hash")]
        public string CiPolicyHash
        {
            get;
            set;
        }

        /// <summary>
        /// IsCodeIntegrityEnabled (field 9) and CodeIntegrityRevListVersion (field 10) are
        /// independent, so either one can be set while the other stays null.
        /// </summary>
        [Alias(@"is_code_integrity_enabled")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_code_integrity_enabled")]
        [global::ProtoBuf.ProtoMemberAttribute(9, IsRequired = false, Name = @"is_code_integrity_enabled")]
        public bool? IsCodeIntegrityEnabled
        {
            get;
            set;
        }

        [Alias(@"code_integrity_rev_list_version")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("code_integrity_rev_list_version")]
        [global::ProtoBuf.ProtoMemberAttribute(10, IsRequired = false, Name = @"code_integrity_rev_list_version")]
        public long? CodeIntegrityRevListVersion
        {
            get;
            set;
        }

        [Alias(@"dep_policy")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("dep_policy")]
        [global::ProtoBuf.ProtoMemberAttribute(11, IsRequired = false, Name = @"dep_policy")]
        public long? DepPolicy
        {
            get;
            set;
        }

        [Alias(@"is_elam_driver_loaded")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_elam_driver_loaded")]
        [global::ProtoBuf.ProtoMemberAttribute(12, IsRequired = false, Name = @"is_elam_driver_loaded")]
        public bool? IsElamDriverLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// Issued has JsonIgnore and no ProtoMember, so neither serializer sees it. It is a typed
        /// view that converts SerializedIssued through ConvertUemLogicalType on every get and set,
        /// with nothing cached.
        /// </summary>
        [global::Newtonsoft.Json.JsonIgnore]
        public global::System.DateTimeOffset? Issued
        {
            // Each read parses the stored string again, so a direct change to SerializedIssued
            // shows up in Issued on the next read.
            get => ConvertUemLogicalType.FromSerializedIso8601(this.SerializedIssued);
            // Assigning Issued replaces SerializedIssued with the converter's output; that one
            // string is the only state the two properties share.
            set => this.SerializedIssued = ConvertUemLogicalType.ToSerializedIso8601(value);
        }
        /// <summary>
        /// SerializedIssued is the wire form of the issue time under field 13. Setting it directly
        /// skips the conversion, so the string must be in a form the converter can read back
        /// through Issued.
        /// </summary>
        [Alias(@"issued")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("issued")]
        [global::ProtoBuf.ProtoMemberAttribute(13, IsRequired = false, Name = @"issued")]
        public string SerializedIssued
        {
            get;
            set;
        }

        [Alias(@"is_os_kernel_debugging_enabled")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_os_kernel_debugging_enabled")]
        [global::ProtoBuf.ProtoMemberAttribute(14, IsRequired = false, Name = @"is_os_kernel_debugging_enabled")]
        public bool? IsOsKernelDebuggingEnabled
        {
            get;
            set;
        }

        [Alias(@"os_rev_list_info")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("os_rev_list_info")]
        [global::ProtoBuf.ProtoMemberAttribute(15, IsRequired = false, Name = @"os_rev_list_info")]
        public string OsRevListInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Pcr0 is kept as a string in whatever encoding the sender used; nothing here decodes it.
        /// </summary>
        [Alias(@"pcr0")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("pcr0")]
        [global::ProtoBuf.ProtoMemberAttribute(16, IsRequired = false, Name = @"pcr0")]
        public string Pcr0
        {
            get;
            set;
        }

        /// <summary>
        /// ResetCount and RestartCount are separate fields, 17 and 18, and neither is derived from
        /// the other.
        /// </summary>
        [Alias(@"reset_count")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("reset_count")]
        [global::ProtoBuf.ProtoMemberAttribute(17, IsRequired = false, Name = @"reset_count")]
        public long? ResetCount
        {
            get;
            set;
        }

        [Alias(@"restart_count")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("restart_count")]
        [global::ProtoBuf.ProtoMemberAttribute(18, IsRequired = false, Name = @"restart_count")]
        public long? RestartCount
        {
            get;
            set;
        }

        [Alias(@"is_safe_mode_enabled")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_safe_mode_enabled")]
        [global::ProtoBuf.ProtoMemberAttribute(19, IsRequired = false, Name = @"is_safe_mode_enabled")]
        public bool? IsSafeModeEnabled
        {
            get;
            set;
        }

        [Alias(@"sbc_policy_hash")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("sbc_policy_hash")]
        [global::ProtoBuf.ProtoMemberAttribute(20, IsRequired = false, Name = @"sbc_policy_hash")]
        public string SbcPolicyHash
        {
            get;
            set;
        }

        [Alias(@"is_secure_boot_enabled")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_secure_boot_enabled")]
        [global::ProtoBuf.ProtoMemberAttribute(21, IsRequired = false, Name = @"is_secure_boot_enabled")]
        public bool? IsSecureBootEnabled
        {
            get;
            set;
        }

        [Alias(@"is_test_signing_enabled")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_test_signing_enabled")]
        [global::ProtoBuf.ProtoMemberAttribute(22, IsRequired = false, Name = @"is_test_signing_enabled")]
        public bool? IsTestSigningEnabled
        {
            get;
            set;
        }

        [Alias(@"is_vsm_enabled")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_vsm_enabled")]
        [global::ProtoBuf.ProtoMemberAttribute(23, IsRequired = false, Name = @"is_vsm_enabled")]
        public bool? IsVsmEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// IsWinPe takes field 24, the highest number in use in this class.
        /// </summary>
        [Alias(@"is_win_pe")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("is_win_pe")]
        [global::ProtoBuf.ProtoMemberAttribute(24, IsRequired = false, Name = @"is_win_pe")]
        public bool? IsWinPe
        {
            get;
            set;
        }
    }
}
