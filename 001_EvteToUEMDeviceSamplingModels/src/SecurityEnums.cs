/*
 * Declares security component health, update-install policy and security sample scope. Each is
 * numbered from 0 and written to JSON by member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum SecurityComponentState
    {
        /// <summary>
        /// Good is 0, so an unset component state reads as Good rather than NotMonitored.
        /// </summary>
        Good = 0,
        NotMonitored = 1,
        Poor = 2,
        Snooze = 3,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum SecurityUpdateState
    {
        InstallUpdatesAutomatically = 0,
        CheckUpdatesInstallUpdateOnPrompt = 1,
        DisableUpdates = 2,
        DownloadUpdatesInstallUpdateOnPrompt = 3,
        InstallUpdatesAutomaticallyButLetUserSchedule = 4,
        InstallUpdatesAutoAndRestartAtSpecifiedTime = 5,
        InstallUpdatesAutoAndPreventUserFromModifying = 6,
    }

    [JsonConverter(typeof(StringEnumConverter))]
    public enum WindowsSecurityInformationSampleType
    {
        Full = 0,
        BiosVerificationPartial = 1,
    }
}
