/*
 * Extends SystemSampleV4 with optional device-state flags, identifiers and readings, and adds them
 * to the text built by GetSampleValueToComputeHash. The method first lets the base class write its
 * values into the shared builder. It then appends this class's values in one fixed order and
 * returns everything the builder holds. A null property appends nothing, so an unset flag or
 * string leaves no trace in the result.
 */
#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Text;

    [System.Serializable]
    public class SystemSampleV6 : SystemSampleV4
    {
        public bool? IsSupervised { get; set; }

        public bool? IsDeviceLocatorServiceEnabled { get; set; }

        public bool? IsDoNotDisturbInEffect { get; set; }

        public bool? IsActivationLockEnabled { get; set; }

        public string? EASDeviceIdentifier { get; set; }

        public string? AppleTvDeviceId { get; set; }

        public string? ProductName { get; set; }

        public bool? IsCloudBackupEnabled { get; set; }
        public DateTime? LastCloudBackupDate { get; set; }

        public bool? IsLostModeEnabled { get; set; }

        public string? CapacityHash { get; set; }

        public float? BatteryLevel { get; set; }

        public bool? IsNetworkTethered { get; set; }

        public string? BuildVersion { get; set; }

        public string? LocalHostName { get; set; }

        public string? HostName { get; set; }

        public string? DepAdminAccountIdentifier { get; set; }

        public string? DisplayModel { get; set; }

        public string? DeviceHardwareID { get; set; }

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The base call's return value is ignored because it writes into the same builder, so
            // base values always come first. Any text the caller put in the builder beforehand
            // also stays at the front.
            base.GetSampleValueToComputeHash(stringBuilder);
            // A set bool? appends True or False. Values are joined with no separator, so moving
            // any line here changes the string for the same data.
            stringBuilder.Append(this.IsSupervised);
            stringBuilder.Append(this.IsDeviceLocatorServiceEnabled);
            stringBuilder.Append(this.IsDoNotDisturbInEffect);
            stringBuilder.Append(this.IsActivationLockEnabled);
            stringBuilder.Append(this.EASDeviceIdentifier);
            stringBuilder.Append(this.AppleTvDeviceId);
            stringBuilder.Append(this.ProductName);
            stringBuilder.Append(this.IsCloudBackupEnabled);
            // DateTime? values and BatteryLevel are formatted with the current culture, so one
            // sample can yield different text under different culture settings.
            stringBuilder.Append(this.LastCloudBackupDate);
            stringBuilder.Append(this.IsLostModeEnabled);
            stringBuilder.Append(this.CapacityHash);
            stringBuilder.Append(this.BatteryLevel);
            stringBuilder.Append(this.IsNetworkTethered);
            // SystemIntegrityProtectionEnabled is not declared in this class; it comes through the
            // inheritance chain.
            stringBuilder.Append(this.SystemIntegrityProtectionEnabled);
            stringBuilder.Append(this.BuildVersion);
            stringBuilder.Append(this.LocalHostName);
            stringBuilder.Append(this.HostName);
            stringBuilder.Append(this.DepAdminAccountIdentifier);
            stringBuilder.Append(this.DisplayModel);
            stringBuilder.Append(this.DeviceHardwareID);
            return stringBuilder.ToString();
        }
    }
}
