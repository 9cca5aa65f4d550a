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

namespace EvteTo.UEM.SchemaRegistry.V1.Device {
/// <summary>
/// Contains information about the compliance level of the device.
/// </summary>
[GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
[Alias("device.baseline", SchemaUri = "avro://device/baseline")]
[ProtoContractAttribute(Name = "V1_Device_Baseline")]
public sealed class Baseline {
    /// <summary>
    /// A non-empty, human-readable unique identifier for the status message that can be used for
    ///             de-duplication purposes to inform the consumer that a status message with the same
    ///             meaning already exists so that it performs conflict resolution. Typically how the value
    ///             is carved up is to indicate the entity the status is about and the meaning of the status.
    ///             For example, "deviceEnrollmentComplete" or "appInstallEvrFailed".
    /// </summary>
    [Alias("status_identifier")]
    [Newtonsoft.Json.JsonPropertyAttribute("status_identifier")]
    [ProtoMember(1, Name = "status_identifier")]
    public string @StatusIdentifier { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// The identifier of the entity the status message is about, which can be any UEM entity.
    ///             This is informational only, and the service does not inspect this value.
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
    /// Expected compliance level as represented by a `UEM` internal enumeration.
    /// </summary>
    [Alias("compliance_level")]
    [Newtonsoft.Json.JsonPropertyAttribute("compliance_level")]
    [ProtoMember(3, Name = "compliance_level")]
    public int @ComplianceLevel { get; set; } = DefaultValue.For<int>();
    /// <summary>
    /// Number of policies that are compliant.
    /// </summary>
    [Alias("compliant_policy_count")]
    [Newtonsoft.Json.JsonPropertyAttribute("compliant_policy_count")]
    [ProtoMember(4, Name = "compliant_policy_count")]
    public int? @CompliantPolicyCount { get; set; }
    [Alias("error_code")]
    [Newtonsoft.Json.JsonPropertyAttribute("error_code")]
    [ProtoMember(5, Name = "error_code")]
    public int? @ErrorCode { get; set; }
    [Alias("error_message")]
    [Newtonsoft.Json.JsonPropertyAttribute("error_message")]
    [ProtoMember(6, Name = "error_message")]
    public string @ErrorMessage { get; set; }
    /// <summary>
    /// List of policies that are not compliant.
    /// </summary>
    [Alias("non_compliant_policies")]
    [Newtonsoft.Json.JsonPropertyAttribute("non_compliant_policies")]
    [ProtoMember(7, Name = "non_compliant_policies")]
    public List<Baseline.NonCompliantPolicyData> @NonCompliantPolicies { get; set; }
    [Alias("version")]
    [Newtonsoft.Json.JsonPropertyAttribute("version")]
    [ProtoMember(8, Name = "version")]
    public int? @Version { get; set; }
    [GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoContractAttribute(Name = "V1_Device_Baseline_NonCompliantPolicyData")]
    public sealed class NonCompliantPolicyData {
        /// <summary>
        /// UUID of the policy that is not compliant.
        /// </summary>
        [Alias("policy_uuid")]
        [Newtonsoft.Json.JsonPropertyAttribute("policy_uuid")]
        [ProtoMember(1, Name = "policy_uuid")]
        public string @SerializedPolicyUuid { get; set; } = DefaultValue.For<string>();
        [Newtonsoft.Json.JsonIgnore]
        public global::System.Guid @PolicyUuid {
          get {
                var v = ConvertUemLogicalType.FromSerializedUuid(@SerializedPolicyUuid);
                if (v == null)
                {
                    return DefaultValue.For<global::System.Guid>();
                }
                return v.GetValueOrDefault();
            }

            set {
                @SerializedPolicyUuid = ConvertUemLogicalType.ToSerializedUuid(value) ?? DefaultValue.For<string>();
            }
        }

        [Alias("error_code")]
        [Newtonsoft.Json.JsonPropertyAttribute("error_code")]
        [ProtoMember(2, Name = "error_code")]
        public int? @ErrorCode { get; set; }
    }
}
}
