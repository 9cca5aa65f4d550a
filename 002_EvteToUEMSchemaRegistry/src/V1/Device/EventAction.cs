/*
 * Records one action's identifier, version number and status, carried as JSON and protobuf. The
 * identifier is stored as the string SerializedUuid and exposed as a Guid through
 * ConvertUemLogicalType. Both conversions fall back to DefaultValue.For, so neither the Guid view
 * nor the string becomes null.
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
using static EvteTo.UEM.SchemaRegistry.V1.Device.FileAction;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
	[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("device.event_action", SchemaUri = "avro://device/event_action")]
	[ProtoContract(Name = @"V1_Device_EventAction")]
	public sealed partial class EventAction
	{
		[Alias("uuid")]
		[ProtoMember(1, Name = @"uuid")]
		[JsonProperty("uuid", Required = Required.Default)]
		public string SerializedUuid { get; set; } = DefaultValue.For<string>();

		/// <summary>
		/// When FromSerializedUuid returns null, the ?? returns DefaultValue.For&lt;Guid&gt;(), so
		/// callers of this property see that fallback rather than null.
		/// </summary>
		[JsonIgnore]
		public Guid Uuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedUuid) ?? DefaultValue.For<Guid>();
			set => SerializedUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[Alias("version")]
		[ProtoMember(2, Name = @"version")]
		[JsonProperty("version", Required = Required.Default)]
		public int Version { get; set; } = DefaultValue.For<int>();

		/// <summary>
		/// Inside this class, StatusOptions means EventAction.StatusOptions. The nested type is
		/// found before the one brought in by using static FileAction.
		/// </summary>
		[Alias("status")]
		[ProtoMember(3, Name = @"status")]
		[JsonProperty("status", Required = Required.Default)]
		public StatusOptions Status { get; set; } = DefaultValue.For<StatusOptions>();

		[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
		[ProtoContract(Name = @"V1_Device_EventAction_StatusOptions")]
		[JsonConverter(typeof(StringEnumConverter))]
		public enum StatusOptions
		{
			/// <summary>
			/// Zero is what default(StatusOptions) yields, and protobuf carries these numbers, so
			/// they must stay fixed.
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
