/*
 * Lists the lifecycle states of a managed application on a device, from redemption and install
 * through removal and failure. Json.NET writes each state by member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ManagedStatus
    {
        /// <summary>
        /// Numbers start at 1, and no member has 0 or 6, so a default value or a cast of 6 has no
        /// name.
        /// </summary>
        NeedsRedemption = 1,
        Redeeming = 2,
        Prompting = 3,
        Installing = 4,
        Managed = 5,
        MDMRemoved = 7,
        ManagedButUninstalled = 8,
        Unknown = 11,
        UserInstalledApp = 12,
        /// <summary>
        /// Source order differs from numeric order here. The explicit numbers fix the values, so
        /// reordering lines changes nothing, and a new member needs an unused number such as one
        /// above 44.
        /// </summary>
        UserRejected = 9,
        Failed = 10,
        InstallCommandReadyForDevice = 13,
        PendingRemoval = 14,
        LicenseNotAvailable = 15,
        Queued = 16,
        PromptingForLogin = 17,
        Updating = 18,
        UserInstalled = 19,
        Rejected = 20,
        PendingRelease = 21,
        ManagementRejected = 22,
        PromptingForManagement = 23,
        InstallCommandDispatched = 24,
        DownloadInProgress = 25,
        DownloadFailed = 26,
        CriteriaMissing = 27,
        RemoveAppCommandInHeldState = 28,
        CommandAcknowledged = 29,
        CommandFailed = 30,
        RemoveApplicationFailed = 31,
        RequestRejected = 32,
        RequestError = 33,
        PendingApproval = 34,
        RequestExpired = 35,
        FinalDetectionFailed = 36,
        DeviceEligibilityCheckFailed = 37,
        ExecutionFailed = 38,
        DependentAppValidationFailed = 39,
        CheckingDeviceEligibility = 40,
        ValidatingDependentApps = 41,
        PendingReboot = 42,
        AppInstallDeferred = 43,
        PartiallyInstalled = 44
    }
}
