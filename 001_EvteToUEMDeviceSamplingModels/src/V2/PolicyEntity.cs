namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// A device sample class for queuing policy entity from UEMv2 devices.
    /// </summary>
    [Serializable]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class PolicyEntity
    {
        /// <summary>
        /// Gets or sets the log property.
        /// </summary>
        public string Logs { get; set; }

        /// <summary>
        /// Gets or sets the policy job id.
        /// </summary>
        public long PolicyJobId { get; set; }

        /// <summary>
        /// Gets or sets The status of the polices applied to the device.
        /// </summary>
        public long Status { get; set; }

        /// <summary>
        /// Gets or sets the retry count.
        /// </summary>
        public int RetryCount { get; set; }

        /// <summary>
        /// Gets or sets If the status must be sent to the agent.
        /// </summary>
        public bool Force { get; set; }

        /// <summary>
        /// Gets or sets  The policy uuid.
        /// </summary>
        public Guid Uuid { get; set; }

        /// <summary>
        /// Gets or sets  The product uuid.
        /// </summary>
        public Guid ProductUuid { get; set; }

        /// <summary>
        /// Gets or sets  The product version.
        /// </summary>
        public int ProductVersion { get; set; }
    }
}
