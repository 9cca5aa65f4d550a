/*
 * Checks that a JSON token fits an Avro array schema by running an item validator from
 * ValidatorFactory over each element. A lone non-array token whose JSON type matches the item type
 * is accepted as a one-item array. An empty JArray is valid, since All over no items returns true.
 */
using Avro;
using EnsureThat;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace EvteTo.UEM.SchemaRegistry.JSON
{
    internal sealed class ArrayValidator : IAvroTypeValidator
    {
        internal ArrayValidator(ArraySchema schema)
        {
            Ensure.That(schema).IsNotNull();

            this.Schema = schema;
            this.Type = JTokenType.Array;
            this.ItemSchema = schema.ItemSchema;
        }

        public JTokenType Type { get; }

        public Schema Schema { get; }

        private Schema ItemSchema { get; }

        public bool IsValid(JToken jToken)
        {
            Ensure.That(jToken).IsNotNull();

            // Check if type is array.
            if (jToken is JArray jArray)
            {
                // One item validator is built per array and reused for every element; nested
                // arrays and records recurse through the factory.
                IAvroTypeValidator validator = ValidatorFactory.CreateValidator(ItemSchema);
                return jArray.All(item => validator.IsValid(item)); 
            }

            // Single objects are treated as an array with one item
            if (jToken.Type == ItemSchema.Tag.ToJTokenType())
            {
                return ValidatorFactory.CreateValidator(ItemSchema).IsValid(jToken);
            }

            return false;
        }
    }
}
