/*
 * Event message carrying one OrganizationGroup record, registered as uem.organization_group_create
 * with an Avro schema URI, and sent as a single field through both protobuf-net and
 * Newtonsoft.Json.
 */
#nullable enable
#pragma warning disable 1591
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.organization_group_create", SchemaUri="avro://uem/organization_group_create")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_OrganizationGroupCreate")]
    public sealed class OrganizationGroupCreate { 
        /// <summary>
        /// This is protobuf tag 1, under the JSON key "organization_group". It is preset from
        /// DefaultValue.For&lt;OrganizationGroup&gt;() instead of being left unassigned.
        /// </summary>
        [Alias("organization_group")]
        [global::ProtoBuf.ProtoMember(1, Name = @"organization_group")]
        [global::Newtonsoft.Json.JsonProperty("organization_group")]
        public OrganizationGroup OrganizationGroup { get; set; } = DefaultValue.For<OrganizationGroup>();

    }
}
