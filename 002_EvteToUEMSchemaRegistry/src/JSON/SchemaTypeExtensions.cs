using Avro;
using Newtonsoft.Json.Linq;

namespace EvteTo.UEM.SchemaRegistry.JSON
{
    /// <summary>
    /// Names and JSON token types of Avro schema types, as the validators' type map keys them.
    /// </summary>
    internal static class SchemaTypeExtensions
    {
        /// <summary>
        /// Avro's own type name, such as "string", "record" or "enum".
        /// </summary>
        public static string GetName(this Schema.Type type) => Schema.GetTypeString(type);

        /// <summary>
        /// The JSON token type that a value of this Avro type takes; None for a type without one.
        /// </summary>
        public static JTokenType ToJTokenType(this Schema.Type type) =>
            TypeMaps.AvroToJsonTypeMap.TryGetValue(type.GetName(), out var jTokenType) ? jTokenType : JTokenType.None;
    }
}
