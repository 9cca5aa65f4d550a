namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class for app configuration profile settings which is received along with on device configurations.
    /// </summary>
    [Serializable]
    public class ProfileEntry
    {
        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <returns>The key.</returns>
        public string Key { get; set; }

        /// <summary>
        /// Gets or sets the list of RestrictionEntry.
        /// </summary>
        /// <returns>The list of RestrictionEntry.</returns>
        public List<RestrictionEntry> Restrictions { get; set; }
    }
}
