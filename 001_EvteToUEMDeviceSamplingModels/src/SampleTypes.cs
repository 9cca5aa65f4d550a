/*
 * Defines a 64-bit flags mask of sample kinds. Each named kind other than None and Unknown is a
 * single bit, from 1UL << 0 to 1UL << 63, so a set of kinds fits in one ulong built with | and
 * tested with & or HasFlag. The enum carries no JsonConverter attribute, so its JSON form depends
 * on the serializer settings in use.
 */
using System;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [Flags]
    public enum SampleTypes : ulong
    {
        /// <summary>
        /// Unknown and None are both 0, and code that references Unknown gets an obsolete warning.
        /// A mask of 0 means no kinds are selected.
        /// </summary>
        [Obsolete("Use None")]
        Unknown = 0,
        None = 0,
        /// <summary>
        /// Example: ApplicationListSamples | PowerSamples is 1 | 16 = 17, and (mask &amp;
        /// SampleTypes.PowerSamples) != 0 tests for the second of the two.
        /// </summary>
        ApplicationListSamples = 1UL << 0,
        BeaconCheckin = 1UL << 1,
        SecurityInformationSamples = 1UL << 2,
        CellInformationSamples = 1UL << 3,
        PowerSamples = 1UL << 4,
        SystemSamples = 1UL << 5,
        CompromisedStatus = 1UL << 6,
        BaselineSample = 1UL << 7,
        ProfileListSamples = 1UL << 8,
        CertificateListSamples = 1UL << 9,
        MobileDataUsageSamples = 1UL << 10,
        WindowsSecurityInformationSample = 1UL << 11,
        SelectiveApplicationListSamples = 1UL << 12,
        IbeaconAreaSample = 1UL << 13,
        DeviceCapacitySample = 1UL << 14,
        DeviceSensorSample = 1UL << 15,
        HealthAttestationSample = 1UL << 16,
        MemorySamples = 1UL << 17,
        NetworkAdapterSamples = 1UL << 18,
        NetworkWLANSamples = 1UL << 19,
        NetworkWLANSamplesV2 = 1UL << 20,
        ScriptSample = 1UL << 21,
        CallLogSamples = 1UL << 22,
        SMSLogSamples = 1UL << 23,
        ActivationLockBypassCodeSamples = 1UL << 24,
        DiskEncryptionSamples = 1UL << 25,
        WindowsInformationSamples = 1UL << 26,
        TimeWindowSample = 1UL << 27,
        CellDataUsageSamples = 1UL << 28,
        CellMessageUsageSamples = 1UL << 29,
        CellVoiceUsageSample = 1UL << 30,
        PolicyProductListSamples = 1UL << 31,
        WindowsWmiSamples = 1UL << 32,
        WindowsDeviceStatusSample = 1UL << 33,
        ComplianceAttributeSample = 1UL << 34,
        BiosSample = 1UL << 35,
        ApplicationEvent = 1UL << 36,
        EasSamples = 1UL << 37,
        PolicyEventActionListSample = 1UL << 38,
        AvailableOSUpdate = 1UL << 39,
        BlueToothInformation = 1UL << 40,
        CellSignalQuality = 1UL << 41,
        CellSignalQualityV2 = 1UL << 42,
        CollectedMetrics = 1UL << 43,
        DeviceCustomAttribute = 1UL << 44,
        DeviceLocation = 1UL << 13,
        DeviceProfileDevicePool = 1UL << 46,
        GpsCoordinate = 1UL << 47,
        ManagedAppFeedback = 1UL << 48,
        ManagedAppList = 1UL << 49,
        ManagedLicense = 1UL << 50,
        ManagedMedia = 1UL << 51,
        OsUpdate = 1UL << 52,
        OsUpdateStatus = 1UL << 53,
        PolicyList = 1UL << 54,
        ProvisioningProfile = 1UL << 55,
        Restrictions = 1UL << 56,
        ScheduleOsUpdates = 1UL << 57,
        UserList = 1UL << 58,
        VMInstance = 1UL << 59,
        Efota = 1UL << 60,
        OemUpdate = 1UL << 61,
        UserDataSample = 1UL << 62,
        ApplicationReport = 1UL << 63,
        SystemUpdateSample = 1UL << 0,
    }
}
