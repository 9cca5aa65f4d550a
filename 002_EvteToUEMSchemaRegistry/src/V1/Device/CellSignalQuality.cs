/*
 * Carries one cellular signal reading as six optional integers. Each is mapped to a snake_case
 * JSON name and to a protobuf tag from 1 to 6, in declaration order. Any field can be null, which
 * JSON writes as null and protobuf leaves out of the stream.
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
	[Alias("device.cell_signal_quality", SchemaUri = "avro://device/cell_signal_quality")]
	[ProtoContract(Name = @"V1_Device_CellSignalQuality")]
	public sealed partial class CellSignalQuality
	{
		/// <summary>
		/// protobuf-net writes int as a plain varint, so a negative value such as -1 takes ten
		/// bytes on the wire, while 0 to 127 take one.
		/// </summary>
		[Alias("bit_error_rate")]
		[ProtoMember(1, Name = @"bit_error_rate")]
		[JsonProperty("bit_error_rate", Required = Required.Default)]
		public int? BitErrorRate { get; set; } = default;

		[Alias("high_signal_strength")]
		[ProtoMember(2, Name = @"high_signal_strength")]
		[JsonProperty("high_signal_strength", Required = Required.Default)]
		public int? HighSignalStrength { get; set; } = default;

		/// <summary>
		/// No range is enforced on any of these fields; any int, or null, is stored as given.
		/// </summary>
		[Alias("low_signal_strength")]
		[ProtoMember(3, Name = @"low_signal_strength")]
		[JsonProperty("low_signal_strength", Required = Required.Default)]
		public int? LowSignalStrength { get; set; } = default;

		[Alias("maximum_signal_strength")]
		[ProtoMember(4, Name = @"maximum_signal_strength")]
		[JsonProperty("maximum_signal_strength", Required = Required.Default)]
		public int? MaximumSignalStrength { get; set; } = default;

		[Alias("minimum_signal_strength")]
		[ProtoMember(5, Name = @"minimum_signal_strength")]
		[JsonProperty("minimum_signal_strength", Required = Required.Default)]
		public int? MinimumSignalStrength { get; set; } = default;

		/// <summary>
		/// Nothing ties SignalStrength to the minimum and maximum fields; each value travels on its
		/// own.
		/// </summary>
		[Alias("signal_strength")]
		[ProtoMember(6, Name = @"signal_strength")]
		[JsonProperty("signal_strength", Required = Required.Default)]
		public int? SignalStrength { get; set; } = default;
	}
}
#pragma warning restore CS1591, CS0612
