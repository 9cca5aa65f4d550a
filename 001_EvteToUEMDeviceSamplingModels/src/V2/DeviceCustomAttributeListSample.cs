/*
 * Wraps a list of custom attribute entries. It builds its hash string from the sample type
 * followed by four values per entry, in list order.
 */
using System.Collections.Generic;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    public class DeviceCustomAttributeListSample : InterrogatorTypedSample
    {
        public List<DeviceCustomAttributeEntity> AttributeEntries { get; set; }

        public override SampleTypes SampleType => SampleTypes.DeviceCustomAttribute;
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            // A null list and an empty list both yield just the sample type. Each element must be
            // non-null, because its properties are read directly.
            if (AttributeEntries == null) return stringBuilder.ToString();
            foreach (var ad in AttributeEntries)
            {
                stringBuilder.Append(ad.ApplicationGroupId);
                stringBuilder.Append(ad.AttributeId);
                stringBuilder.Append(ad.AttributeValue);
                stringBuilder.Append(ad.IsPersisted);
            }
            return stringBuilder.ToString();
        }
    }
}
