using System.Collections.Generic;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.EpsonPrinter
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="EpsonCustomSettingsPayload" />
    /// </summary>
    [DataContract]
    public class EpsonCustomSettingsPayload
    {
        /// <summary>
        /// Gets or sets the KeyValue
        /// </summary>
        [DataMember(Name = "Array", EmitDefaultValue = false)]
        public List<CustomKeyValuePair> KeyValue { get; set; } = null;
    }
}
