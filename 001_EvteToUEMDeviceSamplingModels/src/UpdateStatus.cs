/*
 * Lists update states in two bands, 1–8 and 100–102, written to JSON by name. Unknown is 1, so an
 * unset value of 0 matches no member.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum UpdateStatus
    {
        Unknown = 1,
        Installed = 2,
        Installable = 3,
        PendingReboot = 4,
        Failed = 5,
        Removed = 6,
        PendingRemoval = 7,
        Approved = 8,
        Available = 100,
        Assigned = 101,
        PendingInstall = 102,
    }
}
