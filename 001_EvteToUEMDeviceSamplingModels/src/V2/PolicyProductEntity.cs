namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// A device sample class for queuing PolicyProductEntity from UEMv2 devices.
    /// </summary>
    [Serializable]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class PolicyProductEntity
    {
        /// <summary>
        /// Gets or sets product policy id.
        /// </summary>
        public long PolicyProductId { get; set; }

        /// <summary>
        /// Gets or sets product status.
        /// </summary>
        public short Status { get; set; }

        /// <summary>
        /// Gets or sets product version.
        /// </summary>
        public short Version { get; set; }

        /// <summary>
        /// Gets or sets product policy uuid associated with the device.
        /// </summary>
        public Guid Uuid { get; set; }
    }
}
