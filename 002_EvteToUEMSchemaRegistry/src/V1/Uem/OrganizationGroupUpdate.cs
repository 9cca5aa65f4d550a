/*
 * Update event for one organization group in a tenant: two UUIDs plus the attribute changes
 * applied. The UUIDs are serialized as strings under protobuf tags 1 and 2 and their snake_case
 * JSON keys. Guid views over them convert on every access and add no state of their own.
 */
#nullable enable
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.organization_group_update", SchemaUri="avro://uem/organization_group_update")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_OrganizationGroupUpdate")]
    public sealed class OrganizationGroupUpdate {
        /// <summary>
        /// Tags 1 to 3 are the wire identity of these fields. Reassigning them would make existing
        /// payloads decode into the wrong properties.
        /// </summary>
        [Alias("tenant_uuid")]
        [global::ProtoBuf.ProtoMember(1, Name = @"tenant_uuid")]
        [global::Newtonsoft.Json.JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

        /// <summary>
        /// It is not serialized, since it has JsonIgnore and no ProtoMember. Only
        /// SerializedTenantUuid is sent.
        /// </summary>
        [JsonIgnore]
        public Guid TenantUuid {
            // If the stored string does not yield a Guid, so FromSerializedUuid returns null,
            // DefaultValue.For<Guid>() is returned instead.
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid) ?? DefaultValue.For<Guid>();
            set => SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        [Alias("organization_group_uuid")]
        [global::ProtoBuf.ProtoMember(2, Name = @"organization_group_uuid")]
        [global::Newtonsoft.Json.JsonProperty("organization_group_uuid")]
        public string SerializedOrganizationGroupUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid OrganizationGroupUuid {
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedOrganizationGroupUuid) ?? DefaultValue.For<Guid>();
            // The assignment writes ToSerializedUuid's output into
            // SerializedOrganizationGroupUuid, or DefaultValue.For<string>() when that output is
            // null.
            set => SerializedOrganizationGroupUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        /// <summary>
        /// The list is created empty, so an update without changes still has a non-null list, and
        /// entries can be added straight away.
        /// </summary>
        [Alias("changes")]
        [global::ProtoBuf.ProtoMember(3, Name = @"changes")]
        [global::Newtonsoft.Json.JsonProperty("changes")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Event.AttributeChange> Changes { get; set; } = new();

    }
}
