using Avro;
using System.CodeDom.Compiler;
using System.ComponentModel.DataAnnotations.Schema;
using ProtoBuf;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using IO = Avro.IO;

namespace EvteTo.UEM.SchemaRegistry.V1.Device {
/// <summary>
/// Holds information about the bios of the device.
/// </summary>
[GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
[Alias("device.bios", SchemaUri = "avro://device/bios")]
[ProtoContractAttribute(Name = "V1_Device_Bios")]
public sealed class Bios {
    [Alias("bios_version")]
    [Newtonsoft.Json.JsonPropertyAttribute("bios_version")]
    [ProtoMember(1, Name = "bios_version")]
    public string @BiosVersion { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// Identifies how firmware is run at boot. (e.g 'CSM' or 'UEFI')
    /// </summary>
    [Alias("boot_mode")]
    [Newtonsoft.Json.JsonPropertyAttribute("boot_mode")]
    [ProtoMember(2, Name = "boot_mode")]
    public string @BootMode { get; set; }
    [Alias("has_tpm_chip")]
    [Newtonsoft.Json.JsonPropertyAttribute("has_tpm_chip")]
    [ProtoMember(3, Name = "has_tpm_chip")]
    public bool? @HasTpmChip { get; set; }
    [Alias("is_trusted_execution_enabled")]
    [Newtonsoft.Json.JsonPropertyAttribute("is_trusted_execution_enabled")]
    [ProtoMember(4, Name = "is_trusted_execution_enabled")]
    public bool? @IsTrustedExecutionEnabled { get; set; }
}
}
