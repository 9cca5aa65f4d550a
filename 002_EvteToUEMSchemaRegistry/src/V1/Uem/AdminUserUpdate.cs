/*
 * Update event for one admin in one tenant, carrying the two UUIDs plus a list of attribute
 * changes. The UUIDs travel as strings under protobuf tags 1 and 2 and the JSON keys shown. The
 * Guid properties convert to and from those strings on every access and never cache a value.
 */
#nullable enable
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.admin_user_update", SchemaUri="avro://uem/admin_user_update")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_AdminUserUpdate")]
    public sealed class AdminUserUpdate {
        [Alias("tenant_uuid")]
        [global::ProtoBuf.ProtoMember(1, Name = @"tenant_uuid")]
        [global::Newtonsoft.Json.JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

        /// <summary>
        /// This property has no ProtoMember and is marked JsonIgnore, so neither serializer emits
        /// it. Only SerializedTenantUuid reaches the wire.
        /// </summary>
        [JsonIgnore]
        public Guid TenantUuid {
            // A string that FromSerializedUuid turns into null reads as DefaultValue.For<Guid>()
            // rather than throwing.
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid) ?? DefaultValue.For<Guid>();
            // If ToSerializedUuid returns null, the stored string becomes
            // DefaultValue.For<string>().
            set => SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        [Alias("admin_uuid")]
        [global::ProtoBuf.ProtoMember(2, Name = @"admin_uuid")]
        [global::Newtonsoft.Json.JsonProperty("admin_uuid")]
        public string SerializedAdminUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid AdminUuid {
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedAdminUuid) ?? DefaultValue.For<Guid>();
            set => SerializedAdminUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        /// <summary>
        /// The list starts empty rather than null, so callers can append AttributeChange items from
        /// the V1.Event namespace without creating it first.
        /// </summary>
        [Alias("changes")]
        [global::ProtoBuf.ProtoMember(3, Name = @"changes")]
        [global::Newtonsoft.Json.JsonProperty("changes")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Event.AttributeChange> Changes { get; set; } = new();

    }
}
