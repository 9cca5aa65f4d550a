/*
 * Delete event naming a tenant and an enrollment user by UUID. Each UUID is stored as a string
 * that the serializers read and write. A Guid property over each string converts on access and
 * holds no separate state, so both views always reflect the same data.
 */
#nullable enable
#pragma warning disable 1591
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.enrollment_user_delete", SchemaUri="avro://uem/enrollment_user_delete")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_EnrollmentUserDelete")]
    public sealed class EnrollmentUserDelete {
        /// <summary>
        /// Protobuf matches fields by tag, so tags 1 and 2 must stay unchanged for payloads written
        /// earlier to decode correctly.
        /// </summary>
        [Alias("tenant_uuid")]
        [global::ProtoBuf.ProtoMember(1, Name = @"tenant_uuid")]
        [global::Newtonsoft.Json.JsonProperty("tenant_uuid")]
        public string SerializedTenantUuid { get; set; } = DefaultValue.For<string>();

        /// <summary>
        /// JsonIgnore and the absence of ProtoMember keep this Guid view out of both serialized
        /// forms.
        /// </summary>
        [JsonIgnore]
        public Guid TenantUuid {
            // When the string does not convert, meaning FromSerializedUuid returns null, the
            // result is DefaultValue.For<Guid>().
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedTenantUuid) ?? DefaultValue.For<Guid>();
            set => SerializedTenantUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

        [Alias("enrollment_user_uuid")]
        [global::ProtoBuf.ProtoMember(2, Name = @"enrollment_user_uuid")]
        [global::Newtonsoft.Json.JsonProperty("enrollment_user_uuid")]
        public string SerializedEnrollmentUserUuid { get; set; } = DefaultValue.For<string>();

        [JsonIgnore]
        public Guid EnrollmentUserUuid {
            get => ConvertUemLogicalType.FromSerializedUuid(SerializedEnrollmentUserUuid) ?? DefaultValue.For<Guid>();
            // The setter writes through to SerializedEnrollmentUserUuid, substituting
            // DefaultValue.For<string>() when ToSerializedUuid returns null.
            set => SerializedEnrollmentUserUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }

    }
}
