/*
 * Holds one script record as a data contract for Newtonsoft JSON and protobuf-net, keeping every
 * value on the wire as a string or nullable int. Typed Guid and DateTimeOffset views sit over the
 * Serialized* strings: they are JsonIgnore and carry no ProtoMember, so neither serializer sees
 * them. They only read and write those strings through ConvertUemLogicalType, so setting a typed
 * property changes what gets serialized.
 */
#pragma warning disable 1591

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
	using global::System;
	using Newtonsoft.Json;
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("uem.script", SchemaUri="avro://uem/script")]
	[global::ProtoBuf.ProtoContractAttribute(Name="V1_Uem_Script")]
	public sealed class Script {
		/// <summary>
		/// Returns FromSerializedUuid's result unchanged, so a null from the conversion reaches the
		/// caller; Uuid below substitutes a default instead.
		/// </summary>
		[JsonIgnore]
		public global::System.Guid? TenantUuid {
			get {
				return ConvertUemLogicalType.FromSerializedUuid(this.SerializedTenantUuid);
			}
			set {
				this.SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value);
			}
		}
		
		/// <summary>
		/// Non-nullable view: when conversion yields null, the getter returns
		/// DefaultValue.For&lt;Guid&gt;() and the setter stores DefaultValue.For&lt;string&gt;(),
		/// so reading never gives null.
		/// </summary>
		[JsonIgnore]
		public global::System.Guid Uuid {
			get {
				return ( ConvertUemLogicalType.FromSerializedUuid(this.SerializedUuid) ?? DefaultValue.For<global::System.Guid>());
			}
			set {
				this.SerializedUuid = ( ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
			}
		}
		
		/// <summary>
		/// Stored only as the ISO 8601 string, so a value read back is whatever
		/// FromSerializedIso8601 parses from that string; ModifiedAt works the same way.
		/// </summary>
		[JsonIgnore]
		public global::System.DateTimeOffset? LastExecutedAt {
			get {
				return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedLastExecutedAt);
			}
			set {
				this.SerializedLastExecutedAt = ConvertUemLogicalType.ToSerializedIso8601(value);
			}
		}
		
		[JsonIgnore]
		public global::System.DateTimeOffset? ModifiedAt {
			get {
				return ConvertUemLogicalType.FromSerializedIso8601(this.SerializedModifiedAt);
			}
			set {
				this.SerializedModifiedAt = ConvertUemLogicalType.ToSerializedIso8601(value);
			}
		}
		
		/// <summary>
		/// Protobuf field numbers 1 to 9 set the wire layout; reordering declarations is harmless,
		/// but renumbering breaks reading data written earlier.
		/// </summary>
		[Alias("tenant_uuid")]
		[ProtoBuf.ProtoMemberAttribute(1, Name="tenant_uuid")]
		[JsonProperty("tenant_uuid")]
		public string SerializedTenantUuid { get; set; }
		
		/// <summary>
		/// Only SerializedUuid has an initializer; the other string fields start as null.
		/// </summary>
		[Alias("uuid")]
		[ProtoBuf.ProtoMemberAttribute(2, Name="uuid")]
		[JsonProperty("uuid")]
		public string SerializedUuid { get; set; } = DefaultValue.For<string>();
		
		[Alias("version")]
		[ProtoBuf.ProtoMemberAttribute(3, Name="version")]
		[JsonProperty("version")]
		public string Version { get; set; }
		
		[Alias("name")]
		[ProtoBuf.ProtoMemberAttribute(4, Name="name")]
		[JsonProperty("name")]
		public string Name { get; set; }
		
		/// <summary>
		/// Nullable ints keep an absent value distinct from 0.
		/// </summary>
		[Alias("return_code")]
		[ProtoBuf.ProtoMemberAttribute(5, Name="return_code")]
		[JsonProperty("return_code")]
		public int? ReturnCode { get; set; }
		
		[Alias("execution_time")]
		[ProtoBuf.ProtoMemberAttribute(6, Name="execution_time")]
		[JsonProperty("execution_time")]
		public int? ExecutionTime { get; set; }
		
		[Alias("last_executed_at")]
		[ProtoBuf.ProtoMemberAttribute(7, Name="last_executed_at")]
		[JsonProperty("last_executed_at")]
		public string SerializedLastExecutedAt { get; set; }
		
		[Alias("status")]
		[ProtoBuf.ProtoMemberAttribute(8, Name="status")]
		[JsonProperty("status")]
		public string Status { get; set; }
		
		[Alias("modified_at")]
		[ProtoBuf.ProtoMemberAttribute(9, Name="modified_at")]
		[JsonProperty("modified_at")]
		public string SerializedModifiedAt { get; set; }
	}
}
#pragma warning restore 1591
