using Avro;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel.DataAnnotations.Schema;
using ProtoBuf;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using IO = Avro.IO;

namespace EvteTo.UEM.SchemaRegistry.V1.Edi {
/// <summary>
/// Contains information about a device.
/// </summary>
[GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
[Alias("edi.system", SchemaUri = "avro://edi/system")]
[ProtoContractAttribute(Name = "V1_Edi_System")]
public sealed class System {
    /// <summary>
    /// UUID assigned to a device.
    /// </summary>
    [Alias("device_uuid")]
    [Newtonsoft.Json.JsonPropertyAttribute("device_uuid")]
    [ProtoMember(1, Name = "device_uuid")]
    public string @SerializedDeviceUuid { get; set; } = DefaultValue.For<string>();
    [Newtonsoft.Json.JsonIgnore]
    public global::System.Guid @DeviceUuid {
      get {
            var v = ConvertUemLogicalType.FromSerializedUuid(@SerializedDeviceUuid);
            if (v == null)
            {
                return DefaultValue.For<global::System.Guid>();
            }
            return v.GetValueOrDefault();
        }

        set {
            @SerializedDeviceUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }
    }

    /// <summary>
    /// UUID of the message.
    /// </summary>
    [Alias("uuid")]
    [Newtonsoft.Json.JsonPropertyAttribute("uuid")]
    [ProtoMember(2, Name = "uuid")]
    public string @SerializedUuid { get; set; } = DefaultValue.For<string>();
    [Newtonsoft.Json.JsonIgnore]
    public global::System.Guid @Uuid {
      get {
            var v = ConvertUemLogicalType.FromSerializedUuid(@SerializedUuid);
            if (v == null)
            {
                return DefaultValue.For<global::System.Guid>();
            }
            return v.GetValueOrDefault();
        }

        set {
            @SerializedUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
        }
    }

    /// <summary>
    /// Hostname of the system.
    /// </summary>
    [Alias("hostname")]
    [Newtonsoft.Json.JsonPropertyAttribute("hostname")]
    [ProtoMember(3, Name = "hostname")]
    public string @Hostname { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// domain of the system.
    /// </summary>
    [Alias("domain")]
    [Newtonsoft.Json.JsonPropertyAttribute("domain")]
    [ProtoMember(4, Name = "domain")]
    public string @Domain { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// timezone of the system.
    /// </summary>
    [Alias("timezone")]
    [Newtonsoft.Json.JsonPropertyAttribute("timezone")]
    [ProtoMember(5, Name = "timezone")]
    public string @Timezone { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// local timezone of the system.
    /// </summary>
    [Alias("local_timezone")]
    [Newtonsoft.Json.JsonPropertyAttribute("local_timezone")]
    [ProtoMember(6, Name = "local_timezone")]
    public string @LocalTimezone { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// ISO 8601 date in UTC.
    /// </summary>
    [Alias("datetime")]
    [Newtonsoft.Json.JsonPropertyAttribute("datetime")]
    [ProtoMember(7, Name = "datetime")]
    public string @SerializedDatetime { get; set; } = DefaultValue.For<string>();
    [Newtonsoft.Json.JsonIgnore]
    public global::System.DateTimeOffset @Datetime {
      get {
            var v = ConvertUemLogicalType.FromSerializedIso8601(@SerializedDatetime);
            if (v == null)
            {
                return DefaultValue.For<global::System.DateTimeOffset>();
            }
            return v.GetValueOrDefault();
        }

        set {
            @SerializedDatetime = ConvertUemLogicalType.ToSerializedIso8601(value) ?? DefaultValue.For<string>();
        }
    }

    [Alias("cpu_type")]
    [Newtonsoft.Json.JsonPropertyAttribute("cpu_type")]
    [ProtoMember(8, Name = "cpu_type")]
    public string @CpuType { get; set; } = DefaultValue.For<string>();
    [Alias("cpu_subtype")]
    [Newtonsoft.Json.JsonPropertyAttribute("cpu_subtype")]
    [ProtoMember(9, Name = "cpu_subtype")]
    public string @CpuSubtype { get; set; } = DefaultValue.For<string>();
    [Alias("cpu_brand")]
    [Newtonsoft.Json.JsonPropertyAttribute("cpu_brand")]
    [ProtoMember(10, Name = "cpu_brand")]
    public string @CpuBrand { get; set; } = DefaultValue.For<string>();
    [Alias("cores")]
    [Newtonsoft.Json.JsonPropertyAttribute("cores")]
    [ProtoMember(11, Name = "cores")]
    public long @Cores { get; set; } = DefaultValue.For<long>();
    [Alias("v_cpus")]
    [Newtonsoft.Json.JsonPropertyAttribute("v_cpus")]
    [ProtoMember(12, Name = "v_cpus")]
    public long @VCpus { get; set; } = DefaultValue.For<long>();
    [Alias("physical_memory")]
    [Newtonsoft.Json.JsonPropertyAttribute("physical_memory")]
    [ProtoMember(13, Name = "physical_memory")]
    public long @PhysicalMemory { get; set; } = DefaultValue.For<long>();
    [Alias("hardware_vendor")]
    [Newtonsoft.Json.JsonPropertyAttribute("hardware_vendor")]
    [ProtoMember(14, Name = "hardware_vendor")]
    public string @HardwareVendor { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// Parseable version string or hex
    /// </summary>
    [Alias("hardware_version")]
    [Newtonsoft.Json.JsonPropertyAttribute("hardware_version")]
    [ProtoMember(15, Name = "hardware_version")]
    public string @SerializedHardwareVersion { get; set; } = DefaultValue.For<string>();
    [Newtonsoft.Json.JsonIgnore]
    public global::System.Version @HardwareVersion {
      get {
            return ConvertUemLogicalType.FromSerializedVersion(@SerializedHardwareVersion) ?? DefaultValue.For<global::System.Version>();
        }

        set {
            @SerializedHardwareVersion = ConvertUemLogicalType.ToSerializedVersion(value) ?? DefaultValue.For<string>();
        }
    }

    /// <summary>
    /// Serial number of a hardware device.
    /// </summary>
    [Alias("hardware_serial")]
    [Newtonsoft.Json.JsonPropertyAttribute("hardware_serial")]
    [ProtoMember(16, Name = "hardware_serial")]
    public string @HardwareSerial { get; set; } = DefaultValue.For<string>();
}
}
