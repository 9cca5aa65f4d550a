/*
 * Carries one latitude/longitude pair and appends the sample type and both coordinates for
 * hashing.
 */
using System;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class DeviceLocationSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.IbeaconAreaSample;

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            // Doubles are formatted with the current culture, so the decimal separator follows the
            // running thread's culture.
            stringBuilder.Append(Latitude);
            stringBuilder.Append(Longitude);
            return stringBuilder.ToString();
        }
    }
}
