using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Rps
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[ProtoContract(Name = "V1_Rps_PartnerService")]
	[Alias("rps.partner_service", SchemaUri = "avro://rps/partner_service")]
	public sealed class PartnerService
	{
		[Alias("name")]
		[ProtoMember(1, Name = "name")]
		[JsonProperty("name")]
		public string Name { get; set; } = DefaultValue.For<string>();

		[Alias("uuid")]
		[ProtoMember(2, Name = "uuid")]
		[JsonProperty("uuid")]
		public string SerializedUuid { get; set; } = DefaultValue.For<string>();

		[Alias("description")]
		[ProtoMember(3, Name = "description")]
		[JsonProperty("description")]
		public string? Description { get; set; }

		[Alias("type")]
		[ProtoMember(4, Name = "type")]
		[JsonProperty("type")]
		public PartnerServiceTypes Type { get; set; } = DefaultValue.For<PartnerServiceTypes>();

		[Alias("service_status")]
		[ProtoMember(5, Name = "service_status")]
		[JsonProperty("service_status")]
		public ServiceStatuses ServiceStatus { get; set; } = DefaultValue.For<ServiceStatuses>();

		[Alias("oauth_client_id")]
		[ProtoMember(6, Name = "oauth_client_id")]
		[JsonProperty("oauth_client_id")]
		public string? OauthClientId { get; set; }

		[Alias("supported_device_types")]
		[ProtoMember(7, Name = "supported_device_types")]
		[JsonProperty("supported_device_types")]
		public List<string> SupportedDeviceTypes { get; set; } = new List<string>();

		[JsonIgnore]
		public Guid Uuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedUuid) ?? DefaultValue.For<Guid>();
			set => SerializedUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}
		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = "V1_Rps_PartnerService_PartnerServiceTypes")]
		[JsonConverter(typeof(StringEnumConverter))]
		public enum PartnerServiceTypes
		{
			DEDICATED = 0,
			SHARED = 1,
		}

		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = "V1_Rps_PartnerService_ServiceStatuses")]
		[JsonConverter(typeof(StringEnumConverter))]
		public enum ServiceStatuses
		{
			DEVELOPMENT = 0,
			TESTING = 1,
			SNEAK_PEEK = 2,
			ROLLOUT = 3,
			PRODUCTION = 4,
		}
	}
}
