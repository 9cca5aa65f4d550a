/*
 * Pairs an application's bundle identifier with a free-form Data string for JSON and protobuf
 * serialization, using fields 1 and 2.
 */
namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [Alias(@"device.managed_application_feedback", SchemaUri = @"avro://device/managed_application_feedback")]
    [global::ProtoBuf.ProtoContractAttribute(Name = @"V1_Device_ManagedApplicationFeedback")]
    public sealed class ManagedApplicationFeedback
    {
        /// <summary>
        /// BundleIdentifier starts from DefaultValue.For&lt;string&gt;(), while Data has no
        /// initializer and starts null.
        /// </summary>
        [Alias(@"bundle_identifier")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("bundle_identifier")]
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = @"bundle_identifier")]
        public string BundleIdentifier { get; set; } = DefaultValue.For<string>();

        /// <summary>
        /// Data is an opaque string that this class neither parses nor checks.
        /// </summary>
        [Alias(@"data")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("data")]
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name = @"data")]
        public string Data
        {
            get;
            set;
        }
    }
}
