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
/// Version information about the UEM provided update agent.
/// </summary>
[GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
[Alias("edi.update_agent", SchemaUri = "avro://edi/update_agent")]
[ProtoContractAttribute(Name = "V1_Edi_UpdateAgent")]
public sealed class UpdateAgent {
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

    [Alias("name")]
    [Newtonsoft.Json.JsonPropertyAttribute("name")]
    [ProtoMember(2, Name = "name")]
    public string @Name { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// Parseable version string or hex
    /// </summary>
    [Alias("version")]
    [Newtonsoft.Json.JsonPropertyAttribute("version")]
    [ProtoMember(3, Name = "version")]
    public string @SerializedVersion { get; set; } = DefaultValue.For<string>();
    [Newtonsoft.Json.JsonIgnore]
    public global::System.Version @Version {
      get {
            return ConvertUemLogicalType.FromSerializedVersion(@SerializedVersion) ?? DefaultValue.For<global::System.Version>();
        }

        set {
            @SerializedVersion = ConvertUemLogicalType.ToSerializedVersion(value) ?? DefaultValue.For<string>();
        }
    }
}
}
