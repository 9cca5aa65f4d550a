using System.CodeDom.Compiler;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Event
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[ProtoContract(Name = "V1_Event_AttributeChange")]
	[Alias("event.attribute_change", SchemaUri = "avro://event/attribute_change")]
	public sealed class AttributeChange
	{
		[Alias("attribute_reference")]
		[ProtoMember(1, Name = "attribute_reference")]
		[JsonProperty("attribute_reference")]
		public string AttributeReference { get; set; } = DefaultValue.For<string>();

		[Alias("change_type")]
		[ProtoMember(2, Name = "change_type")]
		[JsonProperty("change_type")]
		public SupportedChangeType ChangeType { get; set; } = DefaultValue.For<SupportedChangeType>();

		[Alias("value")]
		[ProtoMember(3, Name = "value")]
		[JsonProperty("value")]
		public byte[]? Value { get; set; } = DefaultValue.For<byte[]>();

		[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = "V1_Event_AttributeChange_SupportedChangeType")]
		[JsonConverter(typeof(StringEnumConverter))]
		public enum SupportedChangeType
		{
			CREATE = 0,
			UPDATE = 1,
			DELETE = 2,
		}
	}
}
