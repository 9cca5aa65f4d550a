/*
 * Deserializes JSON text into a given type with System.Text.Json. A null or empty string yields
 * null, or the type's default in the generic form, and parse errors reach the caller.
 */
using System;
using System.Text.Json;

namespace EvteTo.Hub.SfdAgent.Serialization
{
    public static class Json
    {
        public static T Deserialize<T>(string json)
        {
            var instance = Deserialize(typeof(T), json);
            if (instance != null)
            {
                return (T) instance;
            }

            // Reached for empty input, or when the JSON itself deserializes to null.
            return default;
        }

        public static object Deserialize(Type type, string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                return JsonSerializer.Deserialize(json, type);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
