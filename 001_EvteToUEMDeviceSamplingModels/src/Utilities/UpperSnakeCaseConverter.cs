/*
 * A Json.NET converter for string values that passes both read and written strings through
 * ToSnakeCase with true. It holds no state, so one instance can serve any property.
 */
using Newtonsoft.Json;
using System;

namespace EvteTo.UEM.DeviceSampling.Models.Utilities
{
    public class UpperSnakeCaseConverter : JsonConverter<string>
    {
        public override string ReadJson(JsonReader reader, Type objectType, string existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null makes reader.Value null, which is returned as null.
            return reader.Value?.ToString().ToSnakeCase(true);
        }

        public override void WriteJson(JsonWriter writer, string value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToSnakeCase(true));
        }
    }
}
