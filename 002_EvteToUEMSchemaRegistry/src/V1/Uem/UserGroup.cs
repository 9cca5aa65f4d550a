using System;
using System.CodeDom.Compiler;
using System.Collections.Immutable;
using System.Resources;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Avro;
using Avro.Specific;

using ProtoBuf;

using EvteTo.UEM.SchemaRegistry;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
	[ProtoContract(Name = "V1_Uem_UserGroup")]
	[Alias("uem.user_group", SchemaUri = "avro://uem/user_group")]
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	public sealed class UserGroup
	{
		#region Serialized properties

		[Alias("user_group_uuid")]
		[JsonProperty("user_group_uuid")]
		[ProtoMember(1, Name = "user_group_uuid")]
		public string SerializedUserGroupUuid { get; set; } = DefaultValue.For<string>();

		[Alias("tenant_uuid")]
		[JsonProperty("tenant_uuid")]
		[ProtoMember(2, Name = "tenant_uuid")]
		public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

		[Alias("organization_group_uuid")]
		[JsonProperty("organization_group_uuid")]
		[ProtoMember(3, Name = "organization_group_uuid")]
		public string SerializedOrganizationGroupUuid { get; set; } = DefaultValue.For<string>();

		[Alias("friendly_name")]
		[JsonProperty("friendly_name")]
		[ProtoMember(4, Name = "friendly_name")]
		public string FriendlyName { get; set; }

		[Alias("description")]
		[JsonProperty("description")]
		[ProtoMember(5, Name = "description")]
		public string Description { get; set; }

		[Alias("is_active")]
		[JsonProperty("is_active")]
		[ProtoMember(6, Name = "is_active")]
		public bool? IsActive { get; set; }

		[Alias("is_email_enabled")]
		[JsonProperty("is_email_enabled")]
		[ProtoMember(7, Name = "is_email_enabled")]
		public bool? IsEmailEnabled { get; set; }

		[Alias("is_core_user_group")]
		[JsonProperty("is_core_user_group")]
		[ProtoMember(8, Name = "is_core_user_group")]
		public bool? IsCoreUserGroup { get; set; }

		[Alias("external_id")]
		[JsonProperty("external_id")]
		[ProtoMember(9, Name = "external_id")]
		public string ExternalId { get; set; }

		#endregion

		#region Public members

		[JsonIgnore]
		public Guid UserGroupUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedUserGroupUuid) ?? DefaultValue.For<Guid>();
			set => SerializedUserGroupUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[JsonIgnore]
		public Guid TenantUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid) ?? DefaultValue.For<Guid>();
			set => SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[JsonIgnore]
		public Guid OrganizationGroupUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedOrganizationGroupUuid) ?? DefaultValue.For<Guid>();
			set => SerializedOrganizationGroupUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		#endregion
	}
}
