/*
 * Holds firmware version and carrier values for a device as five optional strings. They are mapped
 * to snake_case JSON names and to protobuf tags 1 to 5, in declaration order. There are no
 * conversions or checks.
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
	[Alias("device.efota", SchemaUri = "avro://device/efota")]
	[ProtoContract(Name = @"V1_Device_Efota")]
	public sealed partial class Efota
	{
		[Alias("carrier_code")]
		[ProtoMember(1, Name = @"carrier_code")]
		[JsonProperty("carrier_code", Required = Required.Default)]
		public string? CarrierCode { get; set; } = default;

		/// <summary>
		/// These versions stay plain strings, unlike CustomAttribute's versions. No parsing into
		/// System.Version happens, and any text round-trips unchanged.
		/// </summary>
		[Alias("applied_fota_version")]
		[ProtoMember(2, Name = @"applied_fota_version")]
		[JsonProperty("applied_fota_version", Required = Required.Default)]
		public string? AppliedFotaVersion { get; set; } = default;

		[Alias("current_fota_version")]
		[ProtoMember(3, Name = @"current_fota_version")]
		[JsonProperty("current_fota_version", Required = Required.Default)]
		public string? CurrentFotaVersion { get; set; } = default;

		[Alias("firmware_type")]
		[ProtoMember(4, Name = @"firmware_type")]
		[JsonProperty("firmware_type", Required = Required.Default)]
		public string? FirmwareType { get; set; } = default;

		/// <summary>
		/// Tag 5 is the last one used. protobuf-net skips tags it does not know when reading, so a
		/// reader built from this class ignores any newer tag 6.
		/// </summary>
		[Alias("corp_id")]
		[ProtoMember(5, Name = @"corp_id")]
		[JsonProperty("corp_id", Required = Required.Default)]
		public string? CorpId { get; set; } = default;
	}
}
#pragma warning restore CS1591, CS0612
