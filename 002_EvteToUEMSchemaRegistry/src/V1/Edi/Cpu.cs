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
    /// Load information about the machine CPUs.
    /// </summary>
    [GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoBuf.ProtoContract(Name = @"V1_Edi_Cpu")]
    [Alias("edi.cpu", SchemaUri = "avro://edi/cpu")]
    public sealed class Cpu 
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
        [Alias("cpu_id")]
        [global::ProtoBuf.ProtoMember(2, Name = @"cpu_id")]
        [Newtonsoft.Json.JsonProperty("cpu_id")]
        public string CpuId { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Type/description of the CPU
        /// </summary>
        [Alias("cpu_type")]
        [global::ProtoBuf.ProtoMember(3, Name = @"cpu_type")]
        [Newtonsoft.Json.JsonProperty("cpu_type")]
        public string CpuType { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Model name
        /// </summary>
        [Alias("model")]
        [global::ProtoBuf.ProtoMember(4, Name = @"model")]
        [Newtonsoft.Json.JsonProperty("model")]
        public string Model { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Manufacturer
        /// </summary>
        [Alias("manufacturer")]
        [global::ProtoBuf.ProtoMember(5, Name = @"manufacturer")]
        [Newtonsoft.Json.JsonProperty("manufacturer")]
        public string Manufacturer { get; set; } =
            DefaultValue.For<string>();

        /// <summary>
        /// Dual, Quad, etc
        /// </summary>
        [Alias("cores")]
        [global::ProtoBuf.ProtoMember(6, Name = @"cores")]
        [Newtonsoft.Json.JsonProperty("cores")]
        public long Cores { get; set; } =
            DefaultValue.For<long>();

        /// <summary>
        /// Virtual CPUs providing hyper-threading
        /// </summary>
        [Alias("v_cpus")]
        [global::ProtoBuf.ProtoMember(7, Name = @"v_cpus")]
        [Newtonsoft.Json.JsonProperty("v_cpus")]
        public long VCpus { get; set; } =
            DefaultValue.For<long>();

        /// <summary>
        /// CPU architecture (x86, x64, etc)
        /// </summary>
        [Alias("address_width")]
        [global::ProtoBuf.ProtoMember(8, Name = @"address_width")]
        [Newtonsoft.Json.JsonProperty("address_width")]
        public long AddressWidth { get; set; } =
            DefaultValue.For<long>();

        /// <summary>
        /// Clock speed
        /// </summary>
        [Alias("clock_speed")]
        [global::ProtoBuf.ProtoMember(9, Name = @"clock_speed")]
        [Newtonsoft.Json.JsonProperty("clock_speed")]
        public long ClockSpeed { get; set; } =
            DefaultValue.For<long>();

        /// <summary>
        /// Max clock speed
        /// </summary>
        [Alias("max_clock_speed")]
        [global::ProtoBuf.ProtoMember(10, Name = @"max_clock_speed")]
        [Newtonsoft.Json.JsonProperty("max_clock_speed")]
        public long MaxClockSpeed { get; set; } =
            DefaultValue.For<long>();

        /// <summary>
        /// CPU socket this CPU is plugged into
        /// </summary>
        [Alias("socket_designation")]
        [global::ProtoBuf.ProtoMember(11, Name = @"socket_designation")]
        [Newtonsoft.Json.JsonProperty("socket_designation")]
        public string SocketDesignation { get; set; } =
            DefaultValue.For<string>();

    }
}
