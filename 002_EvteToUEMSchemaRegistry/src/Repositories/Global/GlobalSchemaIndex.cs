/*
 * Loads every embedded .avsc resource under the Resources folder once, when the Instance singleton
 * is created. It parses each resource into Avro named schemas, resolves references between files
 * and stores the results in a SchemaNames index. GetSchema and ListSchemas then read that index.
 * Any failure during loading, such as a duplicate namespace.name or an unresolvable reference,
 * surfaces when the type is first used.
 */
using Avro;
using EnsureThat;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace EvteTo.UEM.SchemaRegistry.Repositories.Global
{
    internal sealed class GlobalSchemaIndex : IGlobalSchemaIndex
    {
        private static readonly Assembly CurrentAssembly = typeof(GlobalSchemaIndex).Assembly;

        private static readonly JsonLoadSettings JsonLoadSettings = new JsonLoadSettings()
        {
            CommentHandling = CommentHandling.Ignore
        };

        /// <summary>
        /// Captures the full name after "Undefined name:" up to " at" from Avro's parse error; the
        /// 250 ms timeout makes a slow match throw RegexMatchTimeoutException.
        /// </summary>
        private static Regex undefinedSchemErrorRegex =
            new Regex("^Undefined name: (?<schema>[^\\s].*) at", RegexOptions.Compiled, System.TimeSpan.FromMilliseconds((double)250));


        private GlobalSchemaIndex()
        {
            // Keys are "{namespace}.{name}" read from each resource's JSON, which must match the
            // Fullname used during resolution; two resources with the same key make ToDictionary
            // throw.
            var dict = CurrentAssembly
                .GetManifestResourceNames()
                .Where(name => name.Contains(WellKnownConstants.SchemaProjectFolderName) && name.EndsWith(WellKnownConstants.AvroFileExtension))
                .Select(resourceName => LoadResource(resourceName))
                .ToDictionary(
                    kv => string.Format(
                        "{0}.{1}",
                        kv["namespace"],
                        kv["name"]),
                    kv => kv
                );

            LoadSchema(dict);
        }

        public static GlobalSchemaIndex Instance { get; } = new GlobalSchemaIndex();

        private SchemaNames Index { get; } = new SchemaNames();

        public NamedSchema GetSchema(string ns, string name)
        {
            Ensure.That(ns).IsNotEmptyOrWhiteSpace();
            Ensure.That(name).IsNotEmptyOrWhiteSpace();

            NamedSchema schema = null;
            // The lookup uses the name within the given namespace, with no enclosing namespace.
            if (Index.TryGetValue(name, ns, string.Empty, string.Empty, out schema))
            {
                return schema;
            }

            throw new SchemaRegistryException(
                $"Schema not found. Namespace: {ns}, Name: {name}",
                ErrorCodes.SchemaNotFound);
        }

        public IEnumerable<SchemaName> ListSchemas(string ns = null)
        {
            // A null or empty ns returns every schema; otherwise namespaces are compared
            // case-insensitively.
            return Index.Names.Keys.Where(schemaName => string.IsNullOrEmpty(ns) ||
                                                        string.Equals(schemaName.Namespace, ns, System.StringComparison.OrdinalIgnoreCase));
        }

        private static JToken LoadResource(string resourceName)
        {
            // A missing resource stream is read as empty text, and JToken.Parse then throws.
            using (StreamReader r = new StreamReader(CurrentAssembly.GetManifestResourceStream(resourceName) ?? Stream.Null))
            {
                return JToken.Parse(r.ReadToEnd(), JsonLoadSettings);
            }
        }

        private static List<NamedSchema> ParseNamedSchema(string schema, out string unDefinedSchema)
        {
            try
            {
                // Wrapping the text in brackets parses it as a union, so several comma-joined
                // schemas can be parsed in one pass, with earlier ones defining names that later
                // ones use.
                var namedSchema = Schema.Parse($"[{schema}]") as UnionSchema;
  
                unDefinedSchema = null;
                // On success, unDefinedSchema is null, which tells LoadSchema that resolution is
                // finished.
                return namedSchema.Schemas.Select(s => s as NamedSchema).ToList();
            }
            catch (SchemaParseException e) when (IsUndefinedSchemaError(e.Message, out unDefinedSchema))
            {
                return null;
            }
        }

        private static bool IsUndefinedSchemaError(string message, out string unDefinedSchema)
        {
            var match = undefinedSchemErrorRegex.Match(message);
            unDefinedSchema = string.Empty;
            if(match.Success)
            {
                unDefinedSchema = match.Groups["schema"].Value;
                return true;
            }

            return false;
        }

        private void LoadSchema(Dictionary<string, JToken> schemas)
        {
            // Keeps track of schemas that have already been resolved, and uses them when schemas referenced.
            var resolvedSchemas = new Dictionary<string, NamedSchema>();

            foreach (var kv in schemas)
            {
                if (!resolvedSchemas.ContainsKey(kv.Key))
                {
                    // Entries already stored as dependencies of an earlier schema are skipped.
                    var namedSchema = ParseNamedSchema(kv.Value.ToString(), out string unDefinedSchema);
                    if (unDefinedSchema != null)
                    {
                        // We will combine the nested schemas while they are being resolved.
                        var combinedSchema = kv.Value.ToString();
  
                        // Resolve nested schemas.
                        while (unDefinedSchema != null)
                        {
                            // Each missing name is prepended as JSON and parsing is retried.
                            // Example: A references B, so "A" fails with B undefined, "B,A"
                            // parses, and both are recorded. A name absent from the resources
                            // throws KeyNotFoundException.
                            combinedSchema = resolvedSchemas.TryGetValue(unDefinedSchema, out NamedSchema resolved)
                                ? $"{resolved},{combinedSchema}"
                                : $"{schemas[unDefinedSchema]},{combinedSchema}";
                            namedSchema = ParseNamedSchema(combinedSchema, out unDefinedSchema);
                        }
                    }

                    // Every schema from the combined parse, dependencies included, is stored by
                    // Fullname, so later iterations reuse them.
                    namedSchema
                        .ForEach(s => 
                        { 
                            resolvedSchemas[s.Fullname] = s; 
                        }
                    );
                }
            }

            // Transfer extracted schemas to index.
            foreach (var kv in resolvedSchemas)
            {
                Index.Add(kv.Value);
            }
        }
    }
}
