/*
 * Sample holding a list of resource statuses. Its override appends the SampleType and then, for
 * each status in list order, its uuid, name, action status and action. It then returns the
 * builder's whole text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Resource
{
    /// <summary>
    /// ResourceStatusMessageSample provides the status of all resources(Fetch Resource, Fetch Inventory) on the device.
    /// </summary>
    [Serializable]
    public class ResourceStatusMessageSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.Unknown;
        public List<ResourceStatus> ResourceStatuses { get; set; }
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            // A null list yields only the name of SampleTypes.Unknown. List elements are
            // dereferenced, so they must not be null.
            if (this.ResourceStatuses != null)
            {
                foreach (var status in ResourceStatuses)
                {
                    stringBuilder.Append(status.ResourceUuid);
                    stringBuilder.Append(status.Name);
                    stringBuilder.Append(status.ResourceActionStatus);
                    stringBuilder.Append(status.Action);
                }
            }
            return stringBuilder.ToString();
        }
    }
}
