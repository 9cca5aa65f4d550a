/*
 * Reports a single DeviceGuardStatus flag and builds text from the sample type followed by that
 * flag.
 */
#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System.Text;

    [System.Serializable]
    public class WindowsSecurityInformationSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.WindowsSecurityInformationSample;

        /// <summary>
        /// Non-nullable, so an unset value is false, and the string always ends in True or False.
        /// </summary>
        public bool DeviceGuardStatus { get; set; }

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            stringBuilder.Append(this.DeviceGuardStatus);
            return stringBuilder.ToString();
        }
    }
}
