/*
 * Looks up a named Avro schema by namespace and name, or lists schema names.
 */
using Avro;
using System.Collections.Generic;

namespace EvteTo.UEM.SchemaRegistry.Repositories.Global
{
    public interface IGlobalSchemaIndex
    {
        NamedSchema GetSchema(string ns, string name);

        IEnumerable<SchemaName> ListSchemas(string ns = null);
    }
}
