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
    /// Drivers running on the device.
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = @"V1_Edi_Driver")]
    [Alias("edi.driver", SchemaUri = "avro://edi/driver")]
    public sealed class Driver 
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

        [Newtonsoft.Json.JsonIgnore]
        public global::System.DateTimeOffset Date
        {
            get => ConvertUemLogicalType.FromSerializedUnixEpoch(SerializedDate)
                ?? DefaultValue.For<global::System.DateTimeOffset>();

            set => this.SerializedDate = 
                ConvertUemLogicalType.ToSerializedUnixEpoch(value)
                    ?? DefaultValue.For<long>();
        }

        [Newtonsoft.Json.JsonIgnore]
        public int Signed
        {
            get => ConvertUemLogicalType.FromSerializedIntBoolean(SerializedSigned)
                ?? DefaultValue.For<int>();

            set => this.SerializedSigned = 
                ConvertUemLogicalType.ToSerializedIntBoolean(value)
                    ?? DefaultValue.For<bool>();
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
        /// Firmware/device tracking id
        /// </summary>
        [Alias("device_id")]
        [global::ProtoBuf.ProtoMember(2, Name = @"device_id")]
        [Newtonsoft.Json.JsonProperty("device_id")]
        public string DeviceId { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Device name
        /// </summary>
        [Alias("device_name")]
        [global::ProtoBuf.ProtoMember(3, Name = @"device_name")]
        [Newtonsoft.Json.JsonProperty("device_name")]
        public string DeviceName { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Driver version
        /// </summary>
        [Alias("version")]
        [global::ProtoBuf.ProtoMember(4, Name = @"version")]
        [Newtonsoft.Json.JsonProperty("version")]
        public string SerializedVersion { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Device setup class GUID
        /// </summary>
        [Alias("class")]
        [global::ProtoBuf.ProtoMember(5, Name = @"class")]
        [Newtonsoft.Json.JsonProperty("class")]
        public string Class { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Driver Support information
        /// </summary>
        [Alias("property_file")]
        [global::ProtoBuf.ProtoMember(6, Name = @"property_file")]
        [Newtonsoft.Json.JsonProperty("property_file")]
        public string PropertyFile { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Driver Provider Name
        /// </summary>
        [Alias("provider")]
        [global::ProtoBuf.ProtoMember(7, Name = @"provider")]
        [Newtonsoft.Json.JsonProperty("provider")]
        public string Provider { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Driver manufacturer
        /// </summary>
        [Alias("manufacturer")]
        [global::ProtoBuf.ProtoMember(8, Name = @"manufacturer")]
        [Newtonsoft.Json.JsonProperty("manufacturer")]
        public string Manufacturer { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Driver key name
        /// </summary>
        [Alias("driver_key")]
        [global::ProtoBuf.ProtoMember(9, Name = @"driver_key")]
        [Newtonsoft.Json.JsonProperty("driver_key")]
        public string DriverKey { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Driver installation date
        /// </summary>
        [Alias("date")]
        [global::ProtoBuf.ProtoMember(10, Name = @"date")]
        [Newtonsoft.Json.JsonProperty("date")]
        public long SerializedDate { get; set; } =
            DefaultValue.For<long>();

        /// <summary>
        /// Driver signed flag
        /// </summary>
        [Alias("signed")]
        [global::ProtoBuf.ProtoMember(11, Name = @"signed")]
        [Newtonsoft.Json.JsonProperty("signed")]
        public bool SerializedSigned { get; set; } =
            DefaultValue.For<bool>();

    }
}
