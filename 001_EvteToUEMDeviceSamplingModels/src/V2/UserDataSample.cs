#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System.Text;

    /// <summary>
    /// A single nullable flag. Its fingerprint is the sample type plus "True", "False" or nothing.
    /// </summary>
    [System.Serializable]
    public class UserDataSample : InterrogatorTypedSample
    {
        public bool? IsFolderSync { get; set; }

        public override SampleTypes SampleType => SampleTypes.UserDataSample;

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // A null value appends nothing, so the fingerprint for null is just the sample type.
            stringBuilder.Append(this.IsFolderSync);
            return stringBuilder.ToString();
        }
    }
}
