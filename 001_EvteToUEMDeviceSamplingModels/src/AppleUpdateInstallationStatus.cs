/*
 * Defines the states a device software update reports, from idle through download and install,
 * each with an explicit number and an upper-case wire string. The JsonConverter attribute makes
 * Json.NET write the EnumMember value instead of the number or the member name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AppleUpdateInstallationStatus
    {
        /// <summary>
        /// Unknown is 0, so an unset field of this type reads as Unknown.
        /// </summary>
        [EnumMember(Value = "UNKNOWN")]
        Unknown = 0,
        [EnumMember(Value = "IDLE")]
        Idle = 1,
        [EnumMember(Value = "DOWNLOADING")]
        Downloading = 2,
        [EnumMember(Value = "DOWNLOAD_FAILED")]
        DownloadFailed = 3,
        /// <summary>
        /// For example, DownloadRequiresComputer (4) is written to JSON as
        /// "DOWNLOAD_REQUIRES_COMPUTER".
        /// </summary>
        [EnumMember(Value = "DOWNLOAD_REQUIRES_COMPUTER")]
        DownloadRequiresComputer = 4,
        [EnumMember(Value = "DOWNLOAD_INSUFFICIENT_SPACE")]
        DownloadInsufficientSpace = 5,
        [EnumMember(Value = "DOWNLOAD_INSUFFICIENT_POWER")]
        DownloadInsufficientPower = 6,
        [EnumMember(Value = "DOWNLOAD_INSUFFICIENT_NETWORK")]
        DownloadInsufficientNetwork = 7,
        [EnumMember(Value = "INSTALLING")]
        Installing = 8,
        [EnumMember(Value = "INSTALL_INSUFFICIENT_SPACE")]
        InstallInsufficientSpace = 9,
        [EnumMember(Value = "INSTALL_INSUFFICIENT_POWER")]
        InstallInsufficientPower = 10,
        [EnumMember(Value = "INSTALL_PHONE_CALL_INPROGRESS")]
        InstallPhoneCallInProgress = 11,
        [EnumMember(Value = "INSTALL_FAILED")]
        InstallFailed = 12,
        [EnumMember(Value = "DOWNLOAD_COMPLETE")]
        DownloadComplete = 13,
        [EnumMember(Value = "INSTALL_COMPLETE")]
        InstallComplete = 14,
        /// <summary>
        /// NotStarted takes 15, after the complete states, because each number is given explicitly
        /// rather than set by source order.
        /// </summary>
        [EnumMember(Value = "NOT_STARTED")]
        NotStarted = 15,
    }
}
