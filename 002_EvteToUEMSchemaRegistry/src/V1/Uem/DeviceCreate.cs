using System.CodeDom.Compiler;
using System.Collections.Immutable;
using System.Resources;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Avro;
using Avro.Specific;

using ProtoBuf;

using EvteTo.UEM.SchemaRegistry;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
	[ProtoContract(Name = "V1_Uem_DeviceCreate")]
	[Alias("uem.device_create", SchemaUri = "avro://uem/device_create")]
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	public sealed class DeviceCreate
	{
		#region Serialized properties

		[Alias("device")]
		[JsonProperty("device")]
		[ProtoMember(1, Name = "device")]
		public Device Device { get; set; } = DefaultValue.For<Device>();

		#endregion
	}
}
