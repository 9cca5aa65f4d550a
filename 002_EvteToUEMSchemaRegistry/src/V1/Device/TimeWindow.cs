using System;
using System.CodeDom.Compiler;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("device.time_window", SchemaUri = "avro://device/time_window")]
	[ProtoContract(Name = "V1_Device_TimeWindow")]
	public sealed class TimeWindow
	{
		[JsonIgnore]
		public Guid Uuid
		{
			get
			{
				Guid? result = ConvertUemLogicalType.FromSerializedUuid(this.SerializedUuid);
				return result.HasValue ? result.GetValueOrDefault() : DefaultValue.For<Guid>();
			}
			set
			{
				this.SerializedUuid = (ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>());
			}
		}

		[JsonIgnore]
		public DateTimeOffset LastUpdatedOn
		{
			get
			{
				DateTimeOffset? result = ConvertUemLogicalType.FromSerializedIso8601(this.SerializedLastUpdatedOn);
				return result.HasValue ? result.GetValueOrDefault() : DefaultValue.For<DateTimeOffset>();
			}
			set
			{
				this.SerializedLastUpdatedOn = (ConvertUemLogicalType.ToSerializedIso8601(value) ?? DefaultValue.For<string>());
			}
		}

		[Alias("uuid")]
		[JsonProperty("uuid")]
		[ProtoMember(1, Name = "uuid")]
		public string SerializedUuid { get; set; } = DefaultValue.For<string>();

		[Alias("version")]
		[JsonProperty("version")]
		[ProtoMember(2, Name = "version")]
		public string Version { get; set; } = DefaultValue.For<string>();

		[Alias("status")]
		[JsonProperty("status")]
		[ProtoMember(3, Name = "status")]
		public string Status { get; set; } = DefaultValue.For<string>();

		[Alias("last_updated_on")]
		[JsonProperty("last_updated_on")]
		[ProtoMember(4, Name = "last_updated_on")]
		public string SerializedLastUpdatedOn { get; set; } = DefaultValue.For<string>();
	}
}
