using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Rps
{
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[ProtoContract(Name = "V1_Rps_AdminAction")]
	[Alias("rps.admin_action", SchemaUri = "avro://rps/admin_action")]
	public sealed class AdminAction
	{
		[Alias("action_type")]
		[ProtoMember(1, Name = "action_type")]
		[JsonProperty("action_type")]
		public string ActionType { get; set; } = DefaultValue.For<string>();

		[Alias("notify_device")]
		[ProtoMember(2, Name = "notify_device")]
		[JsonProperty("notify_device")]
		public bool NotifyDevice { get; set; }

		[Alias("payload")]
		[ProtoMember(3, Name = "payload")]
		[JsonProperty("payload")]
		public Dictionary<string, string?> Payload { get; set; } = new Dictionary<string, string?>();
	}
}
