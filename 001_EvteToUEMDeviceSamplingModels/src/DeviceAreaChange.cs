/*
 * Gives the area-transition kinds, written to JSON by name, with Unknown as the default 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceAreaChange
    {
        Unknown = 0,
        EnteredArea = 1,
        MovedOutOfArea = 2,
    }
}
