/*
 * Models one named custom attribute value for a device, carried as JSON and protobuf. The four
 * identifying strings are non-nullable and start from DefaultValue.For<string>(). The two version
 * fields are stored as optional strings and exposed as System.Version through
 * ConvertUemLogicalType, which converts on each access.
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
using static EvteTo.UEM.SchemaRegistry.V1.Device.EventAction;
using static EvteTo.UEM.SchemaRegistry.V1.Device.FileAction;

namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
	[global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	[Alias("device.custom_attribute", SchemaUri = "avro://device/custom_attribute")]
	[ProtoContract(Name = @"V1_Device_CustomAttribute")]
	public sealed partial class CustomAttribute
	{
		/// <summary>
		/// Declared as a non-nullable string, but Required.Default enforces nothing. JSON null can
		/// still set null here, and a missing property leaves the initial value in place.
		/// </summary>
		[Alias("application_group_name")]
		[ProtoMember(1, Name = @"application_group_name")]
		[JsonProperty("application_group_name", Required = Required.Default)]
		public string ApplicationGroupName { get; set; } = DefaultValue.For<string>();

		[Alias("name")]
		[ProtoMember(2, Name = @"name")]
		[JsonProperty("name", Required = Required.Default)]
		public string Name { get; set; } = DefaultValue.For<string>();

		[Alias("value")]
		[ProtoMember(3, Name = @"value")]
		[JsonProperty("value", Required = Required.Default)]
		public string Value { get; set; } = DefaultValue.For<string>();

		[Alias("source")]
		[ProtoMember(4, Name = @"source")]
		[JsonProperty("source", Required = Required.Default)]
		public string Source { get; set; } = DefaultValue.For<string>();

		[Alias("agent_version")]
		[ProtoMember(5, Name = @"agent_version")]
		[JsonProperty("agent_version", Required = Required.Default)]
		public string? SerializedAgentVersion { get; set; } = default;

		/// <summary>
		/// Computed on every read from SerializedAgentVersion, so that string is the single stored
		/// value. JsonIgnore and the absence of a ProtoMember keep this property out of both
		/// formats.
		/// </summary>
		[JsonIgnore]
		public global::System.Version? AgentVersion
		{
			get => ConvertUemLogicalType.FromSerializedVersion(SerializedAgentVersion);
			set => SerializedAgentVersion = ConvertUemLogicalType.ToSerializedVersion(value);
		}

		[Alias("oem_build_version")]
		[ProtoMember(6, Name = @"oem_build_version")]
		[JsonProperty("oem_build_version", Required = Required.Default)]
		public string? SerializedOemBuildVersion { get; set; } = default;

		/// <summary>
		/// Works like AgentVersion, over SerializedOemBuildVersion.
		/// </summary>
		[JsonIgnore]
		public global::System.Version? OemBuildVersion
		{
			get => ConvertUemLogicalType.FromSerializedVersion(SerializedOemBuildVersion);
			set => SerializedOemBuildVersion = ConvertUemLogicalType.ToSerializedVersion(value);
		}
	}
}
#pragma warning restore CS1591, CS0612
