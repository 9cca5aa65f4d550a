/*
 * Accepts a JSON token for an Avro enum when it is a non-null value whose string form equals one
 * of the schema's symbols exactly, using case-sensitive ordinal comparison.
 */
using Avro;
using EnsureThat;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace EvteTo.UEM.SchemaRegistry.JSON
{
    internal sealed class EnumValidator : IAvroTypeValidator
    {
        internal EnumValidator(EnumSchema schema)
        {
            Ensure.That(schema).IsNotNull();

            this.Schema = schema;
            this.Type = JTokenType.Object;
            this.Symbols = schema.Symbols;
        }

        public JTokenType Type { get; }

        public Schema Schema { get; }

        private IList<string> Symbols { get; }

        public bool IsValid(JToken jToken)
        {
            Ensure.That(jToken).IsNotNull();

            if (jToken is JValue jValue && jValue.Value != null)
            {
                // Value<string>() converts scalars, so the number 1 becomes "1" and matches only a
                // symbol spelled "1".
                return this.Symbols.Any(symbol => symbol.Equals(jToken.Value<string>()));
            }

            return false;
        }
    }
}
