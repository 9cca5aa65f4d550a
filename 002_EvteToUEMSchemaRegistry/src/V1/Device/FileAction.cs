/*
 * Records one file action with the same shape as EventAction: a UUID stored as a string with a
 * Guid view, an int version and a status. Its StatusOptions is a separate enum with the same
 * member names and values. The two enums are not interchangeable as types, even though their wire
 * numbers match.
 */
#pragma warning disable CS1591, CS0612

using Avro.Specific;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;
using System;
using System.Collections.Immutable;
using static EvteTo.UEM.SchemaRegistry.V1.Device.CellInformation;
using static EvteTo.UEM.SchemaRegistry.V1.Device.Certificate;
using static EvteTo.UEM.SchemaRegistry.V1.Device.CustomAttribute;
using static EvteTo.UEM.SchemaRegistry.V1.Device.EventAction;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
	[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("device.file_action", SchemaUri = "avro://device/file_action")]
	[ProtoContract(Name = @"V1_Device_FileAction")]
	public sealed partial class FileAction
	{
		[Alias("uuid")]
		[ProtoMember(1, Name = @"uuid")]
		[JsonProperty("uuid", Required = Required.Default)]
		public string SerializedUuid { get; set; } = DefaultValue.For<string>();

		[JsonIgnore]
		public Guid Uuid
		{
			// A null from either conversion is replaced with the DefaultValue.For fallback. This
			// keeps Uuid a non-nullable Guid and SerializedUuid a non-nullable string.
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedUuid) ?? DefaultValue.For<Guid>();
			set => SerializedUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[Alias("version")]
		[ProtoMember(2, Name = @"version")]
		[JsonProperty("version", Required = Required.Default)]
		public int Version { get; set; } = DefaultValue.For<int>();

		[Alias("status")]
		[ProtoMember(3, Name = @"status")]
		[JsonProperty("status", Required = Required.Default)]
		public StatusOptions Status { get; set; } = DefaultValue.For<StatusOptions>();

		[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = @"V1_Device_FileAction_StatusOptions")]
		[JsonConverter(typeof(StringEnumConverter))]
		public enum StatusOptions
		{
			/// <summary>
			/// JSON writes these by name, such as "CONFIRMED_INSTALL", and protobuf by number, 2
			/// for that member. Both names and numbers are part of the wire contract.
			/// </summary>
			PENDING_INSTALL = 0,
			UNCONFIRMED_INSTALL = 1,
			CONFIRMED_INSTALL = 2,
			PENDING_REMOVAL = 3,
			UNCONFIRMED_REMOVAL = 4,
			CONFIRMED_REMOVAL = 5,
			PENDING_INFORMATION = 6

		}
	}
}
#pragma warning restore CS1591, CS0612
