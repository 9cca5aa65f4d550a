#pragma warning disable 1591

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
	using global::System;
	using Newtonsoft.Json;
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("uem.product", SchemaUri="avro://uem/product")]
	[global::ProtoBuf.ProtoContractAttribute(Name="V1_Uem_Product")]
	public sealed class Product {
		[JsonIgnore]
		public global::System.Guid Uuid {
			get {
				return ( ConvertUemLogicalType.FromSerializedUuid(this.SerializedUuid) ?? DefaultValue.For<global::System.Guid>());
			}
			set {
				this.SerializedUuid = ( ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
			}
		}
		
		[Alias("activation_date")]
		[ProtoBuf.ProtoMemberAttribute(6, Name="activation_date")]
		[JsonProperty("activation_date")]
		public string ActivationDate { get; set; }
		
		[Alias("uuid")]
		[ProtoBuf.ProtoMemberAttribute(1, Name="uuid")]
		[JsonProperty("uuid")]
		public string SerializedUuid { get; set; } = DefaultValue.For<string>();
		
		[Alias("version")]
		[ProtoBuf.ProtoMemberAttribute(2, Name="version")]
		[JsonProperty("version")]
		public int Version { get; set; } = DefaultValue.For<int>();
		
		[Alias("is_active")]
		[ProtoBuf.ProtoMemberAttribute(3, Name="is_active")]
		[JsonProperty("is_active")]
		public bool IsActive { get; set; } = DefaultValue.For<bool>();
		
		[Alias("name")]
		[ProtoBuf.ProtoMemberAttribute(4, Name="name")]
		[JsonProperty("name")]
		public string Name { get; set; } = DefaultValue.For<string>();
		
		[Alias("deployment_type")]
		[ProtoBuf.ProtoMemberAttribute(5, Name="deployment_type")]
		[JsonProperty("deployment_type")]
		public Product.DeploymentOptions DeploymentType { get; set; } = DefaultValue.For<Product.DeploymentOptions>();
		
		[System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[global::ProtoBuf.ProtoContractAttribute(Name="V1_Uem_Product_DeploymentOptions")]
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public enum DeploymentOptions {
			
			REQUIRED,
			
			ELECTIVE,
		}
	}
}
#pragma warning restore 1591
