/*
 * Repeats the battery charge and boot mode values for the V2 models and adds a BIOS password
 * setting. XmlSerializer writes each value as its XmlEnum digit, such as "2" for Uefi, and no JSON
 * converter is attached.
 */
using System;
using System.Xml.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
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

    [Serializable]
    public enum BiosPasswordSetting
    {
        [XmlEnum("1")]
        Managed = 1,
        [XmlEnum("2")]
        Manual = 2,
    }

    [Serializable]
    public enum BootMode
    {
        [XmlEnum("1")]
        Bios = 1,
        [XmlEnum("2")]
        Uefi = 2,
    }
}
