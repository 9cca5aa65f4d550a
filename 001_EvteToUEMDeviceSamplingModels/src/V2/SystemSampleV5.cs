#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System.Text;

    /// <summary>
    /// Extends the V4 system report with one display-model value, which is appended after all base
    /// values in the fingerprint.
    /// </summary>
    [System.Serializable]
    public class SystemSampleV5 : SystemSampleV4
    {
        public string DisplayModel { get; set; }

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The base values must be appended first so that the fingerprint keeps the same order
            // as V4, with DisplayModel as the final piece.
            base.GetSampleValueToComputeHash(stringBuilder);
            // A null DisplayModel appends nothing, so null and an empty string give the same
            // fingerprint.
            stringBuilder.Append(this.DisplayModel);
            return stringBuilder.ToString();
        }
    }
}
