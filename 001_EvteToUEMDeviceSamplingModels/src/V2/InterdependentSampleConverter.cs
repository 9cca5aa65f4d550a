/*
 * Rebuilds an InterdependentSample from JSON. The object is first read into an ExpandoObject and
 * its "Entries" or "entries" array is detached. The remaining fields are then bound to the parent.
 * Each entry is deserialized as the concrete class that
 * InterrogatorCollection.InterdependentSamplesMap gives for its sample type, and is added to the
 * parent.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    internal class InterdependentSampleConverter : JsonConverter<InterdependentSample>
    {
        private static readonly ExpandoObjectConverter ExpandoConverter = new ExpandoObjectConverter();
        public override InterdependentSample ReadJson(JsonReader reader, Type objectType, InterdependentSample existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            IReadOnlyList<object> subSamples = Array.Empty<object>();
            // ExpandoObjectConverter turns nested objects into ExpandoObjects and arrays into
            // List<object>, which is why each entry can be cast to a dictionary and the array
            // matches IReadOnlyList<object>.
            var expandoCollection = (IDictionary<string, object>)ExpandoConverter.ReadJson(reader, typeof(ExpandoObject), null, serializer);
            if (expandoCollection.TryGetValue("Entries", out var obj) || expandoCollection.TryGetValue("entries", out obj))
            {
                if(obj is IReadOnlyList<object> objList) 
                {
                    subSamples = objList;
                    // Both spellings are removed so the array is not bound again as a parent
                    // field; if the value is not an array, it stays and no children are read.
                    expandoCollection.Remove("Entries");
                    expandoCollection.Remove("entries");
                }
            }
            var interdependentSample = JObject.FromObject(expandoCollection).ToObject<InterdependentSample>();

            foreach (var subSampleValue in subSamples)
            {
                object subSampleType;
                if (((IDictionary<string, object>) subSampleValue).ContainsKey("SampleType"))
                {
                    subSampleType = ((IDictionary<string, object>) subSampleValue)["SampleType"];
                }
                else
                {
                    subSampleType = ((IDictionary<string, object>) subSampleValue)["sample_type"];
                }
                // An entry with neither key throws KeyNotFoundException. Convert.ToUInt64 accepts
                // the Int64 the reader produces for numbers. Entries whose type is not a map key
                // are skipped without error.
                var subSampleTypeEnum = (SampleTypes) Convert.ToUInt64(subSampleType);
                if (InterrogatorCollection.InterdependentSamplesMap.TryGetValue(subSampleTypeEnum, out var subSampleTuple))
                {
                    var subSample = (InterrogatorTypedSample) JObject.FromObject(subSampleValue).ToObject(subSampleTuple.Item2, serializer);
                    interdependentSample.Add(subSample);
                } 
            }

            return interdependentSample;
        }

        public override void WriteJson(JsonWriter writer, InterdependentSample value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
