#pragma warning disable

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
    /// <summary>Avro name (uem.system_update) and schema uri (avro://uem/system_update)</summary>
    [Alias("uem.system_update", SchemaUri = "avro://uem/system_update")]
    [System.CodeDom.Compiler.GeneratedCode(
        "EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator",
        "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = "V1_Uem_SystemUpdate")]
    public sealed class SystemUpdate
    {
        [Alias("device_uuid")]
        [ProtoBuf.ProtoMember(1, Name = "device_uuid")]
        [Newtonsoft.Json.JsonProperty("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [Alias("tenant_uuid")]
        [ProtoBuf.ProtoMember(2, Name = "tenant_uuid")]
        [Newtonsoft.Json.JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

        [Alias("policy_uuid")]
        [ProtoBuf.ProtoMember(3, Name = "policy_uuid")]
        [Newtonsoft.Json.JsonProperty("policy_uuid")]
        public string SerializedPolicyUuid { get; set; }

        [Alias("update_identifier")]
        [ProtoBuf.ProtoMember(4, Name = "update_identifier")]
        [Newtonsoft.Json.JsonProperty("update_identifier")]
        public string UpdateIdentifier { get; set; }

        [Alias("article_id")]
        [ProtoBuf.ProtoMember(5, Name = "article_id")]
        [Newtonsoft.Json.JsonProperty("article_id")]
        public string ArticleId { get; set; } = DefaultValue.For<string>();

        [Alias("source")]
        [ProtoBuf.ProtoMember(6, Name = "source")]
        [Newtonsoft.Json.JsonProperty("source")]
        public string Source { get; set; } = DefaultValue.For<string>();

        [Alias("platform")]
        [ProtoBuf.ProtoMember(7, Name = "platform")]
        [Newtonsoft.Json.JsonProperty("platform")]
        public string Platform { get; set; } = DefaultValue.For<string>();

        [Alias("version")]
        [ProtoBuf.ProtoMember(8, Name = "version")]
        [Newtonsoft.Json.JsonProperty("version")]
        public string Version { get; set; }

        [Alias("revision")]
        [ProtoBuf.ProtoMember(9, Name = "revision")]
        [Newtonsoft.Json.JsonProperty("revision")]
        public int? Revision { get; set; }

        [Alias("build")]
        [ProtoBuf.ProtoMember(10, Name = "build")]
        [Newtonsoft.Json.JsonProperty("build")]
        public int? Build { get; set; }

        [Alias("status")]
        [ProtoBuf.ProtoMember(11, Name = "status")]
        [Newtonsoft.Json.JsonProperty("status")]
        public string Status { get; set; }

        [Alias("installed_at")]
        [ProtoBuf.ProtoMember(12, Name = "installed_at")]
        [Newtonsoft.Json.JsonProperty("installed_at")]
        public string SerializedInstalledAt { get; set; }

        [Alias("size")]
        [ProtoBuf.ProtoMember(13, Name = "size")]
        [Newtonsoft.Json.JsonProperty("size")]
        public long? Size { get; set; }

        [Alias("title")]
        [ProtoBuf.ProtoMember(14, Name = "title")]
        [Newtonsoft.Json.JsonProperty("title")]
        public string Title { get; set; }

        [Alias("description")]
        [ProtoBuf.ProtoMember(15, Name = "description")]
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; }

        [Alias("is_reboot_needed")]
        [ProtoBuf.ProtoMember(16, Name = "is_reboot_needed")]
        [Newtonsoft.Json.JsonProperty("is_reboot_needed")]
        public bool? IsRebootNeeded { get; set; }

        [Alias("update_type")]
        [ProtoBuf.ProtoMember(17, Name = "update_type")]
        [Newtonsoft.Json.JsonProperty("update_type")]
        public string UpdateType { get; set; }

        [Alias("category")]
        [ProtoBuf.ProtoMember(18, Name = "category")]
        [Newtonsoft.Json.JsonProperty("category")]
        public string Category { get; set; }

        [Alias("publisher")]
        [ProtoBuf.ProtoMember(19, Name = "publisher")]
        [Newtonsoft.Json.JsonProperty("publisher")]
        public string Publisher { get; set; }

        [Alias("release_date")]
        [ProtoBuf.ProtoMember(20, Name = "release_date")]
        [Newtonsoft.Json.JsonProperty("release_date")]
        public string SerializedReleaseDate { get; set; }

        [Alias("expiration_date")]
        [ProtoBuf.ProtoMember(21, Name = "expiration_date")]
        [Newtonsoft.Json.JsonProperty("expiration_date")]
        public string SerializedExpirationDate { get; set; }

        [Alias("is_signed")]
        [ProtoBuf.ProtoMember(22, Name = "is_signed")]
        [Newtonsoft.Json.JsonProperty("is_signed")]
        public bool? IsSigned { get; set; }

        [Alias("signature_information")]
        [ProtoBuf.ProtoMember(23, Name = "signature_information")]
        [Newtonsoft.Json.JsonProperty("signature_information")]
        public CertificateData SignatureInformation { get; set; }

        //
        // Logical types
        //

        [Newtonsoft.Json.JsonIgnore]
        public System.Guid DeviceUuid
        {
            get => ConvertUemLogicalType.FromSerializedUuid(
                        SerializedDeviceUuid) ?? DefaultValue.For<System.Guid>();
            set => SerializedDeviceUuid =
                ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        [Newtonsoft.Json.JsonIgnore]
        public System.Guid TenantUuid
        {
            get => ConvertUemLogicalType.FromSerializedUuid(
                        SerializedTenantUuid) ?? DefaultValue.For<System.Guid>();
            set => SerializedTenantUuid =
                ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        [Newtonsoft.Json.JsonIgnore]
        public System.Guid? PolicyUuid
        {
            get => ConvertUemLogicalType.FromSerializedUuid(
                        SerializedPolicyUuid);
            set => SerializedPolicyUuid =
                ConvertUemLogicalType.ToSerializedUuid(value);
        }

        [Newtonsoft.Json.JsonIgnore]
        public System.DateTimeOffset? InstalledAt
        {
            get => ConvertUemLogicalType.FromSerializedIso8601(
                        SerializedInstalledAt);
            set => SerializedInstalledAt =
                ConvertUemLogicalType.ToSerializedIso8601(value);
        }

        [Newtonsoft.Json.JsonIgnore]
        public System.DateTimeOffset? ReleaseDate
        {
            get => ConvertUemLogicalType.FromSerializedIso8601(
                        SerializedReleaseDate);
            set => SerializedReleaseDate =
                ConvertUemLogicalType.ToSerializedIso8601(value);
        }

        [Newtonsoft.Json.JsonIgnore]
        public System.DateTimeOffset? ExpirationDate
        {
            get => ConvertUemLogicalType.FromSerializedIso8601(
                        SerializedExpirationDate);
            set => SerializedExpirationDate =
                ConvertUemLogicalType.ToSerializedIso8601(value);
        }

        //
        // Records
        //

        [System.CodeDom.Compiler.GeneratedCode(
            "EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator",
            "1.0.8012.24")]
        [ProtoBuf.ProtoContract(Name = "V1_Uem_SystemUpdate_CertificateData")]
        public sealed class CertificateData
        {
            [Alias("common_name")]
            [ProtoBuf.ProtoMember(1, Name = "common_name")]
            [Newtonsoft.Json.JsonProperty("common_name")]
            public string CommonName { get; set; } = DefaultValue.For<string>();

            [Alias("thumbprint")]
            [ProtoBuf.ProtoMember(2, Name = "thumbprint")]
            [Newtonsoft.Json.JsonProperty("thumbprint")]
            public string Thumbprint { get; set; } = DefaultValue.For<string>();

            [Alias("ca_name")]
            [ProtoBuf.ProtoMember(3, Name = "ca_name")]
            [Newtonsoft.Json.JsonProperty("ca_name")]
            public string CaName { get; set; } = DefaultValue.For<string>();
        }
    }
}
