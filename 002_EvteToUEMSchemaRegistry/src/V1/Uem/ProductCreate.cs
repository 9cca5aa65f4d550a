/*
 * Event message carrying one Product record, registered as uem.product_create, with a single field
 * serialized the same way by protobuf-net and Newtonsoft.Json.
 */
#nullable enable
#pragma warning disable 1591
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.product_create", SchemaUri="avro://uem/product_create")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_ProductCreate")]
    public sealed class ProductCreate { 
        /// <summary>
        /// This is protobuf tag 1, under the JSON key "product". It starts from
        /// DefaultValue.For&lt;Product&gt;() rather than being left unassigned.
        /// </summary>
        [Alias("product")]
        [global::ProtoBuf.ProtoMember(1, Name = @"product")]
        [global::Newtonsoft.Json.JsonProperty("product")]
        public Product Product { get; set; } = DefaultValue.For<Product>();

    }
}
