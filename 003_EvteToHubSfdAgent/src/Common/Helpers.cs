/*
 * Turns any object into indented JSON using Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace EvteTo.Hub.SfdAgent.Common
{
    public static class Helpers
    {
        public static string ObjectToJson(object value) => JsonConvert.SerializeObject(value, Formatting.Indented);
    }
}
