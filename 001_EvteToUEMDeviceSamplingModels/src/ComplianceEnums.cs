/*
 * Declares the compliance action kinds, compliance log kinds and device compliance states. Each is
 * numbered without gaps from 0, with Unknown as 0, so an unset field reads as Unknown. Json.NET
 * writes them by member name, such as "EnterpriseWipe".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ComplianceActionType
    {
        Unknown = 0,
        SendEmail = 1,
        InstallComplianceProfile = 2,
        BlockRemoveProfile = 3,
        BlockRemoveProfileType = 4,
        BlockRemoveManagedApp = 5,
        BlockRemoveAllProfiles = 6,
        BlockRemoveAllManagedApps = 7,
        SendSMS = 8,
        SendPushNotification = 9,
        RequestDeviceCheckIn = 10,
        EnterpriseWipe = 11,
        ChangeRoamingSettings = 12,
        BlockEmail = 13,
        SendEmailToAdmin = 14,
        EnterpriseReset = 15,
        OsUpdate = 16,
        RevokeOffice365Tokens = 17,
        RevokeGoogleRefreshToken = 18,
        BlockSdkApplication = 19,
        WipeSdkApplication = 20,
        DisableManagedApp = 21,
        /// <summary>
        /// DisableAllManagedApps, at 22, is the highest action number.
        /// </summary>
        DisableAllManagedApps = 22,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum ComplianceLogType
    {
        Unknown = 0,
        CompromisedStatus = 1,
        ApplicationPasscodeComplianceStatus = 2,
        /// <summary>
        /// MaxValue is an ordinary member with value 3, and it is written to JSON as "MaxValue"
        /// like the others.
        /// </summary>
        MaxValue = 3,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum DeviceComplianceStatus
    {
        Unknown = 0,
        Allowed = 1,
        Blocked = 2,
        Compliant = 3,
        NonCompliant = 4,
        NotAvailable = 5,
        NotApplicable = 6,
        PendingComplianceCheck = 7,
        PendingComplianceCheckForAPolicy = 8,
        RegistrationActive = 9,
        RegistrationExpired = 10,
        Quarantined = 11,
    }
}
