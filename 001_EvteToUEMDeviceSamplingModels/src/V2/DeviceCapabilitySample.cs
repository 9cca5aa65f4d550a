/*
 * Records a device's manufacturer id, its enterprise API version details and a raw capability byte
 * array. It builds its hash string from the sample type, the two integers, the three strings and
 * then every capability byte.
 */
using System;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{

    [Serializable]
    public class DeviceCapabilitySample : InterrogatorTypedSample
    {
        public int ManufacturerId { get; set; }

        public int EnterpriseApiVersion { get; set; }

        public string EnterpriseVersionDescription { get; set; }

        public byte[] Capabilities { get; set; }

        public string EnterpriseVersion { get; set; }

        public string EnterpriseBrandName { get; set; }

        public override SampleTypes SampleType => SampleTypes.DeviceCapacitySample;
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(ManufacturerId);
            stringBuilder.Append(EnterpriseApiVersion);

            stringBuilder.Append(EnterpriseVersionDescription);
            stringBuilder.Append(EnterpriseVersion);
            stringBuilder.Append(EnterpriseBrandName);
            // Capabilities are appended last, out of declared order. Each byte is appended as a
            // decimal number with no separator, so {1, 20} adds "120"; a null array adds nothing.
            if (Capabilities != null)
            {
                foreach (var c in Capabilities)
                {
                    stringBuilder.Append(c);
                }
            }
            return stringBuilder.ToString();
        }
    }
}
