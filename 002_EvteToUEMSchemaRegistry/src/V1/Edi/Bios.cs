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
    /// Information about the device's BIOS.
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = @"V1_Edi_Bios")]
    [Alias("edi.bios", SchemaUri = "avro://edi/bios")]
    public sealed class Bios 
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
        /// Manufacturer
        /// </summary>
        [Alias("manufacturer")]
        [global::ProtoBuf.ProtoMember(3, Name = @"manufacturer")]
        [Newtonsoft.Json.JsonProperty("manufacturer")]
        public string Manufacturer { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Serial
        /// </summary>
        [Alias("serial")]
        [global::ProtoBuf.ProtoMember(4, Name = @"serial")]
        [Newtonsoft.Json.JsonProperty("serial")]
        public string Serial { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Version
        /// </summary>
        [Alias("version")]
        [global::ProtoBuf.ProtoMember(5, Name = @"version")]
        [Newtonsoft.Json.JsonProperty("version")]
        public string Version { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// BIOS release in the format MajorVersion.MinorVersion. e.g. BIOS Release 1.10 would contain 1.10
        /// </summary>
        [Alias("bios_version")]
        [global::ProtoBuf.ProtoMember(6, Name = @"bios_version")]
        [Newtonsoft.Json.JsonProperty("bios_version")]
        public string BiosVersion { get; set; } =
            DefaultValue.For<string>();

    }
}
