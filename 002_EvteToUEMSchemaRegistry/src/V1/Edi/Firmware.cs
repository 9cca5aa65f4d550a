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
    /// Load information about device and firmware capabilities.
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = @"V1_Edi_Firmware")]
    [Alias("edi.firmware", SchemaUri = "avro://edi/firmware")]
    public sealed class Firmware 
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
        /// Denotes what OEM management system is available
        /// </summary>
        [Alias("platform_role")]
        [global::ProtoBuf.ProtoMember(2, Name = @"platform_role")]
        [Newtonsoft.Json.JsonProperty("platform_role")]
        public string PlatformRole { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Denotes the type of firmware that the device is running
        /// </summary>
        [Alias("firmware_type")]
        [global::ProtoBuf.ProtoMember(3, Name = @"firmware_type")]
        [Newtonsoft.Json.JsonProperty("firmware_type")]
        public string FirmwareType { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Denotes whether UEFI Secure Boot is enabled
        /// </summary>
        [Alias("secure_boot")]
        [global::ProtoBuf.ProtoMember(4, Name = @"secure_boot")]
        [Newtonsoft.Json.JsonProperty("secure_boot")]
        public string SecureBoot { get; set; } =
            DefaultValue.For<string>();

    }
}
