namespace EvteTo.UEM.SchemaRegistry.V1.Edi
{
    using Avro;
    using global::System;
    using global::System.CodeDom.Compiler;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::Newtonsoft.Json;

    /// <summary>
    /// Load information about browser extensions
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = @"V1_Edi_BrowserExtension")]
    [Alias("edi.browser_extension", SchemaUri = "avro://edi/browser_extension")]
    public sealed class BrowserExtension 
    {
        [Newtonsoft.Json.JsonIgnore]
        public global::System.Guid DeviceUuid
        {
            get => ConvertUemLogicalType.FromSerializedUuid(this.SerializedDeviceUuid)
                ?? DefaultValue.For<global::System.Guid>();

            set => this.SerializedDeviceUuid = 
                ConvertUemLogicalType.ToSerializedUuid(value)
                    ?? DefaultValue.For<string>();
        }

        [Newtonsoft.Json.JsonIgnore]
        public global::System.Version Version
        {
            get => ConvertUemLogicalType.FromSerializedVersion(this.SerializedVersion)
                ?? DefaultValue.For<global::System.Version>();

            set => this.SerializedVersion = 
                ConvertUemLogicalType.ToSerializedVersion(value)
                    ?? DefaultValue.For<string>();
        }

        /// <summary>
        /// Device UUID
        /// </summary>
        [Alias("device_uuid")]
        [global::ProtoBuf.ProtoMember(1, Name = @"device_uuid")]
        [Newtonsoft.Json.JsonProperty("device_uuid")]
        public string SerializedDeviceUuid { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Browser Name (Chrome, Internet Explorer, etc.)
        /// </summary>
        [Alias("browser_name")]
        [global::ProtoBuf.ProtoMember(2, Name = @"browser_name")]
        [Newtonsoft.Json.JsonProperty("browser_name")]
        public string BrowserName { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Extension name as identified by the browser
        /// </summary>
        [Alias("extension_name")]
        [global::ProtoBuf.ProtoMember(3, Name = @"extension_name")]
        [Newtonsoft.Json.JsonProperty("extension_name")]
        public string ExtensionName { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Extension Version
        /// </summary>
        [Alias("version")]
        [global::ProtoBuf.ProtoMember(4, Name = @"version")]
        [Newtonsoft.Json.JsonProperty("version")]
        public string SerializedVersion { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Extension description
        /// </summary>
        [Alias("description")]
        [global::ProtoBuf.ProtoMember(5, Name = @"description")]
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; } =
            DefaultValue.For<string>();

    }
}
