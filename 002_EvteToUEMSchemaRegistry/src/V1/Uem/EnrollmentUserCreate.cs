/*
 * Event message wrapping one EnrollmentUser record, registered as uem.enrollment_user_create, with
 * a single field serialized identically by protobuf-net and Newtonsoft.Json.
 */
#nullable enable
#pragma warning disable 1591
using System.ComponentModel;
using Newtonsoft.Json;
using ProtoBuf;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem {
    [Alias("uem.enrollment_user_create", SchemaUri="avro://uem/enrollment_user_create")]
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [global::ProtoBuf.ProtoContract(Name = @"V1_Uem_EnrollmentUserCreate")]
    public sealed class EnrollmentUserCreate { 
        /// <summary>
        /// This is protobuf tag 1, under the JSON key "enrollment_user". Its initial value comes
        /// from DefaultValue.For&lt;EnrollmentUser&gt;().
        /// </summary>
        [Alias("enrollment_user")]
        [global::ProtoBuf.ProtoMember(1, Name = @"enrollment_user")]
        [global::Newtonsoft.Json.JsonProperty("enrollment_user")]
        public EnrollmentUser EnrollmentUser { get; set; } = DefaultValue.For<EnrollmentUser>();

    }
}
