#pragma warning disable 1591

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
	using global::System;
	using global::System.Collections.Generic;
	using Newtonsoft.Json;
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("uem.organization_group", SchemaUri="avro://uem/organization_group")]
	[global::ProtoBuf.ProtoContractAttribute(Name="V1_Uem_OrganizationGroup")]
	public sealed class OrganizationGroup {
		[JsonIgnore]
		public global::System.Guid Uuid {
			get {
				return ( ConvertUemLogicalType.FromSerializedUuid(this.SerializedUuid) ?? DefaultValue.For<global::System.Guid>());
			}
			set {
				this.SerializedUuid = ( ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
			}
		}
		
		[JsonIgnore]
		public global::System.Guid TenantUuid {
			get {
				return ( ConvertUemLogicalType.FromSerializedUuid(this.SerializedTenantUuid) ?? DefaultValue.For<global::System.Guid>());
			}
			set {
				this.SerializedTenantUuid = ( ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
			}
		}
		
		[Alias("organization_group_code")]
		[ProtoBuf.ProtoMemberAttribute(6, Name="organization_group_code")]
		[JsonProperty("organization_group_code")]
		public string OrganizationGroupCode { get; set; }
		
		[Alias("uuid")]
		[ProtoBuf.ProtoMemberAttribute(1, Name="uuid")]
		[JsonProperty("uuid")]
		public string SerializedUuid { get; set; } = DefaultValue.For<string>();
		
		[Alias("tenant_uuid")]
		[ProtoBuf.ProtoMemberAttribute(2, Name="tenant_uuid")]
		[JsonProperty("tenant_uuid")]
		public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();
		
		[Alias("name")]
		[ProtoBuf.ProtoMemberAttribute(3, Name="name")]
		[JsonProperty("name")]
		public string Name { get; set; } = DefaultValue.For<string>();
		
		[Alias("type")]
		[ProtoBuf.ProtoMemberAttribute(4, Name="type")]
		[JsonProperty("type")]
		public OrganizationGroup.OrganizationGroupType Type { get; set; } = DefaultValue.For<OrganizationGroup.OrganizationGroupType>();
		
		[Alias("parent_organization_group_uuids")]
		[ProtoBuf.ProtoMemberAttribute(5, Name="parent_organization_group_uuids")]
		[JsonProperty("parent_organization_group_uuids")]
		public List<string> ParentOrganizationGroupUuids { get; set; } = new List<string>();
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[global::ProtoBuf.ProtoContractAttribute(Name="V1_Uem_OrganizationGroup_OrganizationGroupType")]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public enum OrganizationGroupType {
			
			GLOBAL,
			
			CUSTOMER,
			
			REGION,
			
			DIVISION,
			
			USER_DEFINED,
			
			PARTNER,
			
			CONTAINER,
			
			PROSPECT,
		}
	}
}
#pragma warning restore 1591
