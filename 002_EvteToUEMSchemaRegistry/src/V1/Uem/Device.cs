namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
    using Avro;
    using Avro.Specific;
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using Newtonsoft.Json;
    using ProtoBuf;
    
    /// <summary>
    /// Top-level device message. Every ProtoMember number from 1 to 68 is used once in this class,
    /// so a new field needs an unused number such as 69. Reusing or renumbering an existing field
    /// changes how already-encoded protobuf payloads decode. The protobuf message name
    /// V1_Uem_Device differs from the JSON field names and from the Alias name uem.device, so each
    /// must be kept in step with its own consumers.
    /// </summary>
    [ProtoContract(Name=@"V1_Uem_Device")]
    [Alias(@"uem.device", SchemaUri=@"avro://uem/device")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    public sealed class Device
    {
        /// <summary>
        /// Enrollment sub-message, reached through Device.EnrollmentDetails at field 28. Its
        /// ProtoMember numbers, 1 to 17, form a separate numbering space from the outer Device, so
        /// the overlap with Device's numbers is expected. The two dates follow the same
        /// string-plus-typed-property pattern as Device, but their typed properties are nullable.
        /// </summary>
        [ProtoContract(Name=@"V1_Uem_Device_EnrollmentData")]
        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        public sealed class EnrollmentData
        {
            /// <summary>
            /// Because of StringEnumConverter, JSON carries the member name while protobuf carries
            /// the number. For example, ENROLLED is written as "ENROLLED" in JSON and as 4 in
            /// protobuf. Renaming a member therefore breaks JSON readers, and renumbering one
            /// breaks protobuf readers, so both the names and the values below have to stay fixed.
            /// </summary>
            [ProtoContract(Name=@"V1_Uem_Device_EnrollmentData_EnrollmentStatusOptions")]
            [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
            [JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
            public enum EnrollmentStatusOptions
            {
                /// <summary>
                /// The value 0 is what a C# field of this enum holds before anything assigns it.
                /// The property initializer on EnrollmentStatus replaces it with whatever
                /// DefaultValue.For returns.
                /// </summary>
                UNKNOWN = 0,
                DISCOVERED = 1,
                REGISTERED = 2,
                ENROLLMENT_IN_PROGRESS = 3,
                ENROLLED = 4,
                ENTERPRISE_WIPE_PENDING = 5,
                DEVICE_WIPE_PENDING = 6,
                RETIRED = 7,
                UNENROLLED = 8,
                STANDALONE_CATALOG = 9,
                BLACKLISTED = 10,
                PENDING_AGENT = 11,
                PENDING_ENROLLMENT = 12,
                UNENROLLED_BY_FEEDBACK_SERVICE = 13,
                DEVICE_NOT_FOUND = 14,
                WIPE_INITIATED = 15,
                USER_ENROLLED = 16,
            }
            
            /// <summary>
            /// Same name-versus-number rule as EnrollmentStatusOptions: JSON writes the member
            /// name, and protobuf writes the number, for example 1 for MDM.
            /// </summary>
            [ProtoContract(Name=@"V1_Uem_Device_EnrollmentData_ManagedByOptions")]
            [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
            [JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
            public enum ManagedByOptions
            {
                UNKNOWN = 0,
                MDM = 1,
                WORKSPACE = 2,
                APP_CATALOG = 3,
                APP_LEVEL = 4,
                VM_WORKSPACE = 5,
                OFFLINE = 6,
            }
            
            /// <summary>
            /// Both this enum and EnrollmentTargetOptions use NONE, not UNKNOWN, for 0. Code that
            /// treats 0 as "unset" across all these enums has to account for the different name.
            /// </summary>
            [ProtoContract(Name=@"V1_Uem_Device_EnrollmentData_EnrollmentModeOptions")]
            [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
            [JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
            public enum EnrollmentModeOptions
            {
                NONE = 0,
                DEFAULT = 1,
                KNOX_PLAY_FOR_WORK = 2,
                PROFILE_OWNER = 3,
                DEVICE_OWNER = 4,
                COPE = 5,
                AOSP = 6,
                ENHANCED_WORK_PROFILE = 7,
            }
            
            /// <summary>
            /// Same name-versus-number rule as the other enums: JSON writes the member name, and
            /// protobuf writes the number, for example 4 for ANDROID_MANAGEMENT_API.
            /// </summary>
            [ProtoContract(Name=@"V1_Uem_Device_EnrollmentData_EnrollmentTargetOptions")]
            [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
            [JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
            public enum EnrollmentTargetOptions
            {
                NONE = 0,
                LEGACY = 1,
                APP_INSTALLED_AFW = 2,
                ANDROID_WORK = 3,
                ANDROID_MANAGEMENT_API = 4,
            }
            
            /// <summary>
            /// The four enum-typed properties in EnrollmentData start from DefaultValue.For of
            /// their enum, rather than the implicit 0, so a fresh instance already holds that
            /// default before any input is read.
            /// </summary>
            [Alias(@"enrollment_status")]
            [ProtoMember(1, Name=@"enrollment_status")]
            [JsonProperty("enrollment_status")]
            public EnrollmentStatusOptions EnrollmentStatus { get; set; } = DefaultValue.For<EnrollmentStatusOptions>();
            
            
            /// <summary>
            /// The wire form of EnrollmentDate. JSON and protobuf both read and write only this
            /// string. The typed EnrollmentDate property further down converts it on every access.
            /// </summary>
            [Alias(@"enrollment_date")]
            [ProtoMember(2, Name=@"enrollment_date")]
            [JsonProperty("enrollment_date")]
            public string SerializedEnrollmentDate { get; set; }
            
            
            [Alias(@"un_enrollment_date")]
            [ProtoMember(3, Name=@"un_enrollment_date")]
            [JsonProperty("un_enrollment_date")]
            public string SerializedUnEnrollmentDate { get; set; }
            
            
            [Alias(@"managed_by")]
            [ProtoMember(4, Name=@"managed_by")]
            [JsonProperty("managed_by")]
            public ManagedByOptions ManagedBy { get; set; } = DefaultValue.For<ManagedByOptions>();
            
            
            /// <summary>
            /// EnrollmentType and EnrollmentCategory are free strings, not enums. Any value is
            /// accepted, and none is checked here.
            /// </summary>
            [Alias(@"enrollment_type")]
            [ProtoMember(5, Name=@"enrollment_type")]
            [JsonProperty("enrollment_type")]
            public string EnrollmentType { get; set; }
            
            
            [Alias(@"enrollment_category")]
            [ProtoMember(6, Name=@"enrollment_category")]
            [JsonProperty("enrollment_category")]
            public string EnrollmentCategory { get; set; }
            
            
            [Alias(@"enrollment_mode")]
            [ProtoMember(7, Name=@"enrollment_mode")]
            [JsonProperty("enrollment_mode")]
            public EnrollmentModeOptions EnrollmentMode { get; set; } = DefaultValue.For<EnrollmentModeOptions>();
            
            
            /// <summary>
            /// The flags in this class are bool?, so three states can be told apart: unset (null),
            /// false and true. Reducing null to false loses that difference.
            /// </summary>
            [Alias(@"is_mdm_managed")]
            [ProtoMember(8, Name=@"is_mdm_managed")]
            [JsonProperty("is_mdm_managed")]
            public bool? IsMdmManaged { get; set; }
            
            
            [Alias(@"is_firmware_password_enabled")]
            [ProtoMember(9, Name=@"is_firmware_password_enabled")]
            [JsonProperty("is_firmware_password_enabled")]
            public bool? IsFirmwarePasswordEnabled { get; set; }
            
            
            [Alias(@"dep_token_source")]
            [ProtoMember(10, Name=@"dep_token_source")]
            [JsonProperty("dep_token_source")]
            public string DepTokenSource { get; set; }
            
            
            /// <summary>
            /// The last of the enum-typed fields that start from DefaultValue.For. Unlike
            /// EnrollmentStatus, which is protobuf field 1, this one is field 11, so the field
            /// order in the contract does not follow the source order of the enums above.
            /// </summary>
            [Alias(@"enrollment_target")]
            [ProtoMember(11, Name=@"enrollment_target")]
            [JsonProperty("enrollment_target")]
            public EnrollmentTargetOptions EnrollmentTarget { get; set; } = DefaultValue.For<EnrollmentTargetOptions>();
            
            
            [Alias(@"is_protection_agent_enrolled")]
            [ProtoMember(12, Name=@"is_protection_agent_enrolled")]
            [JsonProperty("is_protection_agent_enrolled")]
            public bool? IsProtectionAgentEnrolled { get; set; }
            
            
            [Alias(@"require_wns_reconfiguration")]
            [ProtoMember(13, Name=@"require_wns_reconfiguration")]
            [JsonProperty("require_wns_reconfiguration")]
            public bool? RequireWnsReconfiguration { get; set; }
            
            
            [Alias(@"hub_version_code")]
            [ProtoMember(14, Name=@"hub_version_code")]
            [JsonProperty("hub_version_code")]
            public string HubVersionCode { get; set; }
            
            
            [Alias(@"work_profile_status")]
            [ProtoMember(15, Name=@"work_profile_status")]
            [JsonProperty("work_profile_status")]
            public string WorkProfileStatus { get; set; }
            
            
            [Alias(@"bootstrap_domain_join_hint_sent")]
            [ProtoMember(16, Name=@"bootstrap_domain_join_hint_sent")]
            [JsonProperty("bootstrap_domain_join_hint_sent")]
            public bool? BootstrapDomainJoinHintSent { get; set; }
            
            
            [Alias(@"zero_touch_provisioning_identifier")]
            [ProtoMember(17, Name=@"zero_touch_provisioning_identifier")]
            [JsonProperty("zero_touch_provisioning_identifier")]
            public string ZeroTouchProvisioningIdentifier { get; set; }
            
            
            /// <summary>
            /// Parses SerializedEnrollmentDate on every read and reformats it on every write, and
            /// no copy is cached. There is no fallback, so whatever FromSerializedIso8601 returns,
            /// including null, reaches the caller. Setting null stores whatever
            /// ToSerializedIso8601(null) returns. JsonIgnore keeps this typed view out of JSON, so
            /// the date is not written twice.
            /// </summary>
            [JsonIgnore]
            public DateTimeOffset? EnrollmentDate { get{return ConvertUemLogicalType.FromSerializedIso8601(SerializedEnrollmentDate);} set{SerializedEnrollmentDate = ConvertUemLogicalType.ToSerializedIso8601(value);} }
            
            /// <summary>
            /// Same conversion as EnrollmentDate, applied to the un-enrollment date string. It also
            /// has no default fallback, unlike Device.LastSeenAt.
            /// </summary>
            [JsonIgnore]
            public DateTimeOffset? UnEnrollmentDate { get{return ConvertUemLogicalType.FromSerializedIso8601(SerializedUnEnrollmentDate);} set{SerializedUnEnrollmentDate = ConvertUemLogicalType.ToSerializedIso8601(value);} }
        }
        
        
        /// <summary>
        /// Google identity sub-message, reached through Device.GoogleDeviceDetails at field 39. Its
        /// four strings have no initializers and are null until they are set or read. That property
        /// itself has no initializer either, so a new Device has no instance of this class.
        /// </summary>
        [ProtoContract(Name=@"V1_Uem_Device_GoogleDeviceData")]
        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        public sealed class GoogleDeviceData
        {
            [Alias(@"active_google_device_identifier")]
            [ProtoMember(1, Name=@"active_google_device_identifier")]
            [JsonProperty("active_google_device_identifier")]
            public string ActiveGoogleDeviceIdentifier { get; set; }
            
            
            [Alias(@"inactive_google_device_identifier")]
            [ProtoMember(2, Name=@"inactive_google_device_identifier")]
            [JsonProperty("inactive_google_device_identifier")]
            public string InactiveGoogleDeviceIdentifier { get; set; }
            
            
            [Alias(@"active_google_user_identifier")]
            [ProtoMember(3, Name=@"active_google_user_identifier")]
            [JsonProperty("active_google_user_identifier")]
            public string ActiveGoogleUserIdentifier { get; set; }
            
            
            [Alias(@"inactive_google_user_identifier")]
            [ProtoMember(4, Name=@"inactive_google_user_identifier")]
            [JsonProperty("inactive_google_user_identifier")]
            public string InactiveGoogleUserIdentifier { get; set; }
        }
        
        
        /// <summary>
        /// Same name-versus-number rule as the EnrollmentData enums. For example, NON_COMPLIANT is
        /// written as "NON_COMPLIANT" in JSON and as 4 in protobuf.
        /// </summary>
        [ProtoContract(Name=@"V1_Uem_Device_ComplianceStatusOptions")]
        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [JsonConverter(typeof(global::Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum ComplianceStatusOptions
        {
            UNKNOWN = 0,
            ALLOWED = 1,
            BLOCKED = 2,
            COMPLIANT = 3,
            NON_COMPLIANT = 4,
            NOT_AVAILABLE = 5,
            NOT_APPLICABLE = 6,
            PENDING_COMPLIANCE_CHECK = 7,
            PENDING_COMPLIANCE_CHECK_FOR_A_POLICY = 8,
            REGISTRATION_ACTIVE = 9,
            REGISTRATION_EXPIRED = 10,
            QUARANTINED = 11,
        }
        
        /// <summary>
        /// The first ten Device fields, 1 to 10, are initialized from DefaultValue.For, while the
        /// fields after them start as their C# defaults. The four uuid strings in this group back
        /// the Guid properties at the end of the class.
        /// </summary>
        [Alias(@"uuid")]
        [ProtoMember(1, Name=@"uuid")]
        [JsonProperty("uuid")]
        public string SerializedUuid { get; set; } = DefaultValue.For<string>();
        
        
        [Alias(@"tenant_uuid")]
        [ProtoMember(2, Name=@"tenant_uuid")]
        [JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();
        
        
        [Alias(@"channel_uuid")]
        [ProtoMember(3, Name=@"channel_uuid")]
        [JsonProperty("channel_uuid")]
        public string SerializedChannelUuid { get; set; } = DefaultValue.For<string>();
        
        
        /// <summary>
        /// Unlike the other id strings in this group, this one has no typed companion. Its value is
        /// used as it stands and is never parsed.
        /// </summary>
        [Alias(@"reported_udid")]
        [ProtoMember(4, Name=@"reported_udid")]
        [JsonProperty("reported_udid")]
        public string ReportedUdid { get; set; } = DefaultValue.For<string>();
        
        
        [Alias(@"organization_group_uuid")]
        [ProtoMember(5, Name=@"organization_group_uuid")]
        [JsonProperty("organization_group_uuid")]
        public string SerializedOrganizationGroupUuid { get; set; } = DefaultValue.For<string>();
        
        
        [Alias(@"last_seen_at")]
        [ProtoMember(6, Name=@"last_seen_at")]
        [JsonProperty("last_seen_at")]
        public string SerializedLastSeenAt { get; set; } = DefaultValue.For<string>();
        
        
        /// <summary>
        /// Starts as an empty list rather than null, and so does Tags. Callers can therefore call
        /// Add on these two without checking for null. The other list properties in Device have no
        /// initializer and start as null.
        /// </summary>
        [Alias(@"parent_organization_group_uuids")]
        [ProtoMember(7, Name=@"parent_organization_group_uuids")]
        [JsonProperty("parent_organization_group_uuids")]
        public List<string> ParentOrganizationGroupUuids { get; set; } = new List<string>();
        
        
        [Alias(@"enrollment_user_uuid")]
        [ProtoMember(8, Name=@"enrollment_user_uuid")]
        [JsonProperty("enrollment_user_uuid")]
        public string SerializedEnrollmentUserUuid { get; set; } = DefaultValue.For<string>();
        
        
        [Alias(@"type")]
        [ProtoMember(9, Name=@"type")]
        [JsonProperty("type")]
        public string Type { get; set; } = DefaultValue.For<string>();
        
        
        [Alias(@"channel_context")]
        [ProtoMember(10, Name=@"channel_context")]
        [JsonProperty("channel_context")]
        public string ChannelContext { get; set; } = DefaultValue.For<string>();
        
        
        /// <summary>
        /// The fields from here onward have no initializer, so a new Device holds null in each of
        /// them until they are set or deserialized.
        /// </summary>
        [Alias(@"operating_system_name")]
        [ProtoMember(11, Name=@"operating_system_name")]
        [JsonProperty("operating_system_name")]
        public string OperatingSystemName { get; set; }
        
        
        [Alias(@"operating_system_platform_name")]
        [ProtoMember(12, Name=@"operating_system_platform_name")]
        [JsonProperty("operating_system_platform_name")]
        public string OperatingSystemPlatformName { get; set; }
        
        
        [Alias(@"friendly_name")]
        [ProtoMember(13, Name=@"friendly_name")]
        [JsonProperty("friendly_name")]
        public string FriendlyName { get; set; }
        
        
        [Alias(@"friendly_name_source")]
        [ProtoMember(14, Name=@"friendly_name_source")]
        [JsonProperty("friendly_name_source")]
        public string FriendlyNameSource { get; set; }
        
        
        [Alias(@"reported_name")]
        [ProtoMember(15, Name=@"reported_name")]
        [JsonProperty("reported_name")]
        public string ReportedName { get; set; }
        
        
        [Alias(@"serial_number")]
        [ProtoMember(16, Name=@"serial_number")]
        [JsonProperty("serial_number")]
        public string SerialNumber { get; set; }
        
        
        [Alias(@"product_name")]
        [ProtoMember(17, Name=@"product_name")]
        [JsonProperty("product_name")]
        public string ProductName { get; set; }
        
        
        [Alias(@"model_name")]
        [ProtoMember(18, Name=@"model_name")]
        [JsonProperty("model_name")]
        public string ModelName { get; set; }
        
        
        [Alias(@"display_model")]
        [ProtoMember(19, Name=@"display_model")]
        [JsonProperty("display_model")]
        public string DisplayModel { get; set; }
        
        
        [Alias(@"model_identifier")]
        [ProtoMember(20, Name=@"model_identifier")]
        [JsonProperty("model_identifier")]
        public string ModelIdentifier { get; set; }
        
        
        [Alias(@"ownership")]
        [ProtoMember(21, Name=@"ownership")]
        [JsonProperty("ownership")]
        public string Ownership { get; set; }
        
        
        [Alias(@"user_mode")]
        [ProtoMember(22, Name=@"user_mode")]
        [JsonProperty("user_mode")]
        public string UserMode { get; set; }
        
        
        [Alias(@"shared_device")]
        [ProtoMember(23, Name=@"shared_device")]
        [JsonProperty("shared_device")]
        public bool? SharedDevice { get; set; }
        
        
        [Alias(@"user_enrolled")]
        [ProtoMember(24, Name=@"user_enrolled")]
        [JsonProperty("user_enrolled")]
        public bool? UserEnrolled { get; set; }
        
        
        /// <summary>
        /// Wire form of OsVersion, parsed on access by FromSerializedVersion.
        /// SerializedEnterpriseVersion works the same way for EnterpriseVersion.
        /// </summary>
        [Alias(@"os_version")]
        [ProtoMember(25, Name=@"os_version")]
        [JsonProperty("os_version")]
        public string SerializedOsVersion { get; set; }
        
        
        [Alias(@"enterprise_brand_name")]
        [ProtoMember(26, Name=@"enterprise_brand_name")]
        [JsonProperty("enterprise_brand_name")]
        public string EnterpriseBrandName { get; set; }
        
        
        [Alias(@"enterprise_version")]
        [ProtoMember(27, Name=@"enterprise_version")]
        [JsonProperty("enterprise_version")]
        public string SerializedEnterpriseVersion { get; set; }
        
        
        /// <summary>
        /// Initialized through DefaultValue.For&lt;Device.EnrollmentData&gt;(), in contrast to
        /// GoogleDeviceDetails and the section objects below it, which have no initializer. The
        /// Device. prefix names the nested class declared above.
        /// </summary>
        [Alias(@"enrollment_details")]
        [ProtoMember(28, Name=@"enrollment_details")]
        [JsonProperty("enrollment_details")]
        public Device.EnrollmentData EnrollmentDetails { get; set; } = DefaultValue.For<Device.EnrollmentData>();
        
        
        /// <summary>
        /// Initialized from DefaultValue.For, like the enum fields in EnrollmentData. JSON writes
        /// the member name through the converter declared on ComplianceStatusOptions.
        /// </summary>
        [Alias(@"compliance_status")]
        [ProtoMember(29, Name=@"compliance_status")]
        [JsonProperty("compliance_status")]
        public Device.ComplianceStatusOptions ComplianceStatus { get; set; } = DefaultValue.For<Device.ComplianceStatusOptions>();
        
        
        /// <summary>
        /// Starts as an empty list, like ParentOrganizationGroupUuids, so Add works on a new Device
        /// without a null check.
        /// </summary>
        [Alias(@"tags")]
        [ProtoMember(30, Name=@"tags")]
        [JsonProperty("tags")]
        public List<string> Tags { get; set; } = new List<string>();
        
        
        [Alias(@"edu_shared")]
        [ProtoMember(31, Name=@"edu_shared")]
        [JsonProperty("edu_shared")]
        public bool? EduShared { get; set; }
        
        
        [Alias(@"supervised")]
        [ProtoMember(32, Name=@"supervised")]
        [JsonProperty("supervised")]
        public bool? Supervised { get; set; }
        
        
        [Alias(@"user_approved")]
        [ProtoMember(33, Name=@"user_approved")]
        [JsonProperty("user_approved")]
        public bool? UserApproved { get; set; }
        
        
        [Alias(@"customer_code")]
        [ProtoMember(34, Name=@"customer_code")]
        [JsonProperty("customer_code")]
        public string CustomerCode { get; set; }
        
        
        [Alias(@"location_code")]
        [ProtoMember(35, Name=@"location_code")]
        [JsonProperty("location_code")]
        public string LocationCode { get; set; }
        
        
        [Alias(@"location_name")]
        [ProtoMember(36, Name=@"location_name")]
        [JsonProperty("location_name")]
        public string LocationName { get; set; }
        
        
        [Alias(@"has_interrogator_data")]
        [ProtoMember(37, Name=@"has_interrogator_data")]
        [JsonProperty("has_interrogator_data")]
        public bool? HasInterrogatorData { get; set; }
        
        
        [Alias(@"asset_number")]
        [ProtoMember(38, Name=@"asset_number")]
        [JsonProperty("asset_number")]
        public string AssetNumber { get; set; }
        
        
        /// <summary>
        /// No initializer, so this is null until it is set or deserialized. Code reading its
        /// identifiers has to check for null first.
        /// </summary>
        [Alias(@"google_device_details")]
        [ProtoMember(39, Name=@"google_device_details")]
        [JsonProperty("google_device_details")]
        public Device.GoogleDeviceData GoogleDeviceDetails { get; set; }
        
        
        [Alias(@"timezone")]
        [ProtoMember(40, Name=@"timezone")]
        [JsonProperty("timezone")]
        public string Timezone { get; set; }
        
        
        [Alias(@"is_lost_mode_enabled")]
        [ProtoMember(41, Name=@"is_lost_mode_enabled")]
        [JsonProperty("is_lost_mode_enabled")]
        public bool? IsLostModeEnabled { get; set; }
        
        
        /// <summary>
        /// The section types from here to field 63 are written with global::. Inside this class, a
        /// plain Device.X name would resolve to the enclosing Device class instead of the
        /// EvteTo.UEM.SchemaRegistry.V1.Device scope. Each of these properties starts as null.
        /// </summary>
        [Alias(@"certificates")]
        [ProtoMember(42, Name=@"certificates")]
        [JsonProperty("certificates")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Device.Certificate> Certificates { get; set; }
        
        
        [Alias(@"device_details")]
        [ProtoMember(43, Name=@"device_details")]
        [JsonProperty("device_details")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.DeviceDetails DeviceDetails { get; set; }
        
        
        [Alias(@"eas")]
        [ProtoMember(44, Name=@"eas")]
        [JsonProperty("eas")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.Eas Eas { get; set; }
        
        
        [Alias(@"gps")]
        [ProtoMember(45, Name=@"gps")]
        [JsonProperty("gps")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Device.Gps> Gps { get; set; }
        
        
        [Alias(@"network_adapters")]
        [ProtoMember(46, Name=@"network_adapters")]
        [JsonProperty("network_adapters")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Device.NetworkAdapter> NetworkAdapters { get; set; }
        
        
        [Alias(@"network_wlan")]
        [ProtoMember(47, Name=@"network_wlan")]
        [JsonProperty("network_wlan")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Device.NetworkWlan> NetworkWlan { get; set; }
        
        
        [Alias(@"power")]
        [ProtoMember(48, Name=@"power")]
        [JsonProperty("power")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.Power Power { get; set; }
        
        
        [Alias(@"security")]
        [ProtoMember(49, Name=@"security")]
        [JsonProperty("security")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.Security Security { get; set; }
        
        
        /// <summary>
        /// The property is named System, so inside this class the simple name System refers to it.
        /// This is why the Guid properties below are written as global::System.Guid.
        /// </summary>
        [Alias(@"system")]
        [ProtoMember(50, Name=@"system")]
        [JsonProperty("system")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.System System { get; set; }
        
        
        [Alias(@"windows")]
        [ProtoMember(51, Name=@"windows")]
        [JsonProperty("windows")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.Windows Windows { get; set; }
        
        
        [Alias(@"memory")]
        [ProtoMember(52, Name=@"memory")]
        [JsonProperty("memory")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.Memory Memory { get; set; }
        
        
        [Alias(@"bios")]
        [ProtoMember(53, Name=@"bios")]
        [JsonProperty("bios")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.Bios Bios { get; set; }
        
        
        [Alias(@"cell_information")]
        [ProtoMember(54, Name=@"cell_information")]
        [JsonProperty("cell_information")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.CellInformation CellInformation { get; set; }
        
        
        [Alias(@"cell_signal_quality")]
        [ProtoMember(55, Name=@"cell_signal_quality")]
        [JsonProperty("cell_signal_quality")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.CellSignalQuality CellSignalQuality { get; set; }
        
        
        [Alias(@"software_update")]
        [ProtoMember(56, Name=@"software_update")]
        [JsonProperty("software_update")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.SoftwareUpdate SoftwareUpdate { get; set; }
        
        
        [Alias(@"efota")]
        [ProtoMember(57, Name=@"efota")]
        [JsonProperty("efota")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.Efota Efota { get; set; }
        
        
        [Alias(@"call_logs")]
        [ProtoMember(58, Name=@"call_logs")]
        [JsonProperty("call_logs")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Device.CallLog> CallLogs { get; set; }
        
        
        [Alias(@"baseline")]
        [ProtoMember(59, Name=@"baseline")]
        [JsonProperty("baseline")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Device.Baseline Baseline { get; set; }
        
        
        [Alias(@"custom_attributes")]
        [ProtoMember(60, Name=@"custom_attributes")]
        [JsonProperty("custom_attributes")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Device.CustomAttribute> CustomAttributes { get; set; }
        
        
        [Alias(@"sensors")]
        [ProtoMember(61, Name=@"sensors")]
        [JsonProperty("sensors")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Device.Sensor> Sensors { get; set; }
        
        
        [Alias(@"time_windows")]
        [ProtoMember(62, Name=@"time_windows")]
        [JsonProperty("time_windows")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Device.TimeWindow> TimeWindows { get; set; }
        
        
        [Alias(@"products")]
        [ProtoMember(63, Name=@"products")]
        [JsonProperty("products")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Device.Product> Products { get; set; }
        
        
        /// <summary>
        /// Fields 64 to 68 use unqualified element types. These resolve through the enclosing
        /// namespace or the using directives, not the V1.Device scope used by the fields above.
        /// Their lists also start as null.
        /// </summary>
        [Alias(@"applications")]
        [ProtoMember(64, Name=@"applications")]
        [JsonProperty("applications")]
        public List<Application> Applications { get; set; }
        
        
        [Alias(@"managed_applications")]
        [ProtoMember(65, Name=@"managed_applications")]
        [JsonProperty("managed_applications")]
        public List<ManagedApplication> ManagedApplications { get; set; }
        
        
        [Alias(@"profiles")]
        [ProtoMember(66, Name=@"profiles")]
        [JsonProperty("profiles")]
        public List<Profile> Profiles { get; set; }
        
        
        [Alias(@"scripts")]
        [ProtoMember(67, Name=@"scripts")]
        [JsonProperty("scripts")]
        public List<Script> Scripts { get; set; }
        
        
        /// <summary>
        /// Field 68 is the highest ProtoMember number in Device, so the next new field takes 69.
        /// </summary>
        [Alias(@"system_updates")]
        [ProtoMember(68, Name=@"system_updates")]
        [JsonProperty("system_updates")]
        public List<SystemUpdate> SystemUpdates { get; set; }
        
        
        /// <summary>
        /// Reads parse SerializedUuid on every call. If FromSerializedUuid yields null, the getter
        /// returns DefaultValue.For&lt;Guid&gt;() instead, so this property never exposes an
        /// unparsed state. Writes store ToSerializedUuid(value), or
        /// DefaultValue.For&lt;string&gt;() if that yields null. Because of that fallback, a string
        /// that cannot be parsed reads back as the default Guid, and the difference between
        /// "missing" and "invalid" is not visible here. TenantUuid, ChannelUuid,
        /// OrganizationGroupUuid and EnrollmentUserUuid follow the same pattern.
        /// </summary>
        [JsonIgnore]
        public global::System.Guid Uuid { get{return ConvertUemLogicalType.FromSerializedUuid(SerializedUuid) ?? DefaultValue.For<global::System.Guid>();} set{SerializedUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();} }
        
        [JsonIgnore]
        public global::System.Guid TenantUuid { get{return ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid) ?? DefaultValue.For<global::System.Guid>();} set{SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();} }
        
        [JsonIgnore]
        public global::System.Guid ChannelUuid { get{return ConvertUemLogicalType.FromSerializedUuid(SerializedChannelUuid) ?? DefaultValue.For<global::System.Guid>();} set{SerializedChannelUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();} }
        
        [JsonIgnore]
        public global::System.Guid OrganizationGroupUuid { get{return ConvertUemLogicalType.FromSerializedUuid(SerializedOrganizationGroupUuid) ?? DefaultValue.For<global::System.Guid>();} set{SerializedOrganizationGroupUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();} }
        
        /// <summary>
        /// Non-nullable counterpart of the enrollment dates. When FromSerializedIso8601 yields
        /// null, the getter returns DefaultValue.For&lt;DateTimeOffset&gt;() instead of null. A
        /// caller therefore cannot tell an absent last-seen time from that default value.
        /// </summary>
        [JsonIgnore]
        public DateTimeOffset LastSeenAt { get{return ConvertUemLogicalType.FromSerializedIso8601(SerializedLastSeenAt) ?? DefaultValue.For<DateTimeOffset>();} set{SerializedLastSeenAt = ConvertUemLogicalType.ToSerializedIso8601(value) ?? DefaultValue.For<string>();} }
        
        [JsonIgnore]
        public global::System.Guid EnrollmentUserUuid { get{return ConvertUemLogicalType.FromSerializedUuid(SerializedEnrollmentUserUuid) ?? DefaultValue.For<global::System.Guid>();} set{SerializedEnrollmentUserUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();} }
        
        /// <summary>
        /// Has no fallback, unlike the Guid and LastSeenAt properties. Whatever
        /// FromSerializedVersion returns, including null, reaches the caller, and setting null
        /// stores whatever ToSerializedVersion(null) returns.
        /// </summary>
        [JsonIgnore]
        public Version OsVersion { get { return ConvertUemLogicalType.FromSerializedVersion(SerializedOsVersion); } set { SerializedOsVersion = ConvertUemLogicalType.ToSerializedVersion(value); } }
        
        /// <summary>
        /// Same conversion and null handling as OsVersion, applied to SerializedEnterpriseVersion.
        /// </summary>
        [JsonIgnore]
        public Version EnterpriseVersion { get { return ConvertUemLogicalType.FromSerializedVersion(SerializedEnterpriseVersion); } set { SerializedEnterpriseVersion = ConvertUemLogicalType.ToSerializedVersion(value); } }
    }
}
