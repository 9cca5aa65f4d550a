/*
 * Classifies call log and SMS records by answer, connection, direction and end state, and names
 * the cellular technology. Json.NET writes each value by member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CallAnsweredStateType
    {
        /// <summary>
        /// In the call enums Unknown is 2, not 0, so an unset value reads as Missed,
        /// BusyOrNoAnswer, Outbound or Normal.
        /// </summary>
        Missed = 0,
        Answered = 1,
        Unknown = 2,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum CallConnectionStateType
    {
        BusyOrNoAnswer = 0,
        ConnectionMade = 1,
        Unknown = 2,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum CallDirectionType
    {
        Outbound = 0,
        Inbound = 1,
        Unknown = 2,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum CallEndStateType
    {
        Normal = 0,
        Dropped = 1,
        Unknown = 2,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum CellularTechnology
    {
        None = 0,
        GSM = 1,
        CDMA = 2,
        /// <summary>
        /// Both is 3, which equals GSM | CDMA, though the enum has no Flags attribute.
        /// </summary>
        Both = 3,
        LTE = 4,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SmsDirectionType
    {
        Outbound = 0,
        Inbound = 1,
        Unknown = 2,
        Failed = 3,
    }
}
