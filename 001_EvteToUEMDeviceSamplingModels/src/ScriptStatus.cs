/*
 * Tracks a script run from NotStarted, the default 0, to Executed, Failed or Blocked, written to
 * JSON by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ScriptStatus
    {
        NotStarted = 0,
        InProgress = 1,
        Executed = 2,
        Failed = 3,
        Blocked = 4,
    }
}
