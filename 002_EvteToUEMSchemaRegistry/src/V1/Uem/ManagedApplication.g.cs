#pragma warning disable 1591

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
	using System;
	using Avro;
	using Avro.Specific;
	using Avro.Generic;
	using Newtonsoft.Json;
	using EnsureThat;

	using ProtoBuf;
	
	[Alias("uem.managed_application", SchemaUri = "avro://uem/managed_application"), ProtoContract(Name = "V1_Uem_ManagedApplication")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	public sealed class ManagedApplication
	{			
	
		
		[JsonProperty("device_uuid")]
		[Alias("device_uuid"), ProtoMember(1, Name = "device_uuid")]
		
		public String SerializedDeviceUuid { get; set; }
		
		[JsonProperty("channel_uuid")]
		[Alias("channel_uuid"), ProtoMember(2, Name = "channel_uuid")]
		
		public String SerializedChannelUuid { get; set; }
		
		[JsonProperty("tenant_uuid")]
		[Alias("tenant_uuid"), ProtoMember(3, Name = "tenant_uuid")]
		
		public String SerializedTenantUuid { get; set; }
		
		[JsonProperty("bundle_identifier")]
		[Alias("bundle_identifier"), ProtoMember(4, Name = "bundle_identifier")]
		 public String BundleIdentifier { get; set; } = DefaultValue.For<String>();
		
		[JsonProperty("unused_redemption_code")]
		[Alias("unused_redemption_code"), ProtoMember(5, Name = "unused_redemption_code")]
		
		public String UnusedRedemptionCode { get; set; }
		
		[JsonProperty("management_flag")]
		[Alias("management_flag"), ProtoMember(6, Name = "management_flag")]
		
		public Int32? ManagementFlag { get; set; }
		
		[JsonProperty("has_feedback")]
		[Alias("has_feedback"), ProtoMember(7, Name = "has_feedback")]
		
		public Boolean? HasFeedback { get; set; }
		
		[JsonProperty("has_configuration")]
		[Alias("has_configuration"), ProtoMember(8, Name = "has_configuration")]
		
		public Boolean? HasConfiguration { get; set; }
		
		[JsonProperty("installation_status")]
		[Alias("installation_status"), ProtoMember(9, Name = "installation_status")]
		
		public ApplicationInstallationStatus InstallationStatus { get; set; }
		
		
		[JsonIgnore]
		public Guid? DeviceUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedDeviceUuid);
			set => SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(value);
		}
		
		[JsonIgnore]
		public Guid? ChannelUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedChannelUuid);
			set => SerializedChannelUuid = ConvertUemLogicalType.ToSerializedUuid(value);
		}
		
		[JsonIgnore]
		public Guid? TenantUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid);
			set => SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value);
		}
	}
}

#pragma warning restore 1591
