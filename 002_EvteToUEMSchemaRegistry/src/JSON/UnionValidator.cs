using Avro;
using EnsureThat;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace EvteTo.UEM.SchemaRegistry.JSON
{
    /// <summary>
    /// Validates a JSON token against the member schemas of an Avro union.
    /// </summary>
    internal sealed class UnionValidator : IAvroTypeValidator
    {
        internal UnionValidator(UnionSchema schema, JToken defaultValue = null)
        {
            Ensure.That(schema).IsNotNull();

            this.Schema = schema;
            this.DefaultValue = defaultValue;
            // Union maps to Object in the type map.
            this.Type = TypeMaps.AvroToJsonTypeMap[this.Schema.Name];
            this.UnionSchemas = schema.Schemas;
        }

        public JTokenType Type { get; }

        public Schema Schema { get; }

        private IList<Schema> UnionSchemas { get; }

        /// <summary>
        /// The default of the field that holds the union; Avro keeps it on the field.
        /// </summary>
        private JToken DefaultValue { get; }

        /// <summary>
        /// A null token is valid when the first schema of the union is null typed.
        /// Otherwise the union is conformant if both the following two are true:
        ///     - The union's default value is valid for the first schema.
        ///     - At least one of the remaining schemas returns true for "IsValid".
        /// </summary>
        public bool IsValid(JToken jToken)
        {
            // An empty union throws here.
            var firstSchema = this.UnionSchemas.First();
            if (firstSchema.Tag == Schema.Type.Null)
            {
                if (jToken == null || jToken.Type == JTokenType.Null)
                {
                    return true;
                }
            }

            // Without a field default, a JSON null is checked against the first schema instead.
            var convertedToken1 = this.DefaultValue ?? JValue.CreateNull();


            var valid1 = ValidatorFactory.CreateValidator(firstSchema)
                .IsValid(convertedToken1);

            // The token is tested only against schemas after the first, so a value matching only
            // the first member fails.
            return valid1 && this.UnionSchemas.Skip(1).Any(
                schema => ValidatorFactory.CreateValidator(schema).IsValid(jToken));
        }
    }
}
