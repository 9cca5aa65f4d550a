namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;

    /// <summary>
    /// Class for PayloadContent details included with OnDeviceConfigurations.
    /// </summary>
    [Serializable]
    public class PayloadContent
    {
        /// <summary>
        /// Gets or sets the PayloadType.
        /// </summary>
        /// <returns>The PayloadType.</returns>
        public string PayloadType { get; set; }

        /// <summary>
        /// Gets or sets the PayloadVersion.
        /// </summary>
        /// <returns>The PayloadVersion.</returns>
        public int PayloadVersion { get; set; }

        /// <summary>
        /// Gets or sets the PayloadIdentifier.
        /// </summary>
        /// <returns>The PayloadIdentifier.</returns>
        public string PayloadIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the PayloadUUID.
        /// </summary>
        /// <returns>The PayloadUUID.</returns>
        public string PayloadUUID { get; set; }

        /// <summary>
        /// Gets or sets the PayloadDisplayName.
        /// </summary>
        /// <returns>The PayloadDisplayName.</returns>
        public string PayloadDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the PayloadDescription.
        /// </summary>
        /// <returns>The PayloadDescription.</returns>
        public string PayloadDescription { get; set; }

        /// <summary>
        /// Gets or sets the PayloadOrganization.
        /// </summary>
        /// <returns>The PayloadOrganization.</returns>
        public string PayloadOrganization { get; set; }
    }
}
