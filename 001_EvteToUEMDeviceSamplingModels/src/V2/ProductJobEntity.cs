namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// A device sample class for queuing product job entity from UEMv2 devices.
    /// </summary>
    [Serializable]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class ProductJobEntity
    {
        /// <summary>
        /// Gets or sets  The job uuid.
        /// </summary>
        public Guid Uuid { get; set; }

        /// <summary>
        /// Gets or sets the log property.
        /// </summary>
        public string Logs { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        public ProductJobStatus Status { get; set; }

        /// <summary>
        /// Gets or sets  The product uuid.
        /// </summary>
        public Guid ProductUuid { get; set; }

        /// <summary>
        /// Gets or sets  The product version.
        /// </summary>
        public int ProductVersion { get; set; }

        /// <summary>
        /// Gets or sets the retry count.
        /// </summary>
        public int RetryCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether
        /// Gets or sets If the status must be sent to the agent.
        /// </summary>
        public bool Force { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
