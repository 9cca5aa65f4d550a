/*
 * Reports a device's time-window state with upper-case JSON strings. The numbers are implicit,
 * from Unknown at 0 through Outdated at 4, so inserting or reordering members shifts the stored
 * numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TimeWindowDeviceStatus
    {
        [EnumMember(Value = "UNKNOWN")]
        Unknown,
        [EnumMember(Value = "NOT_AVAILABLE")]
        NotAvailable,
        [EnumMember(Value = "FAILED")]
        Failed,
        [EnumMember(Value = "UP_TO_DATE")]
        UpToDate,
        [EnumMember(Value = "OUTDATED")]
        Outdated
    }
}
