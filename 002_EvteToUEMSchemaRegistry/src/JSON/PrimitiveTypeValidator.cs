/*
 * Maps a primitive Avro schema to its JSON token type through TypeMaps and requires the token to
 * have that type.
 */
using Avro;
using EnsureThat;
using Newtonsoft.Json.Linq;

namespace EvteTo.UEM.SchemaRegistry.JSON
{
    internal sealed class PrimitiveTypeValidator : IAvroTypeValidator
    {
        internal PrimitiveTypeValidator(PrimitiveSchema schema)
        {
            Ensure.That(schema).IsNotNull();

            this.Schema = schema;
            this.Type = TypeMaps.AvroToJsonTypeMap[this.Schema.Name];
        }

        public JTokenType Type { get; }

        public Schema Schema { get; }

        public bool IsValid(JToken jToken)
        {
            Ensure.That(jToken).IsNotNull();

            // An Integer token also passes a Float type, so 3 is valid for double, but 3.5 is not
            // valid for int.
            return jToken.Type == this.Type
                || (this.Type == JTokenType.Float && jToken.Type == JTokenType.Integer);
        }
    }
}
