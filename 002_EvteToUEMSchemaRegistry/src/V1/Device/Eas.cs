/*
 * Carries one email account's settings as four optional strings. Each has a snake_case JSON name
 * and a protobuf tag from 1 to 4, in declaration order.
 */
#pragma warning disable CS1591, CS0612

using Avro.Specific;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;
using System.Collections.Immutable;
using static EvteTo.UEM.SchemaRegistry.V1.Device.CellInformation;
using static EvteTo.UEM.SchemaRegistry.V1.Device.Certificate;
using static EvteTo.UEM.SchemaRegistry.V1.Device.CustomAttribute;
using static EvteTo.UEM.SchemaRegistry.V1.Device.EventAction;
using static EvteTo.UEM.SchemaRegistry.V1.Device.FileAction;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
	[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("device.eas", SchemaUri = "avro://device/eas")]
	[ProtoContract(Name = @"V1_Device_Eas")]
	public sealed partial class Eas
	{
		/// <summary>
		/// No format is checked: any string or null is stored as given, and null is left out of the
		/// protobuf stream.
		/// </summary>
		[Alias("email_address")]
		[ProtoMember(1, Name = @"email_address")]
		[JsonProperty("email_address", Required = Required.Default)]
		public string? EmailAddress { get; set; } = default;

		[Alias("domain")]
		[ProtoMember(2, Name = @"domain")]
		[JsonProperty("domain", Required = Required.Default)]
		public string? Domain { get; set; } = default;

		[Alias("email_host")]
		[ProtoMember(3, Name = @"email_host")]
		[JsonProperty("email_host", Required = Required.Default)]
		public string? EmailHost { get; set; } = default;

		/// <summary>
		/// Tag 4 is the highest used, so a new field takes 5 or above. Reusing a tag would make
		/// older data misread.
		/// </summary>
		[Alias("user_name")]
		[ProtoMember(4, Name = @"user_name")]
		[JsonProperty("user_name", Required = Required.Default)]
		public string? UserName { get; set; } = default;
	}
}
#pragma warning restore CS1591, CS0612
