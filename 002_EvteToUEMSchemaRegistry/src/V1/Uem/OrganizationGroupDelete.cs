/*
 * Delete event identifying a tenant and an organization group by UUID. Each UUID lives only in a
 * string property, which is the form both serializers use. A paired Guid property converts that
 * string on each read and write, so the two views cannot diverge.
 */
#nullable enable
#pragma warning disable 1591
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.organization_group_delete", SchemaUri="avro://uem/organization_group_delete")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_OrganizationGroupDelete")]
    public sealed class OrganizationGroupDelete {
        /// <summary>
        /// Protobuf payloads locate fields by tag number, so tags 1 and 2 must not be renumbered
        /// once messages exist.
        /// </summary>
        [Alias("tenant_uuid")]
        [global::ProtoBuf.ProtoMember(1, Name = @"tenant_uuid")]
        [global::Newtonsoft.Json.JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

        /// <summary>
        /// This property is excluded from JSON by JsonIgnore and from protobuf because it has no
        /// ProtoMember.
        /// </summary>
        [JsonIgnore]
        public Guid TenantUuid {
            // When FromSerializedUuid returns null for the current string, the getter returns
            // DefaultValue.For<Guid>().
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
            // Setting the Guid replaces SerializedOrganizationGroupUuid with the converted string,
            // or with DefaultValue.For<string>() if conversion returns null.
            set => SerializedOrganizationGroupUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

    }
}
