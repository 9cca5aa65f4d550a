/*
 * Delete event naming a tenant and a product by UUID. Each UUID is held only as a string that the
 * serializers read and write. A Guid property converts that string on every get and set, keeping
 * no copy of its own.
 */
#nullable enable
#pragma warning disable 1591
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.product_delete", SchemaUri="avro://uem/product_delete")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_ProductDelete")]
    public sealed class ProductDelete {
        /// <summary>
        /// Tags 1 and 2 identify these fields in protobuf payloads and must stay fixed for earlier
        /// messages to decode.
        /// </summary>
        [Alias("tenant_uuid")]
        [global::ProtoBuf.ProtoMember(1, Name = @"tenant_uuid")]
        [global::Newtonsoft.Json.JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

        /// <summary>
        /// JsonIgnore and the missing ProtoMember keep this Guid view out of both JSON and protobuf
        /// output.
        /// </summary>
        [JsonIgnore]
        public Guid TenantUuid {
            // A null from FromSerializedUuid is replaced by DefaultValue.For<Guid>(), so the
            // getter does not throw on an unconvertible string.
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
            // Assigning ProductUuid rewrites SerializedProductUuid, falling back to
            // DefaultValue.For<string>() when ToSerializedUuid returns null.
            set => SerializedProductUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

    }
}
