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
    /// Gathered metadata on installed applications.
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = @"V1_Edi_Application")]
    [Alias("edi.application", SchemaUri = "avro://edi/application")]
    public sealed class Application 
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
        /// Name
        /// </summary>
        [Alias("name")]
        [global::ProtoBuf.ProtoMember(2, Name = @"name")]
        [Newtonsoft.Json.JsonProperty("name")]
        public string Name { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Full name
        /// </summary>
        [Alias("full_name")]
        [global::ProtoBuf.ProtoMember(3, Name = @"full_name")]
        [Newtonsoft.Json.JsonProperty("full_name")]
        public string FullName { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Publisher
        /// </summary>
        [Alias("publisher")]
        [global::ProtoBuf.ProtoMember(4, Name = @"publisher")]
        [Newtonsoft.Json.JsonProperty("publisher")]
        public string Publisher { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Publisher ID
        /// </summary>
        [Alias("publisher_id")]
        [global::ProtoBuf.ProtoMember(5, Name = @"publisher_id")]
        [Newtonsoft.Json.JsonProperty("publisher_id")]
        public string PublisherId { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Version string
        /// </summary>
        [Alias("version")]
        [global::ProtoBuf.ProtoMember(6, Name = @"version")]
        [Newtonsoft.Json.JsonProperty("version")]
        public string SerializedVersion { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Application location
        /// </summary>
        [Alias("location")]
        [global::ProtoBuf.ProtoMember(7, Name = @"location")]
        [Newtonsoft.Json.JsonProperty("location")]
        public string Location { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Application architecture
        /// </summary>
        [Alias("architecture")]
        [global::ProtoBuf.ProtoMember(8, Name = @"architecture")]
        [Newtonsoft.Json.JsonProperty("architecture")]
        public string Architecture { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Whether this application is a framework
        /// </summary>
        [Alias("is_framework")]
        [global::ProtoBuf.ProtoMember(9, Name = @"is_framework")]
        [Newtonsoft.Json.JsonProperty("is_framework")]
        public bool IsFramework { get; set; } =
            DefaultValue.For<bool>();

        /// <summary>
        /// Application dependencies, as a dictionary of ApplicationId:Version. Serialized as a JSON string.
        /// </summary>
        [Alias("dependencies")]
        [global::ProtoBuf.ProtoMember(10, Name = @"dependencies")]
        [Newtonsoft.Json.JsonProperty("dependencies")]
        public string Dependencies { get; set; } =
            DefaultValue.For<string>();

    }
}
