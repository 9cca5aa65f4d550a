/*
 * Describes a device's software-update report as four lists: OS updates, available OS updates, OS
 * update download status and OEM updates, each holding a nested record type. Every serialized
 * member pairs a snake_case JSON key with a protobuf member number, so one object round-trips
 * through Newtonsoft.Json and protobuf-net with matching field identities. Timestamps are stored
 * as strings under Serialized* names. Companion DateTimeOffset properties convert through
 * ConvertUemLogicalType on each access, are excluded from JSON, and lack ProtoMember, so
 * protobuf-net skips them too. The nested types connect only through these properties.
 */
namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    using global::Avro;
    using global::Avro.Specific;
    using global::Avro.Reflect;
    using global::Newtonsoft.Json;

    using global::ProtoBuf;

    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [Alias("device.software_update", SchemaUri = "avro://device/software_update")]
    [ProtoContract(Name = "V1_Device_SoftwareUpdate")]
    public sealed class SoftwareUpdate
        
    {
        /// <summary>
        /// None of the four lists has an initializer, so on a new object each is null until
        /// assigned or filled by a deserializer; code that iterates them must handle null.
        /// </summary>
        [Alias(@"os_updates")]
        [ProtoMember(1, Name=@"os_updates")]
        [JsonProperty("os_updates")]
        public global::System.Collections.Generic.List<SoftwareUpdate.OsUpdate> OsUpdates { get; set; }

        [Alias(@"available_os_updates")]
        [ProtoMember(2, Name=@"available_os_updates")]
        [JsonProperty("available_os_updates")]
        public global::System.Collections.Generic.List<SoftwareUpdate.AvailableOsUpdate> AvailableOsUpdates { get; set; }

        [Alias(@"os_update_status")]
        [ProtoMember(3, Name=@"os_update_status")]
        [JsonProperty("os_update_status")]
        public global::System.Collections.Generic.List<SoftwareUpdate.OsUpdateStatusData> OsUpdateStatus { get; set; }

        [Alias(@"oem_updates")]
        [ProtoMember(4, Name=@"oem_updates")]
        [JsonProperty("oem_updates")]
        public global::System.Collections.Generic.List<SoftwareUpdate.OemUpdate> OemUpdates { get; set; }
        /// <summary>
        /// One installed or pending OS update. Every field starts null, and the status enum and
        /// both detail objects are declared inside this class.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoContract(Name = "V1_Device_SoftwareUpdate_OsUpdate")]
        public sealed class OsUpdate
            
        {
            [Alias(@"update_identifier")]
            [ProtoMember(1, Name=@"update_identifier")]
            [JsonProperty("update_identifier")]
            public string UpdateIdentifier { get; set; }

            [Alias(@"update_revision_number")]
            [ProtoMember(2, Name=@"update_revision_number")]
            [JsonProperty("update_revision_number")]
            public string UpdateRevisionNumber { get; set; }

            [Alias(@"update_classification_guid")]
            [ProtoMember(3, Name=@"update_classification_guid")]
            [JsonProperty("update_classification_guid")]
            public string UpdateClassificationGuid { get; set; }

            /// <summary>
            /// Nullable so that a missing status stays distinct from UNKNOWN, the enum's zero
            /// value; without the ?, an absent field would read as UNKNOWN.
            /// </summary>
            [Alias(@"update_status")]
            [ProtoMember(4, Name=@"update_status")]
            [JsonProperty("update_status")]
            public UpdateStatusOptions? UpdateStatus { get; set; }

            /// <summary>
            /// Both detail objects are references left null unless set, so readers must null-check
            /// before reading ApprovedTime or Status through them.
            /// </summary>
            [Alias(@"approval_details")]
            [ProtoMember(5, Name=@"approval_details")]
            [JsonProperty("approval_details")]
            public SoftwareUpdate.OsUpdate.ApprovalDetailsData ApprovalDetails { get; set; }

            [Alias(@"install_failure_details")]
            [ProtoMember(6, Name=@"install_failure_details")]
            [JsonProperty("install_failure_details")]
            public SoftwareUpdate.OsUpdate.InstallFailureDetailsData InstallFailureDetails { get; set; }
            /// <summary>
            /// Holds one approval timestamp. Unlike OemUpdate's dates, ApprovedTime is
            /// non-nullable: the string side starts at DefaultValue.For&lt;string&gt;(), and the
            /// typed side falls back to DefaultValue.For&lt;DateTimeOffset&gt;() when conversion
            /// yields null.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
            [ProtoContract(Name = "V1_Device_SoftwareUpdate_OsUpdate_ApprovalDetailsData")]
            public sealed class ApprovalDetailsData
                
            {
                [JsonIgnore]
                public global::System.DateTimeOffset ApprovedTime { get {
                 // Parses the stored ISO 8601 string on every read; nothing is cached, so repeated
                 // access pays the conversion each time.
                 return ConvertUemLogicalType.FromSerializedIso8601(SerializedApprovedTime) ?? DefaultValue.For<global::System.DateTimeOffset>();
                } set {
                 // Writes through the string property, which is the one actually serialized; a
                 // null from the formatter becomes DefaultValue.For<string>(), so this setter
                 // never assigns null to SerializedApprovedTime.
                 SerializedApprovedTime = ConvertUemLogicalType.ToSerializedIso8601(value) ?? DefaultValue.For<string>();
                } }

                [Alias(@"approved_time")]
                [ProtoMember(1, Name=@"approved_time")]
                [JsonProperty("approved_time")]
                public string SerializedApprovedTime { get; set; } = DefaultValue.For<string>();
            }
            /// <summary>
            /// Defines details for why an OS update failed to install
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
            [ProtoContract(Name = "V1_Device_SoftwareUpdate_OsUpdate_InstallFailureDetailsData")]
            public sealed class InstallFailureDetailsData
                
            {
                [Alias(@"status")]
                [ProtoMember(1, Name=@"status")]
                [JsonProperty("status")]
                public string Status { get; set; }

                /// <summary>
                /// h_result is kept as text rather than a number, so no parsing happens here and
                /// the sender's formatting is stored unchanged.
                /// </summary>
                [Alias(@"h_result")]
                [ProtoMember(2, Name=@"h_result")]
                [JsonProperty("h_result")]
                public string HResult { get; set; }
            }
            /// <summary>
            /// StringEnumConverter makes JSON carry member names, while protobuf-net encodes the
            /// underlying integers, which follow declaration order from 0. Renaming a member
            /// changes the JSON text. Inserting or reordering members shifts the numbers and
            /// changes what existing protobuf data decodes to, so new values belong at the end.
            /// </summary>
            [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
            [ProtoContract(Name = "V1_Device_SoftwareUpdate_OsUpdate_UpdateStatusOptions")]
            [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
            public enum UpdateStatusOptions
            {
                /// <summary>
                /// Value 0, so it is what default(UpdateStatusOptions) yields.
                /// </summary>
                UNKNOWN,
                INSTALLED,
                INSTALLABLE,
                PENDING_REBOOT,
                FAILED,
                REMOVED,
                PENDING_REMOVAL,
                APPROVED,
                AVAILABLE,
                ASSIGNED,
                /// <summary>
                /// Last member, value 10 (eleven members counted from UNKNOWN = 0); appending after
                /// it keeps every earlier number stable.
                /// </summary>
                PENDING_INSTALL,
            }
        }
        /// <summary>
        /// An OS update offered to the device. The flags are bool?, so null (not reported) stays
        /// distinct from false.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoContract(Name = "V1_Device_SoftwareUpdate_AvailableOsUpdate")]
        public sealed class AvailableOsUpdate
            
        {
            [Alias(@"product_key")]
            [ProtoMember(1, Name=@"product_key")]
            [JsonProperty("product_key")]
            public string ProductKey { get; set; }

            [Alias(@"human_readable_name")]
            [ProtoMember(2, Name=@"human_readable_name")]
            [JsonProperty("human_readable_name")]
            public string HumanReadableName { get; set; }

            [Alias(@"product_name")]
            [ProtoMember(3, Name=@"product_name")]
            [JsonProperty("product_name")]
            public string ProductName { get; set; }

            [Alias(@"version")]
            [ProtoMember(4, Name=@"version")]
            [JsonProperty("version")]
            public string Version { get; set; }

            [Alias(@"build")]
            [ProtoMember(5, Name=@"build")]
            [JsonProperty("build")]
            public string Build { get; set; }

            [Alias(@"is_preview")]
            [ProtoMember(6, Name=@"is_preview")]
            [JsonProperty("is_preview")]
            public bool? IsPreview { get; set; }

            /// <summary>
            /// Carried as float? with no unit conversion in this type; null means the size was not
            /// supplied.
            /// </summary>
            [Alias(@"install_size")]
            [ProtoMember(7, Name=@"install_size")]
            [JsonProperty("install_size")]
            public float? InstallSize { get; set; }

            /// <summary>
            /// Null unless assigned; in JSON a null list and an empty list are written differently.
            /// </summary>
            [Alias(@"app_identifiers_to_close")]
            [ProtoMember(8, Name=@"app_identifiers_to_close")]
            [JsonProperty("app_identifiers_to_close")]
            public global::System.Collections.Generic.List<string> AppIdentifiersToClose { get; set; }

            [Alias(@"is_critical")]
            [ProtoMember(9, Name=@"is_critical")]
            [JsonProperty("is_critical")]
            public bool? IsCritical { get; set; }

            [Alias(@"is_configuration_data_update")]
            [ProtoMember(10, Name=@"is_configuration_data_update")]
            [JsonProperty("is_configuration_data_update")]
            public bool? IsConfigurationDataUpdate { get; set; }

            [Alias(@"is_firmware_update")]
            [ProtoMember(11, Name=@"is_firmware_update")]
            [JsonProperty("is_firmware_update")]
            public bool? IsFirmwareUpdate { get; set; }

            [Alias(@"allows_install_later")]
            [ProtoMember(12, Name=@"allows_install_later")]
            [JsonProperty("allows_install_later")]
            public bool? AllowsInstallLater { get; set; }
        }
        /// <summary>
        /// Download progress for one update, keyed by the same product_key field that
        /// AvailableOsUpdate carries. Nothing in this code links the two records, so matching them
        /// is left to the consumer.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoContract(Name = "V1_Device_SoftwareUpdate_OsUpdateStatusData")]
        public sealed class OsUpdateStatusData
            
        {
            [Alias(@"product_key")]
            [ProtoMember(1, Name=@"product_key")]
            [JsonProperty("product_key")]
            public string ProductKey { get; set; }

            [Alias(@"is_downloaded")]
            [ProtoMember(2, Name=@"is_downloaded")]
            [JsonProperty("is_downloaded")]
            public bool? IsDownloaded { get; set; }

            /// <summary>
            /// Nullable float with no range check in this type; whatever number arrives is stored
            /// as is.
            /// </summary>
            [Alias(@"download_percent_complete")]
            [ProtoMember(3, Name=@"download_percent_complete")]
            [JsonProperty("download_percent_complete")]
            public float? DownloadPercentComplete { get; set; }

            [Alias(@"status")]
            [ProtoMember(4, Name=@"status")]
            [JsonProperty("status")]
            public string Status { get; set; }
        }
        /// <summary>
        /// An OEM update entry whose fields are all plain strings. The two dates have typed
        /// wrappers declared after the serialized members.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
        [ProtoContract(Name = "V1_Device_SoftwareUpdate_OemUpdate")]
        public sealed class OemUpdate
            
        {
            [Alias(@"level")]
            [ProtoMember(1, Name=@"level")]
            [JsonProperty("level")]
            public string Level { get; set; }

            /// <summary>
            /// Unlike SerializedApprovedTime, this has no initializer, so it starts null, and
            /// InstalledDate passes that null on to the converter.
            /// </summary>
            [Alias(@"installed_date")]
            [ProtoMember(2, Name=@"installed_date")]
            [JsonProperty("installed_date")]
            public string SerializedInstalledDate { get; set; }

            [Alias(@"message")]
            [ProtoMember(3, Name=@"message")]
            [JsonProperty("message")]
            public string Message { get; set; }

            [Alias(@"type")]
            [ProtoMember(4, Name=@"type")]
            [JsonProperty("type")]
            public string Type { get; set; }

            [Alias(@"process")]
            [ProtoMember(5, Name=@"process")]
            [JsonProperty("process")]
            public string Process { get; set; }

            [Alias(@"release_id")]
            [ProtoMember(6, Name=@"release_id")]
            [JsonProperty("release_id")]
            public string ReleaseId { get; set; }

            [Alias(@"name")]
            [ProtoMember(7, Name=@"name")]
            [JsonProperty("name")]
            public string Name { get; set; }

            [Alias(@"version")]
            [ProtoMember(8, Name=@"version")]
            [JsonProperty("version")]
            public string Version { get; set; }

            [Alias(@"criticality")]
            [ProtoMember(9, Name=@"criticality")]
            [JsonProperty("criticality")]
            public string Criticality { get; set; }

            /// <summary>
            /// The member numbers, not the declaration order, fix each field's protobuf identity,
            /// so this stays field 10 wherever the property sits in the class.
            /// </summary>
            [Alias(@"update_date")]
            [ProtoMember(10, Name=@"update_date")]
            [JsonProperty("update_date")]
            public string SerializedUpdateDate { get; set; }

            [Alias(@"update_type")]
            [ProtoMember(11, Name=@"update_type")]
            [JsonProperty("update_type")]
            public string UpdateType { get; set; }

            [Alias(@"category")]
            [ProtoMember(12, Name=@"category")]
            [JsonProperty("category")]
            public string Category { get; set; }

            [Alias(@"framework")]
            [ProtoMember(13, Name=@"framework")]
            [JsonProperty("framework")]
            public string Framework { get; set; }

            [Alias(@"reboot")]
            [ProtoMember(14, Name=@"reboot")]
            [JsonProperty("reboot")]
            public string Reboot { get; set; }

            [Alias(@"status")]
            [ProtoMember(15, Name=@"status")]
            [JsonProperty("status")]
            public string Status { get; set; }

            /// <summary>
            /// Nullable counterpart to ApprovedTime: there is no ?? fallback, so whatever the
            /// converter returns, null included, is passed straight through.
            /// </summary>
            [JsonIgnore]
            public global::System.DateTimeOffset? InstalledDate { get {
             return ConvertUemLogicalType.FromSerializedIso8601(SerializedInstalledDate);
            } set {
             // The formatter's result, null included, is stored without a fallback, so assigning
             // null can clear the serialized installed_date.
             SerializedInstalledDate = ConvertUemLogicalType.ToSerializedIso8601(value);
            } }

            /// <summary>
            /// Follows the same pattern as InstalledDate, backed by SerializedUpdateDate. Setting
            /// UpdateDate stores the converter's ISO 8601 text in update_date, which is the only
            /// form JSON and protobuf see.
            /// </summary>
            [JsonIgnore]
            public global::System.DateTimeOffset? UpdateDate { get {
             return ConvertUemLogicalType.FromSerializedIso8601(SerializedUpdateDate);
            } set {
             SerializedUpdateDate = ConvertUemLogicalType.ToSerializedIso8601(value);
            } }
        }
    }
}
