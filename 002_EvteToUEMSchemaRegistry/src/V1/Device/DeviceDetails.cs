/*
 * Holds identifying details of one device for JSON and protobuf, including a list of cellular
 * identities that each carry one IMEI. The list is the only member that starts non-null. The
 * scalar fields start null and stay null when a message leaves them out.
 */
#pragma warning disable CS1591, CS0612

using Avro.Specific;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;
using System.Collections.Generic;
using System.Collections.Immutable;
using static EvteTo.UEM.SchemaRegistry.V1.Device.CellInformation;
using static EvteTo.UEM.SchemaRegistry.V1.Device.Certificate;
using static EvteTo.UEM.SchemaRegistry.V1.Device.CustomAttribute;
using static EvteTo.UEM.SchemaRegistry.V1.Device.EventAction;
using static EvteTo.UEM.SchemaRegistry.V1.Device.FileAction;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
	[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("device.device_details", SchemaUri = "avro://device/device_details")]
	[ProtoContract(Name = @"V1_Device_DeviceDetails")]
	public sealed partial class DeviceDetails
	{
		/// <summary>
		/// A long, so protobuf-net writes it as a 64-bit varint: a value up to 127 takes one byte,
		/// and 128 takes two.
		/// </summary>
		[Alias("licensing_info")]
		[ProtoMember(1, Name = @"licensing_info")]
		[JsonProperty("licensing_info", Required = Required.Default)]
		public long? LicensingInfo { get; set; } = default;

		[Alias("os_edition")]
		[ProtoMember(2, Name = @"os_edition")]
		[JsonProperty("os_edition", Required = Required.Default)]
		public long? OsEdition { get; set; } = default;

		[Alias("os_platform")]
		[ProtoMember(3, Name = @"os_platform")]
		[JsonProperty("os_platform", Required = Required.Default)]
		public string? OsPlatform { get; set; } = default;

		[Alias("device_name")]
		[ProtoMember(4, Name = @"device_name")]
		[JsonProperty("device_name", Required = Required.Default)]
		public string? DeviceName { get; set; } = default;

		[Alias("device_model")]
		[ProtoMember(5, Name = @"device_model")]
		[JsonProperty("device_model", Required = Required.Default)]
		public string? DeviceModel { get; set; } = default;

		/// <summary>
		/// Created empty with the instance, so code can add entries without a null check. By
		/// default, both Newtonsoft and protobuf-net add the items they read to this existing list.
		/// An instance reused for a second read therefore ends up holding both sets.
		/// </summary>
		[Alias("cellular_identities")]
		[ProtoMember(6, Name = @"cellular_identities")]
		[JsonProperty("cellular_identities", Required = Required.Default)]
		public List<CellularIdentitiesData> CellularIdentities { get; set; } = new List<CellularIdentitiesData>();

		[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = @"V1_Device_DeviceDetails_CellularIdentitiesData")]
		public sealed partial class CellularIdentitiesData
		{
			/// <summary>
			/// Tag 1 here belongs to CellularIdentitiesData and is separate from DeviceDetails' own
			/// tag 1.
			/// </summary>
			[Alias("imei")]
			[ProtoMember(1, Name = @"imei")]
			[JsonProperty("imei", Required = Required.Default)]
			public string? Imei { get; set; } = default;
		}
	}
}
#pragma warning restore CS1591, CS0612
