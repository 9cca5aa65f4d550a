/*
 * WMI sample of six string fields: computer name and identifier, battery, processor, BIOS and
 * network id. Its override appends the WindowsWmiSamples type name and then the six fields in that
 * fixed order, with no separators. A null field adds nothing, so the next value follows directly.
 */
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [System.Serializable]
    public class WindowsWmiSample : InterrogatorTypedSample
    {
        #region Public Properties
        public string ComputerName { get; set; }
        public string ComputerIdentifier { get; set; }
        public string BatteryName { get; set; }
        public string ProcessorName { get; set; }
        public string Bios { get; set; }
        public string NetworkID { get; set; }
        #endregion

        public override SampleTypes SampleType => SampleTypes.WindowsWmiSamples;

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(this.ComputerName);
            stringBuilder.Append(this.ComputerIdentifier);
            stringBuilder.Append(this.BatteryName);
            stringBuilder.Append(this.ProcessorName);
            stringBuilder.Append(this.Bios);
            stringBuilder.Append(this.NetworkID);
            return stringBuilder.ToString();
        }
    }
}
