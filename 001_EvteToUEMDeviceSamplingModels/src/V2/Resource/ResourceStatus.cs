using System;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Resource
{

    /// <summary>
    /// Status of the resources as part of resource action
    /// </summary>
    [Serializable]
    public class ResourceStatus
    {
        /// <summary>
        /// One resource in a resource action and its outcome. The fields are hashed in declaration
        /// order.
        /// </summary>
        public Guid ResourceUuid { get; set; }
        public string Name { get; set; }
        public ResourceActionStatus ResourceActionStatus { get; set; }
        public ResourceActionType Action { get; set; }
    }
}
