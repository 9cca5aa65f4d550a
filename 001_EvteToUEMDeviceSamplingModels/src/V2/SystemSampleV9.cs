#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Text;

    /// <summary>
    /// Adds the last reboot time on top of the V8 values, including DisplayModel.
    /// </summary>
    [System.Serializable]
    public class SystemSampleV9 : SystemSampleV8
    {
        public DateTime? LastRebootTime { get; set; }

        /// <summary>
        /// Override the GetSampleValueToComputeHash
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>the string value after appending</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // Appends the V4 values and DisplayModel first, so LastRebootTime is always the final
            // piece.
            base.GetSampleValueToComputeHash(stringBuilder);
            // A null time appends nothing. A set time is formatted with the current culture.
            stringBuilder.Append(this.LastRebootTime);
            return stringBuilder.ToString();
        }
    }
}
