#pragma warning disable

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
    /// <summary>Avro name (uem.admin_user) and schema uri (avro://uem/admin_user)</summary>
    [Alias("uem.admin_user", SchemaUri = "avro://uem/admin_user")]
    [System.CodeDom.Compiler.GeneratedCode(
        "EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator",
        "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = "V1_Uem_AdminUser")]
    public sealed class AdminUser
    {
        [Alias("uuid")]
        [ProtoBuf.ProtoMember(1, Name = "uuid")]
        [Newtonsoft.Json.JsonProperty("uuid")]
        public string SerializedUuid { get; set; } = DefaultValue.For<string>();

        [Alias("tenant_uuid")]
        [ProtoBuf.ProtoMember(2, Name = "tenant_uuid")]
        [Newtonsoft.Json.JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

        [Alias("organization_group_uuid")]
        [ProtoBuf.ProtoMember(3, Name = "organization_group_uuid")]
        [Newtonsoft.Json.JsonProperty("organization_group_uuid")]
        public string SerializedOrganizationGroupUuid { get; set; } = DefaultValue.For<string>();

        [Alias("user_name")]
        [ProtoBuf.ProtoMember(4, Name = "user_name")]
        [Newtonsoft.Json.JsonProperty("user_name")]
        public string UserName { get; set; } = DefaultValue.For<string>();

        [Alias("email_address")]
        [ProtoBuf.ProtoMember(5, Name = "email_address")]
        [Newtonsoft.Json.JsonProperty("email_address")]
        public string EmailAddress { get; set; } = DefaultValue.For<string>();

        [Alias("culture_code")]
        [ProtoBuf.ProtoMember(6, Name = "culture_code")]
        [Newtonsoft.Json.JsonProperty("culture_code")]
        public string CultureCode { get; set; }

        [Alias("last_login")]
        [ProtoBuf.ProtoMember(7, Name = "last_login")]
        [Newtonsoft.Json.JsonProperty("last_login")]
        public string SerializedLastLogin { get; set; }

        [Alias("is_active")]
        [ProtoBuf.ProtoMember(8, Name = "is_active")]
        [Newtonsoft.Json.JsonProperty("is_active")]
        public bool? IsActive { get; set; }

        [Alias("first_name")]
        [ProtoBuf.ProtoMember(9, Name = "first_name")]
        [Newtonsoft.Json.JsonProperty("first_name")]
        public string FirstName { get; set; }

        [Alias("middle_name")]
        [ProtoBuf.ProtoMember(10, Name = "middle_name")]
        [Newtonsoft.Json.JsonProperty("middle_name")]
        public string MiddleName { get; set; }

        [Alias("last_name")]
        [ProtoBuf.ProtoMember(11, Name = "last_name")]
        [Newtonsoft.Json.JsonProperty("last_name")]
        public string LastName { get; set; }

        //
        // Logical types
        //

        [Newtonsoft.Json.JsonIgnore]
        public System.Guid Uuid
        {
            get => ConvertUemLogicalType.FromSerializedUuid(
                        SerializedUuid) ?? DefaultValue.For<System.Guid>();
            set => SerializedUuid =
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
        public System.Guid OrganizationGroupUuid
        {
            get => ConvertUemLogicalType.FromSerializedUuid(
                        SerializedOrganizationGroupUuid) ?? DefaultValue.For<System.Guid>();
            set => SerializedOrganizationGroupUuid =
                ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        [Newtonsoft.Json.JsonIgnore]
        public System.DateTimeOffset? LastLogin
        {
            get => ConvertUemLogicalType.FromSerializedIso8601(
                        SerializedLastLogin);
            set => SerializedLastLogin =
                ConvertUemLogicalType.ToSerializedIso8601(value);
        }
    }
}
