/*
 * Event message carrying one AdminUser record, registered under the alias uem.admin_user_create,
 * with a single field that protobuf-net and Newtonsoft.Json both read and write.
 */
#nullable enable
#pragma warning disable 1591
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.admin_user_create", SchemaUri="avro://uem/admin_user_create")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_AdminUserCreate")]
    public sealed class AdminUserCreate { 
        /// <summary>
        /// The field is protobuf tag 1 and JSON key "admin". It starts from
        /// DefaultValue.For&lt;AdminUser&gt;() rather than being left unset.
        /// </summary>
        [Alias("admin")]
        [global::ProtoBuf.ProtoMember(1, Name = @"admin")]
        [global::Newtonsoft.Json.JsonProperty("admin")]
        public AdminUser Admin { get; set; } = DefaultValue.For<AdminUser>();

    }
}
