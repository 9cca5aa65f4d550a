namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// A device sample class for queuing PolicyEventActionEnity from UEMv2 devices.
    /// </summary>
    [Serializable]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class PolicyEventActionEntity
    {
        /// <summary>
        /// Gets or sets device policy event action status id.
        /// </summary>
        public short EventActionDeviceStatusId { get; set; }

        /// <summary>
        /// Gets or sets event action id.
        /// </summary>
        public long EventActionId { get; set; }

        /// <summary>
        /// Gets or sets version installed value.
        /// </summary>
        public short VersionInstalled { get; set; }

        /// <summary>
        /// Gets or sets policy event action uuid associated with the device.
        /// </summary>
        public Guid Uuid { get; set; }
    }
}
