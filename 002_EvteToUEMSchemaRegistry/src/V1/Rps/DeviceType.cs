using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Rps
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[ProtoContract(Name = "V1_Rps_DeviceType")]
	[Alias("rps.device_type", SchemaUri = "avro://rps/device_type")]
	public sealed class DeviceType
	{
		[Alias("type_identifier")]
		[ProtoMember(1, Name = "type_identifier")]
		[JsonProperty("type_identifier")]
		public string TypeIdentifier { get; set; } = DefaultValue.For<string>();

		[Alias("display_name")]
		[ProtoMember(2, Name = "display_name")]
		[JsonProperty("display_name")]
		public string DisplayName { get; set; } = DefaultValue.For<string>();

		[Alias("icon_file_type")]
		[ProtoMember(3, Name = "icon_file_type")]
		[JsonProperty("icon_file_type")]
		public string IconFileType { get; set; } = DefaultValue.For<string>();

		[Alias("icon_path")]
		[ProtoMember(4, Name = "icon_path")]
		[JsonProperty("icon_path")]
		public string IconPath { get; set; } = DefaultValue.For<string>();

		[Alias("categories")]
		[ProtoMember(5, Name = "categories")]
		[JsonProperty("categories")]
		public List<string> Categories { get; set; } = new List<string>();

		[Alias("device_type_status")]
		[ProtoMember(6, Name = "device_type_status")]
		[JsonProperty("device_type_status")]
		public DeviceTypeStatuses DeviceTypeStatus { get; set; } = DefaultValue.For<DeviceTypeStatuses>();

		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = "V1_Rps_DeviceType_DeviceTypeStatuses")]
		[JsonConverter(typeof(StringEnumConverter))]
		public enum DeviceTypeStatuses
		{
			DEVELOPMENT = 0,
			TESTING = 1,
			SNEAK_PEEK = 2,
			ROLLOUT = 3,
			PRODUCTION = 4,
		}
	}
}
