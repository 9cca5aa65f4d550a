/*
 * Describes one managed license entry for a device for JSON and protobuf serialization. It holds
 * the bundle identifier the license belongs to, a content identifier, an expiry string and an
 * installation status.
 */
namespace EvteTo.UEM.SchemaRegistry.V1.Device
{
    [global::System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [Alias(@"device.managed_license", SchemaUri = @"avro://device/managed_license")]
    [global::ProtoBuf.ProtoContractAttribute(Name = @"V1_Device_ManagedLicense")]
    public sealed class ManagedLicense
    {
        /// <summary>
        /// Protobuf numbers do not follow declaration order: BundleIdentifier is field 2 and
        /// LicenseContentIdentifier is field 1. The number, not the position, identifies a member,
        /// so reordering declarations is harmless but swapping numbers is not.
        /// </summary>
        [Alias(@"bundle_identifier")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("bundle_identifier")]
        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired = false, Name = @"bundle_identifier")]
        public string BundleIdentifier { get; set; } = DefaultValue.For<string>();

        [Alias(@"license_content_identifier")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("license_content_identifier")]
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired = false, Name = @"license_content_identifier")]
        public string LicenseContentIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// Expiry stays raw text with no conversion to a date, so any string is accepted.
        /// </summary>
        [Alias(@"expiry")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("expiry")]
        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired = false, Name = @"expiry")]
        public string Expiry
        {
            get;
            set;
        }

        [Alias(@"status")]
        [global::Newtonsoft.Json.JsonPropertyAttribute("status")]
        [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired = false, Name = @"status")]
        public global::EvteTo.UEM.SchemaRegistry.V1.Uem.ApplicationInstallationStatus Status
        {
            get;
            set;
        }
    }
}
