/*
 * Delete event naming one tenant and one admin by UUID. Each UUID is held only as a string, and
 * that string is what both serializers read and write. The Guid property beside it is a converting
 * view with no storage of its own, so reads and writes of either form act on the same string.
 */
#nullable enable
#pragma warning disable 1591
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.admin_user_delete", SchemaUri="avro://uem/admin_user_delete")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_AdminUserDelete")]
    public sealed class AdminUserDelete {
        /// <summary>
        /// Protobuf identifies fields by tag number, not name, so tags 1 and 2 here must stay fixed
        /// for existing payloads to keep decoding.
        /// </summary>
        [Alias("tenant_uuid")]
        [global::ProtoBuf.ProtoMember(1, Name = @"tenant_uuid")]
        [global::Newtonsoft.Json.JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

        /// <summary>
        /// JsonIgnore keeps this view out of JSON, and the lack of a ProtoMember keeps it out of
        /// protobuf output.
        /// </summary>
        [JsonIgnore]
        public Guid TenantUuid {
            // If FromSerializedUuid yields null for the stored string, the getter returns
            // DefaultValue.For<Guid>() instead.
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid) ?? DefaultValue.For<Guid>();
            set => SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        [Alias("admin_uuid")]
        [global::ProtoBuf.ProtoMember(2, Name = @"admin_uuid")]
        [global::Newtonsoft.Json.JsonProperty("admin_uuid")]
        public string SerializedAdminUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid AdminUuid {
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedAdminUuid) ?? DefaultValue.For<Guid>();
            // Setting AdminUuid overwrites SerializedAdminUuid. Reading it back goes through
            // FromSerializedUuid on that new string.
            set => SerializedAdminUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

    }
}
