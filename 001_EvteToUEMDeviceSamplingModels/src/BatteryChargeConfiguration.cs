/*
 * Defines battery charging modes and boot firmware modes, which serialize differently by format.
 * Json.NET writes the member name, while XmlSerializer writes the XmlEnum digit, so ExpressCharge
 * becomes "ExpressCharge" in JSON and "2" in XML.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Xml.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BatteryChargeConfiguration
    {
        [XmlEnum("0")]
        Disabled = 0,
        [XmlEnum("1")]
        StandardCharge = 1,
        [XmlEnum("2")]
        ExpressCharge = 2,
        [XmlEnum("3")]
        AcUse = 3,
        [XmlEnum("4")]
        AutoCharge = 4,
        [XmlEnum("5")]
        CustomCharge = 5,
    }

    /// <summary>
    /// BootMode starts at 1, so default(BootMode) matches no member.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum BootMode
    {
        [XmlEnum("1")]
        Bios = 1,
        [XmlEnum("2")]
        Uefi = 2,
    }
}
