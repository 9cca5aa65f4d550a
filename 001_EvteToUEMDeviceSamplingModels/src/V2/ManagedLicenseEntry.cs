namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;

    /// <summary>
    /// A purchased app licence entry.
    /// </summary>
    [Serializable]
    public class ManagedLicenseEntry
    {
        /// <summary>
        /// The bundle identifier
        /// </summary>
        public string BundleIdentifier { get; set; }

        /// <summary>
        /// The Id of the app license from iTunes.
        /// </summary>
        public string LicenseContentId { get; set; }

        /// <summary>
        /// The status of the application.
        /// </summary>
        public ManagedStatus Status { get; set; }
    }
}
