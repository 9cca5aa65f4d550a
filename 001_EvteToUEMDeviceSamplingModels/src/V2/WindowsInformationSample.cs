/*
 * Carries a wide set of Windows system properties, each kept as optional text, and builds text
 * from them. GetSampleValueToComputeHash appends the sample type, then every property in
 * declaration order. The only flow is to set the properties and then call the method. No validator
 * is defined here, so any text, including null, is accepted.
 */
#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System.Text;

    /// <summary>
    /// Every property is a nullable string, even ones that look numeric or boolean, such as
    /// ResetCount or PartOfDomain. They are handled purely as text, so True and true give different
    /// strings.
    /// </summary>
    [System.Serializable]
    public class WindowsInformationSample : InterrogatorTypedSample
    {
        public string? AdminPasswordStatus { get; set; }

        public string? AutomaticManagedPagefile { get; set; }

        public string? AutomaticResetBootOption { get; set; }

        public string? AutomaticResetCapability { get; set; }

        public string? BootOptionOnLimit { get; set; }

        public string? BootOptionOnWatchDog { get; set; }

        public string? BootROMSupported { get; set; }

        public string? BootupState { get; set; }

        public string? Caption { get; set; }

        public string? ChassisBootupState { get; set; }

        public string? CreationClassName { get; set; }

        public string? CurrentTimeZone { get; set; }

        public string? DayLightInEffect { get; set; }

        public string? Description { get; set; }

        public string? DNSHostName { get; set; }

        public string? Domain { get; set; }

        public string? DomainRole { get; set; }

        public string? DayLightsSavingEnabled { get; set; }

        public string? FrontPanelResetStatus { get; set; }

        public string? InfraredSupported { get; set; }

        public string? InitialLoadInfo { get; set; }

        public string? InstallDate { get; set; }

        public string? KeyBoardPasswordStatus { get; set; }

        public string? LastLoadInfo { get; set; }

        public string? NameFormat { get; set; }

        public string? NetworkServerModeEnabled { get; set; }

        public string? OEMArray { get; set; }

        public string? PartOfDomain { get; set; }

        public string? PauseAfterReset { get; set; }

        public string? PCSystemType { get; set; }

        public string? PowerManagementCapabilities { get; set; }

        public string? PowerManagementSupported { get; set; }

        public string? PowerOnPasswordStatus { get; set; }

        public string? PowerState { get; set; }

        public string? PowerSupplyState { get; set; }

        public string? PrimaryOwnerContact { get; set; }

        public string? PrimaryOwnerName { get; set; }

        public string? ResetCapability { get; set; }

        public string? ResetCount { get; set; }

        public string? ResetLimit { get; set; }

        public string? Roles { get; set; }

        public string? Status { get; set; }

        public string? SupportedContactDescription { get; set; }

        public string? SystemStartupDelay { get; set; }

        public string? SystemStartupOptions { get; set; }

        public string? SystemStartupSetting { get; set; }

        public string? SystemType { get; set; }

        public string? ThermalState { get; set; }

        /// <summary>
        /// TotalPhysicalMemory stays text and is never parsed, so no size arithmetic or range check
        /// applies to it.
        /// </summary>
        public string? TotalPhysicalMemory { get; set; }

        public string? WakeUpType { get; set; }

        public string? Workgroup { get; set; }

        public string? ProcessorAddressWidth { get; set; }

        /// <summary>
        /// WindowsInformationSamples is the value appended first by GetSampleValueToComputeHash.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.WindowsInformationSamples;

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // Because the sample type comes first, this sample's string starts differently from
            // the strings of samples of other types.
            stringBuilder.Append(this.SampleType);
            // Each value below is appended as is, with no separator. A null property adds nothing,
            // so null and empty text give the same result, and adjacent values run together.
            stringBuilder.Append(this.AdminPasswordStatus);
            stringBuilder.Append(this.AutomaticManagedPagefile);
            stringBuilder.Append(this.AutomaticResetBootOption);
            stringBuilder.Append(this.AutomaticResetCapability);
            stringBuilder.Append(this.BootOptionOnLimit);
            stringBuilder.Append(this.BootOptionOnWatchDog);
            stringBuilder.Append(this.BootROMSupported);
            stringBuilder.Append(this.BootupState);
            stringBuilder.Append(this.Caption);
            stringBuilder.Append(this.ChassisBootupState);
            stringBuilder.Append(this.CreationClassName);
            stringBuilder.Append(this.CurrentTimeZone);
            stringBuilder.Append(this.DayLightInEffect);
            stringBuilder.Append(this.Description);
            stringBuilder.Append(this.DNSHostName);
            stringBuilder.Append(this.Domain);
            stringBuilder.Append(this.DomainRole);
            // DayLightsSavingEnabled follows DomainRole here, matching the property list. Keep
            // this sequence in step when properties are added or moved, because a property that is
            // left out never affects the string.
            stringBuilder.Append(this.DayLightsSavingEnabled);
            stringBuilder.Append(this.FrontPanelResetStatus);
            stringBuilder.Append(this.InfraredSupported);
            stringBuilder.Append(this.InitialLoadInfo);
            stringBuilder.Append(this.InstallDate);
            stringBuilder.Append(this.KeyBoardPasswordStatus);
            stringBuilder.Append(this.LastLoadInfo);
            stringBuilder.Append(this.NameFormat);
            stringBuilder.Append(this.NetworkServerModeEnabled);
            stringBuilder.Append(this.OEMArray);
            stringBuilder.Append(this.PartOfDomain);
            stringBuilder.Append(this.PauseAfterReset);
            stringBuilder.Append(this.PCSystemType);
            stringBuilder.Append(this.PowerManagementCapabilities);
            stringBuilder.Append(this.PowerManagementSupported);
            stringBuilder.Append(this.PowerOnPasswordStatus);
            stringBuilder.Append(this.PowerState);
            stringBuilder.Append(this.PowerSupplyState);
            stringBuilder.Append(this.PrimaryOwnerContact);
            stringBuilder.Append(this.PrimaryOwnerName);
            stringBuilder.Append(this.ResetCapability);
            stringBuilder.Append(this.ResetCount);
            stringBuilder.Append(this.ResetLimit);
            stringBuilder.Append(this.Roles);
            stringBuilder.Append(this.Status);
            stringBuilder.Append(this.SupportedContactDescription);
            stringBuilder.Append(this.SystemStartupDelay);
            stringBuilder.Append(this.SystemStartupOptions);
            stringBuilder.Append(this.SystemStartupSetting);
            stringBuilder.Append(this.SystemType);
            stringBuilder.Append(this.ThermalState);
            stringBuilder.Append(this.TotalPhysicalMemory);
            stringBuilder.Append(this.WakeUpType);
            stringBuilder.Append(this.Workgroup);
            // ProcessorAddressWidth is the last value appended. A new property needs its own
            // Append line, or changes to it leave the returned string unchanged.
            stringBuilder.Append(this.ProcessorAddressWidth);
            // The returned string also holds any text the caller put in the builder before the
            // call.
            return stringBuilder.ToString();
        }
    }
}
