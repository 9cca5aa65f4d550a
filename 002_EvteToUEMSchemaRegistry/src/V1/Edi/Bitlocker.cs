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
    /// Information about the device's BitLocker configuration.
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = @"V1_Edi_Bitlocker")]
    [Alias("edi.bitlocker", SchemaUri = "avro://edi/bitlocker")]
    public sealed class Bitlocker 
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
        /// Unique identifier
        /// </summary>
        [Alias("device_id")]
        [global::ProtoBuf.ProtoMember(2, Name = @"device_id")]
        [Newtonsoft.Json.JsonProperty("device_id")]
        public string DeviceId { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Drive being protected
        /// </summary>
        [Alias("drive")]
        [global::ProtoBuf.ProtoMember(3, Name = @"drive")]
        [Newtonsoft.Json.JsonProperty("drive")]
        public string Drive { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Whether the drive is protected
        /// </summary>
        [Alias("protection_status")]
        [global::ProtoBuf.ProtoMember(4, Name = @"protection_status")]
        [Newtonsoft.Json.JsonProperty("protection_status")]
        public string ProtectionStatus { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// BitLocker encryption method
        /// </summary>
        [Alias("encryption_method")]
        [global::ProtoBuf.ProtoMember(5, Name = @"encryption_method")]
        [Newtonsoft.Json.JsonProperty("encryption_method")]
        public string EncryptionMethod { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// BitLocker version
        /// </summary>
        [Alias("version")]
        [global::ProtoBuf.ProtoMember(6, Name = @"version")]
        [Newtonsoft.Json.JsonProperty("version")]
        public string Version { get; set; } =
            DefaultValue.For<string>();

    }
}
