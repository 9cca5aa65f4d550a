/*
 * Tracks install and removal actions through pending, unconfirmed and confirmed stages. Install
 * uses 1–3 and removal uses 4–6, followed by PendingInformation at 7; all are written as
 * upper-case strings.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FileActionEventActionStatus
    {
        /// <summary>
        /// No member is 0, so default(FileActionEventActionStatus) has no name.
        /// </summary>
        [EnumMember(Value = "PENDING_INSTALL")]
        PendingInstall = 1,
        [EnumMember(Value = "UNCONFIRMED_INSTALL")]
        UnconfirmedInstall = 2,
        [EnumMember(Value = "CONFIRMED_INSTALL")]
        ConfirmedInstall = 3,
        [EnumMember(Value = "PENDING_REMOVAL")]
        PendingRemoval = 4,
        [EnumMember(Value = "UNCONFIRMED_REMOVAL")]
        UnconfirmedRemoval = 5,
        [EnumMember(Value = "CONFIRMED_REMOVAL")]
        ConfirmedRemoval = 6,
        [EnumMember(Value = "PENDING_INFORMATION")]
        PendingInformation = 7,
    }
}
