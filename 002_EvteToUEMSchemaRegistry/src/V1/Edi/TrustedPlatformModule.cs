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
/// Contains information about TPM-driven software supply chain attestation. This is to note that this does
///            not indicate whether the device has a TPM, and is not tied to basic TPM attestation.
/// </summary>
[GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
[Alias("edi.trusted_platform_module", SchemaUri = "avro://edi/trusted_platform_module")]
[ProtoContractAttribute(Name = "V1_Edi_TrustedPlatformModule")]
public sealed class TrustedPlatformModule {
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
    /// Coded information about the manufacturer of the TPM device.
    /// </summary>
    [Alias("manufacturer_id")]
    [Newtonsoft.Json.JsonPropertyAttribute("manufacturer_id")]
    [ProtoMember(2, Name = "manufacturer_id")]
    public string @ManufacturerId { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// Parseable version string or hex
    /// </summary>
    [Alias("manufacturer_version")]
    [Newtonsoft.Json.JsonPropertyAttribute("manufacturer_version")]
    [ProtoMember(3, Name = "manufacturer_version")]
    public string @SerializedManufacturerVersion { get; set; } = DefaultValue.For<string>();
    [Newtonsoft.Json.JsonIgnore]
    public global::System.Version @ManufacturerVersion {
      get {
            return ConvertUemLogicalType.FromSerializedVersion(@SerializedManufacturerVersion) ?? DefaultValue.For<global::System.Version>();
        }

        set {
            @SerializedManufacturerVersion = ConvertUemLogicalType.ToSerializedVersion(value) ?? DefaultValue.For<string>();
        }
    }

    /// <summary>
    /// Hexencoded manufacturer-specific information. TPM manufacturers are not required to support all parts
    ///             of the standard.
    /// </summary>
    [Alias("manufacturer_version_info")]
    [Newtonsoft.Json.JsonPropertyAttribute("manufacturer_version_info")]
    [ProtoMember(4, Name = "manufacturer_version_info")]
    public string @ManufacturerVersionInfo { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// Parseable version string or hex
    /// </summary>
    [Alias("physical_presence_version")]
    [Newtonsoft.Json.JsonPropertyAttribute("physical_presence_version")]
    [ProtoMember(5, Name = "physical_presence_version")]
    public string @SerializedPhysicalPresenceVersion { get; set; } = DefaultValue.For<string>();
    [Newtonsoft.Json.JsonIgnore]
    public global::System.Version @PhysicalPresenceVersion {
      get {
            return ConvertUemLogicalType.FromSerializedVersion(@SerializedPhysicalPresenceVersion) ?? DefaultValue.For<global::System.Version>();
        }

        set {
            @SerializedPhysicalPresenceVersion = ConvertUemLogicalType.ToSerializedVersion(value) ?? DefaultValue.For<string>();
        }
    }

    /// <summary>
    /// Specification version. Not to be confused with version of the hardware.
    /// </summary>
    [Alias("spec_version")]
    [Newtonsoft.Json.JsonPropertyAttribute("spec_version")]
    [ProtoMember(6, Name = "spec_version")]
    public string @SpecVersion { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// Indicator if the TPM is activated. Activation is required to perform actions such as generating
    ///             a private key, verify any signatures, or check remote attestation
    /// </summary>
    [Alias("is_activated_initial_value")]
    [Newtonsoft.Json.JsonPropertyAttribute("is_activated_initial_value")]
    [ProtoMember(7, Name = "is_activated_initial_value")]
    public bool @IsActivatedInitialValue { get; set; } = DefaultValue.For<bool>();
    [Alias("is_enabled_initial_value")]
    [Newtonsoft.Json.JsonPropertyAttribute("is_enabled_initial_value")]
    [ProtoMember(8, Name = "is_enabled_initial_value")]
    public bool @IsEnabledInitialValue { get; set; } = DefaultValue.For<bool>();
    [Alias("is_owned_initial_value")]
    [Newtonsoft.Json.JsonPropertyAttribute("is_owned_initial_value")]
    [ProtoMember(9, Name = "is_owned_initial_value")]
    public bool @IsOwnedInitialValue { get; set; } = DefaultValue.For<bool>();
}
}
