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
        /// <summary>
        /// Name of the schema property read as the union's default.
        /// </summary>
        private const string DefaultValuePropertyName = "default";
        internal UnionValidator(UnionSchema schema)
        {
            Ensure.That(schema).IsNotNull();

            this.Schema = schema;
            // Union maps to Object in the type map.
            this.Type = TypeMaps.AvroToJsonTypeMap[this.Schema.Name];
            this.UnionSchemas = schema.Schemas;
        }

        public JTokenType Type { get; }

        public Schema Schema { get; }

        private IList<Schema> UnionSchemas { get; }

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

            // The default is read from the union schema itself; when blank, a JSON null is checked
            // against the first schema instead.
            var defaultValue = Schema.GetProperty(DefaultValuePropertyName);

            var convertedToken1 = !string.IsNullOrWhiteSpace(defaultValue)
                ? JToken.FromObject(defaultValue)
                : JValue.CreateNull();


            var valid1 = ValidatorFactory.CreateValidator(firstSchema)
                .IsValid(convertedToken1);

            // The token is tested only against schemas after the first, so a value matching only
            // the first member fails.
            return valid1 && this.UnionSchemas.Skip(1).Any(
                schema => ValidatorFactory.CreateValidator(schema).IsValid(jToken));
        }
    }
}
