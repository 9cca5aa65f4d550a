namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;

    /// <summary>
    /// Adds expiry and licence state. Both are kept as strings, with no parsing.
    /// </summary>
    [Serializable]
    public class ManagedLicenseEntryV2 : ManagedLicenseEntry
    {
        /// <summary>
        /// The Expiry date timestamp
        /// </summary>
        public string Expiry { get; set; }

        /// <summary>
        /// The License state. (Present , Absent)
        /// </summary>
        public string LicenseState { get; set; }
    }
}
