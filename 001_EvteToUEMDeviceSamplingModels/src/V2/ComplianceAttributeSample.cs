using System;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// Class representing compliance attribute key / value pair
    /// </summary>
    [Serializable]
    public class ComplianceAttributeSample
    {
        /// <summary>
        /// Compliance attribute key.
        /// </summary>
        public string AttributeKey { get; set; }

        /// <summary>
        /// Compliance attribute value.
        /// </summary>
        public string AttributeValue { get; set; }
    }
}
