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
    /// Load information about the device's disks.
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = @"V1_Edi_Disk")]
    [Alias("edi.disk", SchemaUri = "avro://edi/disk")]
    public sealed class Disk 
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
        [Alias("id")]
        [global::ProtoBuf.ProtoMember(2, Name = @"id")]
        [Newtonsoft.Json.JsonProperty("id")]
        public string Id { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Disk number
        /// </summary>
        [Alias("disk_index")]
        [global::ProtoBuf.ProtoMember(3, Name = @"disk_index")]
        [Newtonsoft.Json.JsonProperty("disk_index")]
        public string DiskIndex { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Interface type (IDE, SATA, SCSI, etc)
        /// </summary>
        [Alias("interface_type")]
        [global::ProtoBuf.ProtoMember(4, Name = @"interface_type")]
        [Newtonsoft.Json.JsonProperty("interface_type")]
        public string InterfaceType { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Size (bytes)
        /// </summary>
        [Alias("size")]
        [global::ProtoBuf.ProtoMember(5, Name = @"size")]
        [Newtonsoft.Json.JsonProperty("size")]
        public long Size { get; set; }

        /// <summary>
        /// Number of partitions
        /// </summary>
        [Alias("partitions")]
        [global::ProtoBuf.ProtoMember(6, Name = @"partitions")]
        [Newtonsoft.Json.JsonProperty("partitions")]
        public long Partitions { get; set; } =
            DefaultValue.For<long>();

        /// <summary>
        /// Manufacturer
        /// </summary>
        [Alias("manufacturer")]
        [global::ProtoBuf.ProtoMember(7, Name = @"manufacturer")]
        [Newtonsoft.Json.JsonProperty("manufacturer")]
        public string Manufacturer { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Model
        /// </summary>
        [Alias("model")]
        [global::ProtoBuf.ProtoMember(8, Name = @"model")]
        [Newtonsoft.Json.JsonProperty("model")]
        public string Model { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Description
        /// </summary>
        [Alias("description")]
        [global::ProtoBuf.ProtoMember(9, Name = @"description")]
        [Newtonsoft.Json.JsonProperty("description")]
        public string Description { get; set; } =
            DefaultValue.For<string>();

    }
}
