/*
 * Lists the sources an app sample can come from, with fixed values 1 to 5, and StringEnumConverter
 * writes each one as its name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace EvteTo.UEM.DeviceSampling.Models
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AppSampleSource
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        MDM = 1,
        LanvarenWindowsProtectionAgent = 2,
        WindowsAppDeployment = 3,
        MacOsMunki = 4,
        Beacon = 5,
    }
}
