using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Resources;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

using Avro;
using Avro.Specific;

using ProtoBuf;

using EvteTo.UEM.SchemaRegistry;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
	[ProtoContract(Name = "V1_Uem_DeviceSmartGroupMembership")]
	[Alias("uem.device_smart_group_membership", SchemaUri = "avro://uem/device_smart_group_membership")]
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	public sealed class DeviceSmartGroupMembership
	{
		#region Serialized properties

		[Alias("tenant_uuid")]
		[JsonProperty("tenant_uuid")]
		[ProtoMember(1, Name = "tenant_uuid")]
		public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

		[Alias("device_uuid")]
		[JsonProperty("device_uuid")]
		[ProtoMember(2, Name = "device_uuid")]
		public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

		[Alias("channel_uuid")]
		[JsonProperty("channel_uuid")]
		[ProtoMember(3, Name = "channel_uuid")]
		public string SerializedChannelUuid { get; set; } = DefaultValue.For<string>();

		[Alias("smart_group_uuids")]
		[JsonProperty("smart_group_uuids")]
		[ProtoMember(4, Name = "smart_group_uuids")]
		public List<string> SerializedSmartGroupUuids { get; set; } = new List<string>();

		#endregion

		#region Public members

		[JsonIgnore]
		public Guid TenantUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid) ?? DefaultValue.For<Guid>();
			set => SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[JsonIgnore]
		public Guid DeviceUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedDeviceUuid) ?? DefaultValue.For<Guid>();
			set => SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[JsonIgnore]
		public Guid ChannelUuid
		{
			get => ConvertUemLogicalType.FromSerializedUuid(SerializedChannelUuid) ?? DefaultValue.For<Guid>();
			set => SerializedChannelUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
		}

		[JsonIgnore]
		public ImmutableArray<Guid> SmartGroupUuids
		{
			get => SerializedSmartGroupUuids.Select(val => ConvertUemLogicalType.FromSerializedUuid(val) ?? DefaultValue.For<Guid>()).ToImmutableArray();
			set => SerializedSmartGroupUuids = value.Select(val => ConvertUemLogicalType.ToSerializedUuid(val) ?? DefaultValue.For<string>()).ToList();
		}

		#endregion
	}
}
