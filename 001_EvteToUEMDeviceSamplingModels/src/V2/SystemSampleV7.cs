#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System.Text;

    /// <summary>
    /// Same shape as SystemSampleV5: V4 values followed by a nullable DisplayModel.
    /// </summary>
    [System.Serializable]
    public class SystemSampleV7 : SystemSampleV4
    {
        public string? DisplayModel { get; set; }

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The base values come first; DisplayModel is always the last piece of the
            // fingerprint.
            base.GetSampleValueToComputeHash(stringBuilder);
            // A null value appends nothing, so null matches an empty string here.
            stringBuilder.Append(this.DisplayModel);
            return stringBuilder.ToString();
        }
    }
}
