/*
 * Update event for one device in a tenant. It carries tenant, device and channel UUIDs, a
 * free-form channel context string and a list of attribute changes, under protobuf tags 1 to 5
 * with matching snake_case JSON keys. Each UUID exists as a serialized string plus an ignored Guid
 * view that converts on every get and set. Only the strings and the list are written out.
 */
#nullable enable
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.device_update", SchemaUri="avro://uem/device_update")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_DeviceUpdate")]
    public sealed class DeviceUpdate {
        /// <summary>
        /// Tag numbers 1 to 5 identify fields in protobuf payloads. Renumbering them would make
        /// stored or in-flight messages decode into the wrong fields.
        /// </summary>
        [Alias("tenant_uuid")]
        [global::ProtoBuf.ProtoMember(1, Name = @"tenant_uuid")]
        [global::Newtonsoft.Json.JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

        /// <summary>
        /// This view is skipped by both serializers: JSON ignores it, and protobuf-net sees no
        /// ProtoMember on it.
        /// </summary>
        [JsonIgnore]
        public Guid TenantUuid {
            // When FromSerializedUuid gives null for the current string, the getter falls back to
            // DefaultValue.For<Guid>().
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid) ?? DefaultValue.For<Guid>();
            set => SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        [Alias("device_uuid")]
        [global::ProtoBuf.ProtoMember(2, Name = @"device_uuid")]
        [global::Newtonsoft.Json.JsonProperty("device_uuid")]
        public string SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid DeviceUuid {
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedDeviceUuid) ?? DefaultValue.For<Guid>();
            // Assigning a Guid replaces SerializedDeviceUuid with ToSerializedUuid's result, or
            // with DefaultValue.For<string>() when that result is null.
            set => SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        [Alias("channel_uuid")]
        [global::ProtoBuf.ProtoMember(3, Name = @"channel_uuid")]
        [global::Newtonsoft.Json.JsonProperty("channel_uuid")]
        public string SerializedChannelUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid ChannelUuid {
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedChannelUuid) ?? DefaultValue.For<Guid>();
            set => SerializedChannelUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        /// <summary>
        /// Unlike the three UUID fields, ChannelContext is a plain string with no Guid view and no
        /// conversion.
        /// </summary>
        [Alias("channel_context")]
        [global::ProtoBuf.ProtoMember(4, Name = @"channel_context")]
        [global::Newtonsoft.Json.JsonProperty("channel_context")]
        public string ChannelContext { get; set; } = DefaultValue.For<string>();

        /// <summary>
        /// Initialized to an empty list, so an update with no changes serializes an empty
        /// collection rather than relying on a null check.
        /// </summary>
        [Alias("changes")]
        [global::ProtoBuf.ProtoMember(5, Name = @"changes")]
        [global::Newtonsoft.Json.JsonProperty("changes")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Event.AttributeChange> Changes { get; set; } = new();

    }
}
