/*
 * Holds a smart group record for Newtonsoft JSON and protobuf-net, storing identifiers as strings
 * and offering Guid views over them. TenantUuid and SmartGroupUuid each wrap one string.
 * ParentOrganizationGroups converts the whole SerializedParentOrganizationGroups list element by
 * element on every read and write, so the string list is the only state.
 */
#pragma warning disable 1591

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
	using System.Collections.Immutable;
	using System.Linq;
	using global::System;
	using global::System.Collections.Generic;
	using Newtonsoft.Json;
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("uem.smart_group", SchemaUri="avro://uem/smart_group")]
	[global::ProtoBuf.ProtoContractAttribute(Name="V1_Uem_SmartGroup")]
	public sealed class SmartGroup {
		/// <summary>
		/// Falls back to DefaultValue.For values when conversion yields null, so this view never
		/// returns null; SmartGroupUuid behaves the same.
		/// </summary>
		[JsonIgnore]
		public global::System.Guid TenantUuid {
			get {
				return ( ConvertUemLogicalType.FromSerializedUuid(this.SerializedTenantUuid) ?? DefaultValue.For<global::System.Guid>());
			}
			set {
				this.SerializedTenantUuid = ( ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
			}
		}
		
		[JsonIgnore]
		public global::System.Guid SmartGroupUuid {
			get {
				return ( ConvertUemLogicalType.FromSerializedUuid(this.SerializedSmartGroupUuid) ?? DefaultValue.For<global::System.Guid>());
			}
			set {
				this.SerializedSmartGroupUuid = ( ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
			}
		}
		
		/// <summary>
		/// Builds a fresh ImmutableArray on every read, keeping order and count: a list of three
		/// strings gives three Guids, and an entry whose conversion yields null becomes
		/// DefaultValue.For&lt;Guid&gt;(). Changes must go through the setter.
		/// </summary>
		[JsonIgnore]
		public ImmutableArray<global::System.Guid> ParentOrganizationGroups {
			get {
				// Needs a non-null list; the initializer supplies an empty one, but assigning null
				// to SerializedParentOrganizationGroups makes this query throw
				// ArgumentNullException.
				return ( (from val in this.SerializedParentOrganizationGroups
				          select ( ConvertUemLogicalType.FromSerializedUuid(val) ?? DefaultValue.For<global::System.Guid>()))
					.ToImmutableArray());
			}
			set {
				// Replaces the stored list with a new List, so an earlier reference to the old
				// list no longer reflects the group.
				this.SerializedParentOrganizationGroups = ( (from val in value
				          select ( ConvertUemLogicalType.ToSerializedUuid(val) ?? DefaultValue.For<string>()))
					.ToList<string>());
			}
		}
		
		[Alias("tenant_uuid")]
		[ProtoBuf.ProtoMemberAttribute(1, Name="tenant_uuid")]
		[JsonProperty("tenant_uuid")]
		public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();
		
		[Alias("smart_group_uuid")]
		[ProtoBuf.ProtoMemberAttribute(2, Name="smart_group_uuid")]
		[JsonProperty("smart_group_uuid")]
		public string SerializedSmartGroupUuid { get; set; } = DefaultValue.For<string>();
		
		[Alias("name")]
		[ProtoBuf.ProtoMemberAttribute(3, Name="name")]
		[JsonProperty("name")]
		public string Name { get; set; } = DefaultValue.For<string>();
		
		[Alias("rule")]
		[ProtoBuf.ProtoMemberAttribute(4, Name="rule")]
		[JsonProperty("rule")]
		public string Rule { get; set; } = DefaultValue.For<string>();
		
		/// <summary>
		/// Field number 5 and the name parent_organization_groups fix how this list appears on the
		/// wire and in JSON.
		/// </summary>
		[Alias("parent_organization_groups")]
		[ProtoBuf.ProtoMemberAttribute(5, Name="parent_organization_groups")]
		[JsonProperty("parent_organization_groups")]
		public List<string> SerializedParentOrganizationGroups { get; set; } = new List<string>();
	}
}
#pragma warning restore 1591
