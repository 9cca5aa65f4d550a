using System;
using System.Linq;
using Avro;
using Newtonsoft.Json;
using EnsureThat;
using EvteTo.UEM.SchemaRegistry.JSON;
using EvteTo.UEM.SchemaRegistry.Repositories.Global;
using System.Threading.Tasks;

namespace EvteTo.UEM.SchemaRegistry
{
    /// <summary>
    /// Semantic tags for values beyond their Avro primitive type.
    /// </summary>
    public enum UemLogicalType
    {
        NONE,
        VERSION,
        CUSTOM_VERSION,
        IP_ADDRESS_V4,
        UUID,
        UNIX_EPOCH,
        ISO_8601,
        INT_BOOLEAN
    }

    /// <summary>
    /// Looks up schemas by URI and returns their JSON text.
    /// </summary>
    public interface ISchemaRegistry
    {
        /// <summary>
        /// Returns a given schema
        /// </summary>
        /// <param name="schemaUri">A schema URI that idetifies a resource to return.</param>
        /// <returns>A string containing a JSON for the given resource. If the capability with the given URI is not
        /// avaialble in the registry, an exception is thrown. </returns>
        string GetSchema(string schemaUri);

        /// <summary>
        /// Returns a list of schema URIs.
        /// </summary>
        /// <param name="ns">Optional namespace parameter to filter the results. Only include schemas from the given namespace</param>
        /// <returns>A list of URIs</returns>
        string[] ListSchemas(string ns = null);
    }

    /// <summary>
    /// Resolves URIs and attribute paths to parsed Avro schemas and fields.
    /// </summary>
    public interface ISchemaResolver
    {
        /// <summary>
        /// Returns a record schema.
        /// </summary>
        /// <param name="schemaUri">A schema URI that idetifies a resource to return.</param>
        /// <returns>AVRO JSON schema.</returns>
        RecordSchema ResolveSchema(string schemaUri);

        /// <summary>
        /// Returns AVRO JSON schema for attribute data.
        /// </summary>
        Field ResolveAttribute(string attributePath);

        /// <summary>
        /// Returns a Record schema that is associated with given attribute.
        /// </summary>
        RecordSchema ResolveSchemaFromAttribute(string attributePath);
    }

    /// <summary>
    /// Builds asynchronous serialize and deserialize functions for a given wire format.
    /// </summary>
    public interface ISerializerFactory<TFormat>
    {
        Func<T, Task<byte[]>> GetSerialize<T>(TFormat format);

        /// <summary>
        /// Deserialization needs the schema name because the bytes alone do not give the target
        /// type.
        /// </summary>
        Func<byte[], Task<object>> GetDeserialize(string schemaName, TFormat format);
    }

    /// <summary>
    /// The registry over the schemas embedded in this library. A schema URI has the form
    /// "avro://{namespace}/{name}" and an attribute path "{namespace}.{name}.{field}[.{sub}…]".
    /// </summary>
    public sealed class SchemaRegistry : ISchemaRegistry, ISchemaResolver
    {
        private readonly IGlobalSchemaIndex index = GlobalSchemaIndex.Instance;

        public string GetSchema(string schemaUri) => ResolveNamedSchema(schemaUri).ToString();

        public string[] ListSchemas(string ns = null) =>
            index.ListSchemas(ns)
                 .Select(name => string.Format(WellKnownConstants.UriFormat, WellKnownConstants.AvroUriScheme, name.Namespace, name.Name))
                 .ToArray();

        public RecordSchema ResolveSchema(string schemaUri) =>
            ResolveNamedSchema(schemaUri) as RecordSchema
            ?? throw new SchemaRegistryException($"Schema is not a record: {schemaUri}", ErrorCodes.SchemaResolutionError);

        public Field ResolveAttribute(string attributePath) => ResolveAttributePath(attributePath).field;

        public RecordSchema ResolveSchemaFromAttribute(string attributePath) => ResolveAttributePath(attributePath).record;

        private NamedSchema ResolveNamedSchema(string schemaUri)
        {
            Ensure.That(schemaUri, nameof(schemaUri)).IsNotNullOrWhiteSpace();

            if (!Uri.TryCreate(schemaUri, UriKind.Absolute, out var uri)
                || uri.Scheme != WellKnownConstants.AvroUriScheme
                || uri.Segments.Length != 2)
            {
                throw new SchemaRegistryException($"Invalid schema URI: {schemaUri}", ErrorCodes.SchemaResolutionError);
            }

            return index.GetSchema(uri.Host, uri.Segments[1]);
        }

        private (RecordSchema record, Field field) ResolveAttributePath(string attributePath)
        {
            Ensure.That(attributePath, nameof(attributePath)).IsNotNullOrWhiteSpace();

            var parts = attributePath.Split('.', 3);
            if (parts.Length < 3)
            {
                throw new SchemaRegistryException($"Invalid attribute path: {attributePath}", ErrorCodes.SchemaResolutionError);
            }

            var record = index.GetSchema(parts[0], parts[1]) as RecordSchema
                ?? throw new SchemaRegistryException($"Schema is not a record: {parts[0]}.{parts[1]}", ErrorCodes.SchemaResolutionError);
            var field = record.GetFieldByAttributePath(parts[2])
                ?? throw new SchemaRegistryException($"Attribute not found: {attributePath}", ErrorCodes.SchemaResolutionError);
            return (record, field);
        }
    }
}
