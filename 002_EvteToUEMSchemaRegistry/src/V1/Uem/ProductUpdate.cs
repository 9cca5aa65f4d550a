/*
 * Update event for one product in a tenant: two UUIDs and a list of attribute changes. The UUIDs
 * are serialized as strings under protobuf tags 1 and 2. Each has a Guid view that converts on
 * every access. The change list travels as tag 3.
 */
#nullable enable
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.product_update", SchemaUri="avro://uem/product_update")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_ProductUpdate")]
    public sealed class ProductUpdate {
        /// <summary>
        /// Protobuf decodes by tag number, so tags 1 to 3 must keep their values for existing
        /// payloads to stay readable.
        /// </summary>
        [Alias("tenant_uuid")]
        [global::ProtoBuf.ProtoMember(1, Name = @"tenant_uuid")]
        [global::Newtonsoft.Json.JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

        /// <summary>
        /// Neither serializer sees this property, since it is marked JsonIgnore and carries no
        /// ProtoMember.
        /// </summary>
        [JsonIgnore]
        public Guid TenantUuid {
            // If FromSerializedUuid returns null for the stored string, the result is
            // DefaultValue.For<Guid>().
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid) ?? DefaultValue.For<Guid>();
            set => SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        [Alias("product_uuid")]
        [global::ProtoBuf.ProtoMember(2, Name = @"product_uuid")]
        [global::Newtonsoft.Json.JsonProperty("product_uuid")]
        public string SerializedProductUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid ProductUuid {
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedProductUuid) ?? DefaultValue.For<Guid>();
            // The setter stores ToSerializedUuid's result, or DefaultValue.For<string>() when that
            // is null.
            set => SerializedProductUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        /// <summary>
        /// The list is initialized empty rather than null, so AttributeChange entries can be added
        /// without allocating it first.
        /// </summary>
        [Alias("changes")]
        [global::ProtoBuf.ProtoMember(3, Name = @"changes")]
        [global::Newtonsoft.Json.JsonProperty("changes")]
        public List<global::EvteTo.UEM.SchemaRegistry.V1.Event.AttributeChange> Changes { get; set; } = new();

    }
}
