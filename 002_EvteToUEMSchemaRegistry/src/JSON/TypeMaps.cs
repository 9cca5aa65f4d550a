/*
 * Holds the lookup from Avro type names to the JSON token types that validators compare against;
 * unknown names throw KeyNotFoundException.
 */
using Avro;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace EvteTo.UEM.SchemaRegistry.JSON
{
    internal static class TypeMaps
    {
        /// <summary>
        /// Mapping Avro Types to Json Types
        /// </summary>
        public static readonly IDictionary<string, JTokenType> AvroToJsonTypeMap = new Dictionary<string, JTokenType>
        {
            // Primitive Types
            { Schema.Type.Null.GetName(), JTokenType.Null },
            { Schema.Type.String.GetName(), JTokenType.String },
            { Schema.Type.Int.GetName(), JTokenType.Integer },
            { Schema.Type.Long.GetName(), JTokenType.Integer },
            { Schema.Type.Float.GetName(), JTokenType.Float },
            { Schema.Type.Double.GetName(), JTokenType.Float },
            { Schema.Type.Boolean.GetName(), JTokenType.Boolean },
            { Schema.Type.Bytes.GetName(), JTokenType.String },
 
            // Complex Types
            { Schema.Type.Error.GetName(), JTokenType.Object },
            { Schema.Type.Record.GetName(), JTokenType.Object },
            { Schema.Type.Enumeration.GetName(), JTokenType.Object },
            { Schema.Type.Array.GetName(), JTokenType.Array },
            { Schema.Type.Union.GetName(), JTokenType.Object },
            { Schema.Type.Union.GetName() + "_default", JTokenType.Array },
        };
    }
}
