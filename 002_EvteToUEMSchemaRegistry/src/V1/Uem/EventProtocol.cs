using System;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("uem.event_protocol", SchemaUri = "avro://uem/event_protocol")]
	[ProtoContract(Name = "V1_Uem_EventProtocol")]
	public sealed class EventProtocol
	{
		public async Task<object> GetPayloadAsync(ISerializerFactory<EventProtocol.SupportedPayloadFormat> serializerFactory)
		{
			return await serializerFactory.GetDeserialize(this.PayloadSchemaName, this.PayloadFormat)(this.Payload).ConfigureAwait(false);
		}

		public async Task SetPayloadAsync<T>(T value, ISerializerFactory<EventProtocol.SupportedPayloadFormat> serializerFactory)
		{
			AliasAttribute aliasAttribute = typeof(T).GetCustomAttribute<AliasAttribute>();
			if (aliasAttribute == null)
			{
				throw new ArgumentException("Type parameter '" + typeof(T).FullName + "' does not have 'AliasAttribute'.");
			}
			this.PayloadSchemaName = aliasAttribute.Value;
			byte[] serializeTask = await serializerFactory.GetSerialize<T>(this.PayloadFormat)(value).ConfigureAwait(false);
			this.Payload = serializeTask;
		}

		[JsonIgnore]
		public Guid TenantUuid
		{
			get
			{
				Guid? result = ConvertUemLogicalType.FromSerializedUuid(this.SerializedTenantUuid);
				return result.HasValue ? result.GetValueOrDefault() : DefaultValue.For<Guid>();
			}
			set
			{
				this.SerializedTenantUuid = (ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
			}
		}

		[JsonIgnore]
		public Guid CorrelationId
		{
			get
			{
				Guid? result = ConvertUemLogicalType.FromSerializedUuid(this.SerializedCorrelationId);
				return result.HasValue ? result.GetValueOrDefault() : DefaultValue.For<Guid>();
			}
			set
			{
				this.SerializedCorrelationId = (ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
			}
		}

		[JsonIgnore]
		public DateTimeOffset TimeStamp
		{
			get
			{
				DateTimeOffset? result = ConvertUemLogicalType.FromSerializedIso8601(this.SerializedTimeStamp);
				return result.HasValue ? result.GetValueOrDefault() : DefaultValue.For<DateTimeOffset>();
			}
			set
			{
				this.SerializedTimeStamp = (ConvertUemLogicalType.ToSerializedIso8601(value) ?? DefaultValue.For<string>());
			}
		}

		[Alias("tenant_uuid")]
		[JsonProperty("tenant_uuid")]
		[ProtoMember(1, Name = "tenant_uuid")]
		public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

		[Alias("correlation_id")]
		[JsonProperty("correlation_id")]
		[ProtoMember(2, Name = "correlation_id")]
		public string SerializedCorrelationId { get; set; } = DefaultValue.For<string>();

		[Alias("time_stamp")]
		[JsonProperty("time_stamp")]
		[ProtoMember(3, Name = "time_stamp")]
		public string SerializedTimeStamp { get; set; } = DefaultValue.For<string>();

		[Alias("payload_schema_name")]
		[JsonProperty("payload_schema_name")]
		[ProtoMember(4, Name = "payload_schema_name")]
		public string PayloadSchemaName { get; set; } = DefaultValue.For<string>();

		[Alias("payload_format")]
		[JsonProperty("payload_format")]
		[ProtoMember(5, Name = "payload_format")]
		public EventProtocol.SupportedPayloadFormat PayloadFormat { get; set; } = DefaultValue.For<EventProtocol.SupportedPayloadFormat>();

		[Alias("payload")]
		[JsonProperty("payload")]
		[ProtoMember(6, Name = "payload")]
		public byte[] Payload { get; set; } = DefaultValue.For<byte[]>();

		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = "V1_Uem_EventProtocol_SupportedPayloadFormat")]
		[JsonConverter(typeof(StringEnumConverter))]
		public enum SupportedPayloadFormat
		{
			// PROTOBUF
			PROTOBUF,
			// JSON
			JSON
		}
	}
}
