/*
 * Serializable sensor attribute record holding only data. Within this namespace its name hides
 * System.Attribute, so code here must qualify the framework type.
 */
using System;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Sensors
{
    [Serializable]
    public sealed class Attribute
    {
        public string Id { get; set; }
        public string Uuid { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string Operation { get; set; }
        public DateTime ExecutedAt { get; set; }
        public string DataType { get; set; }
        public bool AllowInSmartGroup { get; set; }
        public bool AllowInLookUp { get; set; }
        public string Category { get; set; }
    }
}
