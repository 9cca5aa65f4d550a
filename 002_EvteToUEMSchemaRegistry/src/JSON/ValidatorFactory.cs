/*
 * Builds the validator for a schema by switching on its Avro tag. Record, array and union
 * validators call back into this factory for their nested schemas, so a whole schema tree is
 * checked recursively. Each call returns a new instance.
 */
using Avro;
using Newtonsoft.Json.Linq;
using System;

namespace EvteTo.UEM.SchemaRegistry.JSON
{
    internal static class ValidatorFactory
    {
        /// <summary>
        /// The default is the field's, which a union checks against its first schema.
        /// </summary>
        public static IAvroTypeValidator CreateValidator(Schema schema, JToken defaultValue = null)
        {
            // A null schema throws NullReferenceException here. Because the tag determines the
            // branch, each as-cast matches the constructor it feeds.
            switch (schema.Tag)
            {
                case Schema.Type.Null:
                    return new NullValidator();
                case Schema.Type.Boolean:
                case Schema.Type.Bytes:
                case Schema.Type.String:
                case Schema.Type.Int:
                case Schema.Type.Long:
                case Schema.Type.Double:
                case Schema.Type.Float:
                    return new PrimitiveTypeValidator(schema as PrimitiveSchema);
                case Schema.Type.Array:
                    return new ArrayValidator(schema as ArraySchema);
                case Schema.Type.Union:
                    return new UnionValidator(schema as UnionSchema, defaultValue);
                case Schema.Type.Enumeration:
                    return new EnumValidator(schema as EnumSchema);
                case Schema.Type.Record:
                    return new RecordValidator(schema as RecordSchema);
                // Tags with no branch, such as Map or Fixed, end up here.
                default:
                    throw new InvalidOperationException("Unsupported schema type.");
            }
        }
    }
}
