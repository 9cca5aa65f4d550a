using System;
using System.Collections.Generic;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// Class of interrogator compliance attribute sample collection
    /// </summary>
    [Serializable]
    public class DeviceComplianceAttributeSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.ComplianceAttributeSample;

        /// <summary>
        /// Device serial number or unique ID.
        /// </summary>
        public string DeviceSerialNumber { get; set; }

        /// <summary>
        ///  Device attributes list.
        /// A null value means do not update any thing.
        /// </summary>
        public List<ComplianceAttributeSample> ComplianceAttributes { get; set; }

        /// <summary>
        /// Hash input is type, serial number, then each attribute's key and value in list order. A
        /// null list appends nothing, the same as an empty list, even though null is documented to
        /// mean no update.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(DeviceSerialNumber);
            if (ComplianceAttributes != null)
            {
                foreach (var a in ComplianceAttributes)
                {
                    // Key and value run together, so key "ab" with value "c" equals key "a" with
                    // value "bc".
                    stringBuilder.Append(a.AttributeKey);
                    stringBuilder.Append(a.AttributeValue);
                }
            }
            return stringBuilder.ToString();
        }
    }
}
