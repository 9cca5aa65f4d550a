using System.Collections.Generic;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Printers.DataMaxPrinter
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines the <see cref="DataMaxCustomSettingPayload" />
    /// </summary>
    [DataContract]
    public class DataMaxCustomSettingPayload
    {
        /// <summary>
        /// Gets or sets the KeyValue
        /// </summary>
        [DataMember(Name = "Array", EmitDefaultValue = false)]
        public List<CustomKeyValuePair> KeyValue { get; set; } = null;
    }
}
