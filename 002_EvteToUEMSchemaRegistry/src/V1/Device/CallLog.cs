using Avro;
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using ProtoBuf;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using IO = Avro.IO;

namespace EvteTo.UEM.SchemaRegistry.V1.Device {
/// <summary>
/// Contains information about an iOS phone call made by the device.
/// </summary>
[GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
[Alias("device.call_log", SchemaUri = "avro://device/call_log")]
[ProtoContractAttribute(Name = "V1_Device_CallLog")]
public sealed class CallLog {
    /// <summary>
    /// Indicates whether the call was answered.
    /// </summary>
    [Alias("call_answered_state")]
    [Newtonsoft.Json.JsonPropertyAttribute("call_answered_state")]
    [ProtoMember(1, Name = "call_answered_state")]
    public CallLog.CallAnsweredStateOptions @CallAnsweredState { get; set; } = DefaultValue.For<CallLog.CallAnsweredStateOptions>();
    /// <summary>
    /// Indicates the call was connected to the other party i.e. busy signal or no answer.
    /// </summary>
    [Alias("call_connection_state")]
    [Newtonsoft.Json.JsonPropertyAttribute("call_connection_state")]
    [ProtoMember(2, Name = "call_connection_state")]
    public CallLog.CallConnectionStateOptions @CallConnectionState { get; set; } = DefaultValue.For<CallLog.CallConnectionStateOptions>();
    [Alias("call_end_state")]
    [Newtonsoft.Json.JsonPropertyAttribute("call_end_state")]
    [ProtoMember(3, Name = "call_end_state")]
    public CallLog.CallEndStateOptions @CallEndState { get; set; } = DefaultValue.For<CallLog.CallEndStateOptions>();
    [Alias("call_direction")]
    [Newtonsoft.Json.JsonPropertyAttribute("call_direction")]
    [ProtoMember(4, Name = "call_direction")]
    public CallLog.CallDirectionOptions @CallDirection { get; set; } = DefaultValue.For<CallLog.CallDirectionOptions>();
    [Alias("call_duration_in_minutes")]
    [Newtonsoft.Json.JsonPropertyAttribute("call_duration_in_minutes")]
    [ProtoMember(5, Name = "call_duration_in_minutes")]
    public int @CallDurationInMinutes { get; set; } = DefaultValue.For<int>();
    [Alias("mobile_country_code")]
    [Newtonsoft.Json.JsonPropertyAttribute("mobile_country_code")]
    [ProtoMember(6, Name = "mobile_country_code")]
    public int @MobileCountryCode { get; set; } = DefaultValue.For<int>();
    [Alias("mobile_network_code")]
    [Newtonsoft.Json.JsonPropertyAttribute("mobile_network_code")]
    [ProtoMember(7, Name = "mobile_network_code")]
    public int @MobileNetworkCode { get; set; } = DefaultValue.For<int>();
    [Alias("call_number_type")]
    [Newtonsoft.Json.JsonPropertyAttribute("call_number_type")]
    [ProtoMember(8, Name = "call_number_type")]
    public string @CallNumberType { get; set; } = DefaultValue.For<string>();
    /// <summary>
    /// If available, denotes whether the call was was a voice call that went through a roaming network.
    /// </summary>
    [Alias("is_voice_romaing")]
    [Newtonsoft.Json.JsonPropertyAttribute("is_voice_romaing")]
    [ProtoMember(9, Name = "is_voice_romaing")]
    public bool? @IsVoiceRomaing { get; set; }
    /// <summary>
    /// If available, indicates whether the call was over a Secured Connection.
    /// </summary>
    [Alias("call_security_enabled")]
    [Newtonsoft.Json.JsonPropertyAttribute("call_security_enabled")]
    [ProtoMember(10, Name = "call_security_enabled")]
    public bool? @CallSecurityEnabled { get; set; }
    [Alias("call_started_at")]
    [Newtonsoft.Json.JsonPropertyAttribute("call_started_at")]
    [ProtoMember(11, Name = "call_started_at")]
    public string @SerializedCallStartedAt { get; set; } = DefaultValue.For<string>();
    [Newtonsoft.Json.JsonIgnore]
    public global::System.DateTimeOffset @CallStartedAt {
      get {
            var v = ConvertUemLogicalType.FromSerializedIso8601(@SerializedCallStartedAt);
            if (v == null)
            {
                return DefaultValue.For<global::System.DateTimeOffset>();
            }
            return v.GetValueOrDefault();
        }

        set {
            @SerializedCallStartedAt = ConvertUemLogicalType.ToSerializedIso8601(value) ?? DefaultValue.For<string>();
        }
    }

    /// <summary>
    /// Indicates the status of the call, whether it is connected, dialing, incoming or disconnected. The
    ///             values of the status are aligned with the statuses of the "CTCallStatus" which the data is
    ///             collected from.
    /// </summary>
    [Alias("call_status")]
    [Newtonsoft.Json.JsonPropertyAttribute("call_status")]
    [ProtoMember(12, Name = "call_status")]
    public string @CallStatus { get; set; } = DefaultValue.For<string>();
    [Alias("contact_name")]
    [Newtonsoft.Json.JsonPropertyAttribute("contact_name")]
    [ProtoMember(13, Name = "contact_name")]
    public string @ContactName { get; set; } = DefaultValue.For<string>();
    [Alias("phone_number")]
    [Newtonsoft.Json.JsonPropertyAttribute("phone_number")]
    [ProtoMember(14, Name = "phone_number")]
    public string @PhoneNumber { get; set; } = DefaultValue.For<string>();
    [Alias("iso_country_code")]
    [Newtonsoft.Json.JsonPropertyAttribute("iso_country_code")]
    [ProtoMember(15, Name = "iso_country_code")]
    public string @IsoCountryCode { get; set; } = DefaultValue.For<string>();
    [JsonConverter(typeof(StringEnumConverter))]
    [GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoContractAttribute(Name = "V1_Device_CallLog_CallAnsweredStateOptions")]
    public enum CallAnsweredStateOptions {
        UNKNOWN = 0,
        ANSWERED = 1,
        MISSED = 2,
    }
    [JsonConverter(typeof(StringEnumConverter))]
    [GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoContractAttribute(Name = "V1_Device_CallLog_CallConnectionStateOptions")]
    public enum CallConnectionStateOptions {
        UNKNOWN = 0,
        BUSY_OR_NO_ANSWER = 1,
        CONNECTION_MADE = 2,
    }
    [JsonConverter(typeof(StringEnumConverter))]
    [GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoContractAttribute(Name = "V1_Device_CallLog_CallDirectionOptions")]
    public enum CallDirectionOptions {
        UNKNOWN = 0,
        OUT_BOUND = 1,
        IN_BOUND = 2,
    }
    [JsonConverter(typeof(StringEnumConverter))]
    [GeneratedCodeAttribute("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
    [ProtoContractAttribute(Name = "V1_Device_CallLog_CallEndStateOptions")]
    public enum CallEndStateOptions {
        UNKNOWN = 0,
        NORMAL = 1,
        DROPPED = 2,
    }
}
}
