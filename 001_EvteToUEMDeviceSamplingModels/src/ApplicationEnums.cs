/*
 * Declares four enums used by application samples. Json.NET writes each one as its member name,
 * since none has EnumMember values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ApplicationComplianceSampleType
    {
        Unknown = 0,
        Current = 1,
        History = 2,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ApplicationEventType
    {
        /// <summary>
        /// Custom is the only member, so it is also the default value.
        /// </summary>
        Custom = 0,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ApplicationEventValueType
    {
        None = 0,
        Integer = 1,
        Long = 2,
        String = 3,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ApplicationGroupTypes
    {
        Unknown = 0,
        Whitelist = 1,
        Blacklist = 2,
        Required = 3,
        MDMApplication = 4,
        Custom = 5,
    }
}
