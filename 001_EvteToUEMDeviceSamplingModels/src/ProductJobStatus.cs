/*
 * Enumerates job states from Queued through Completed or Failed. They are numbered 1–13 and
 * written to JSON as upper-case strings such as "CANCELLED".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ProductJobStatus
    {
        /// <summary>
        /// Completed is 1 and no member is 0, so an unset value of this type matches no defined
        /// state.
        /// </summary>
        [EnumMember(Value = "COMPLETED")]
        Completed = 1,
        [EnumMember(Value = "DELIVERED")]
        Delivered = 2,
        [EnumMember(Value = "FAILED")]
        Failed = 3,
        [EnumMember(Value = "DETACHED")]
        Detached = 4,
        [EnumMember(Value = "QUEUED")]
        Queued = 5,
        [EnumMember(Value = "DEFERRED")]
        Deferred = 6,
        [EnumMember(Value = "STARTED")]
        Started = 7,
        [EnumMember(Value = "DELETED")]
        Deleted = 8,
        [EnumMember(Value = "WAITING")]
        Waiting = 9,
        [EnumMember(Value = "CANCELLED")]
        Cancelled = 10,
        [EnumMember(Value = "ORPHANED")]
        Orphaned = 11,
        [EnumMember(Value = "INSTALLING")]
        Installing = 12,
        [EnumMember(Value = "PAUSED")]
        Paused = 13,
    }
}
