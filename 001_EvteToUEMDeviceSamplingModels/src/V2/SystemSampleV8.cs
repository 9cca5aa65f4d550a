#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System.Text;

    /// <summary>
    /// Same shape as SystemSampleV5. SystemSampleV9 derives from this class and adds to its
    /// fingerprint.
    /// </summary>
    [System.Serializable]
    public class SystemSampleV8 : SystemSampleV4
    {
        public string DisplayModel { get; set; }

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The V4 values come first, then DisplayModel. SystemSampleV9 relies on this order
            // staying the same.
            base.GetSampleValueToComputeHash(stringBuilder);
            stringBuilder.Append(this.DisplayModel);
            return stringBuilder.ToString();
        }
    }
}
