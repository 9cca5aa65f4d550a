/*
 * Describes a certificate on a device for JSON and protobuf. The two timestamps are stored only as
 * the strings SerializedCreatedAt and SerializedUpdatedAt, which are what both formats carry.
 * CreatedAt and UpdatedAt are views over those strings. They convert through ConvertUemLogicalType
 * on every get and set and keep no value of their own.
 */
#pragma warning disable CS1591, CS0612

using Avro.Specific;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ProtoBuf;
using System;
using System.Collections.Immutable;
using static EvteTo.UEM.SchemaRegistry.V1.Device.CellInformation;
using static EvteTo.UEM.SchemaRegistry.V1.Device.CustomAttribute;
using static EvteTo.UEM.SchemaRegistry.V1.Device.EventAction;
using static EvteTo.UEM.SchemaRegistry.V1.Device.FileAction;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
	[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("device.certificate", SchemaUri = "avro://device/certificate")]
	[ProtoContract(Name = @"V1_Device_Certificate")]
	public sealed partial class Certificate
	{
		[Alias("common_name")]
		[ProtoMember(1, Name = @"common_name")]
		[JsonProperty("common_name", Required = Required.Default)]
		public string? CommonName { get; set; } = default;

		[Alias("thumbprint")]
		[ProtoMember(2, Name = @"thumbprint")]
		[JsonProperty("thumbprint", Required = Required.Default)]
		public string? Thumbprint { get; set; } = default;

		/// <summary>
		/// IsIdentity is a string, so JSON carries it as text and callers compare or parse it
		/// themselves.
		/// </summary>
		[Alias("is_identity")]
		[ProtoMember(3, Name = @"is_identity")]
		[JsonProperty("is_identity", Required = Required.Default)]
		public string? IsIdentity { get; set; } = default;

		[Alias("created_at")]
		[ProtoMember(4, Name = @"created_at")]
		[JsonProperty("created_at", Required = Required.Default)]
		public string? SerializedCreatedAt { get; set; } = default;

		/// <summary>
		/// JsonIgnore and the lack of a ProtoMember keep this out of both formats, so the value is
		/// written once, as created_at. Setting it replaces SerializedCreatedAt.
		/// </summary>
		[JsonIgnore]
		public DateTimeOffset? CreatedAt
		{
			get => ConvertUemLogicalType.FromSerializedIso8601(SerializedCreatedAt);
			set => SerializedCreatedAt = ConvertUemLogicalType.ToSerializedIso8601(value);
		}

		[Alias("updated_at")]
		[ProtoMember(5, Name = @"updated_at")]
		[JsonProperty("updated_at", Required = Required.Default)]
		public string? SerializedUpdatedAt { get; set; } = default;

		/// <summary>
		/// Same pattern as CreatedAt: each read re-parses SerializedUpdatedAt.
		/// </summary>
		[JsonIgnore]
		public DateTimeOffset? UpdatedAt
		{
			get => ConvertUemLogicalType.FromSerializedIso8601(SerializedUpdatedAt);
			set => SerializedUpdatedAt = ConvertUemLogicalType.ToSerializedIso8601(value);
		}
	}
}
#pragma warning restore CS1591, CS0612
