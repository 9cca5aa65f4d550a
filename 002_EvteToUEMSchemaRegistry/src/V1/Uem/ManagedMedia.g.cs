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
	
	[Alias("uem.managed_media", SchemaUri = "avro://uem/managed_media"), ProtoContract(Name = "V1_Uem_ManagedMedia")]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	public sealed class ManagedMedia
	{			
	
		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		[ProtoContract(Name = "V1_Uem_ManagedMedia_MediaKindOptions")]
		 [System.CodeDom.Compiler.GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		 public enum MediaKindOptions: int
		 {
			UNKNOWN = 0,
			EPUB = 1,
			IBOOKS = 2,
			PDF = 3
		 }
		
		[JsonProperty("device_uuid")]
		[Alias("device_uuid"), ProtoMember(1, Name = "device_uuid")]
		
		public String SerializedDeviceUuid { get; set; }
		
		[JsonProperty("channel_uuid")]
		[Alias("channel_uuid"), ProtoMember(2, Name = "channel_uuid")]
		
		public String SerializedChannelUuid { get; set; }
		
		[JsonProperty("tenant_uuid")]
		[Alias("tenant_uuid"), ProtoMember(3, Name = "tenant_uuid")]
		
		public String SerializedTenantUuid { get; set; }
		
		[JsonProperty("itunes_store_identifier")]
		[Alias("itunes_store_identifier"), ProtoMember(4, Name = "itunes_store_identifier")]
		
		public String ItunesStoreIdentifier { get; set; }
		
		[JsonProperty("persistent_identifier")]
		[Alias("persistent_identifier"), ProtoMember(5, Name = "persistent_identifier")]
		
		public String PersistentIdentifier { get; set; }
		
		[JsonProperty("kind")]
		[Alias("kind"), ProtoMember(6, Name = "kind")]
		
		public MediaKindOptions? Kind { get; set; }
		
		[JsonProperty("version")]
		[Alias("version"), ProtoMember(7, Name = "version")]
		
		public String Version { get; set; }
		
		[JsonProperty("author")]
		[Alias("author"), ProtoMember(8, Name = "author")]
		
		public String Author { get; set; }
		
		[JsonProperty("title")]
		[Alias("title"), ProtoMember(9, Name = "title")]
		
		public String Title { get; set; }
		
		[JsonProperty("installation_status")]
		[Alias("installation_status"), ProtoMember(10, Name = "installation_status")]
		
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
