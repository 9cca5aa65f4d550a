/*
 * Defines a named sensor reading and a sample that holds a list of them. The sample turns its
 * flags and each sensor's name, uuid and attribute fields into hash text on a caller-supplied
 * builder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using FluentValidation;
using Newtonsoft.Json;
using EvteTo.UEM.DeviceSampling.Models.V2;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public sealed class SensorEntity
    {
        public Guid Uuid { get; set; }

        public string Name { get; set; }

        public V2.Sensors.Attribute Value { get; set; }
    }

    [Serializable]
    public class SensorListSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Set once by the auto-property initializer and read-only afterwards.
        /// </summary>
        public override SampleTypes SampleType { get; } = SampleTypes.DeviceSensorSample;

        public bool IsPartial { get; set; }

        public List<SensorEntity> Sensors { get; set; }

        /// <summary>
        /// Starts with IsComparable and IsPartial rather than the sample type. Then, for each
        /// sensor, it appends the name and uuid, and appends the five attribute fields only when
        /// Value is set. A null Sensors list adds nothing.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(IsComparable);
            stringBuilder.Append(IsPartial);
            if (this.Sensors != null)
            {
                foreach (var val in this.Sensors)
                {
                    stringBuilder.Append(val.Name);
                    stringBuilder.Append(val.Uuid);
                    if (val.Value != null)
                    {
                        stringBuilder.Append(val.Value.Name);
                        stringBuilder.Append(val.Value.Uuid);
                        stringBuilder.Append(val.Value.Operation);
                        stringBuilder.Append(val.Value.Id);
                        stringBuilder.Append(val.Value.Value);
                    }
                }
            }
            return stringBuilder.ToString();
        }
    }
}
