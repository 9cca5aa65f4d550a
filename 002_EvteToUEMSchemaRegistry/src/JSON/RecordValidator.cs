using Avro;
using EnsureThat;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace EvteTo.UEM.SchemaRegistry.JSON
{
    internal sealed class RecordValidator : IAvroTypeValidator
    {
        internal RecordValidator(RecordSchema schema)
        {
            Ensure.That(schema).IsNotNull();

            this.Schema = schema;
            this.Type = JTokenType.Object;
            this.Fields = schema.Fields;
        }

        public JTokenType Type { get; }

        public Schema Schema { get; }

        private IList<Field> Fields { get; }

        /// <summary>
        /// Every schema field must validate; extra JSON properties are ignored.
        /// </summary>
        public bool IsValid(JToken jToken)
        {
            Ensure.That(jToken).IsNotNull();

            // Validate if jToken is a JObject. Return false otherwise.
            if (jToken is JObject jObject)
            {
                // Validate if all properties in the FIELD exist in the JToken.
                return this.Fields.All(
                    (field) =>
                    {
                        /*
                            JSON Schema Validator may eliminate one or more fields for any given Union type.
                            Those fields should be still passed for the validator to judge. When the validator
                            gets "null" it should treat the match as valid.
                        */
                        var jTokenValue = jObject.GetValue(field.Name, System.StringComparison.InvariantCultureIgnoreCase) ?? JValue.CreateNull();

                        return ValidatorFactory.CreateValidator(field.Schema, field.DefaultValue).IsValid(jTokenValue);
                    });
            }
            // Arrays and scalars never match a record.
            return false;
        }
    }
}
