using System.Linq;

using Avro;
using EnsureThat;
using Newtonsoft.Json.Linq;
using EvteTo.UEM.SchemaRegistry.JSON;

namespace EvteTo.UEM.SchemaRegistry
{
	static public class NamedSchemaEx
	{
		public static Avro.Field? GetFieldByAttributePath(this Avro.RecordSchema recordSchema, string attributePath)
		{
			Ensure.That(attributePath, nameof(attributePath))
				.IsNotNullOrWhiteSpace();

			string[] parts = attributePath.Split('.');

			// Split always yields at least one element, so this guard never triggers after the
			// whitespace check.
			if (parts.Length == 0) { return null; }

			if (!recordSchema.TryGetField(parts[0], out Avro.Field? field))
			{
				return null;
			}

			if (parts.Length == 1) { return field; }

			switch (field.Schema)
			{
				case Avro.RecordSchema childRecordSchema:
					// The remaining path is rejoined, e.g. "a.b.c" recurses on "b.c" in the child
					// record.
					return GetFieldByAttributePath(childRecordSchema, string.Join(".", parts.Skip(1)));

				case Avro.UnionSchema unionSchema:
					// For unions, the first record branch wins; failing that, the item record of
					// the first array branch. Otherwise there is nothing to continue into.
					var childRecord = unionSchema.Schemas.OfType<Avro.RecordSchema>().FirstOrDefault()
						?? (unionSchema.Schemas.OfType<Avro.ArraySchema>().FirstOrDefault()?.ItemSchema as Avro.RecordSchema);
					return childRecord != null
						? GetFieldByAttributePath(childRecord, string.Join(".", parts.Skip(1)))
						: null;

				case Avro.ArraySchema arraySchema:
					if (arraySchema.ItemSchema is Avro.RecordSchema itemSchema)
					{
						return GetFieldByAttributePath(itemSchema, string.Join(".", parts.Skip(1)));
					}

					return null;

				default:
					// A path that continues into a non-record field names no field.
					return null;
			}
		}

		public static bool IsJSonValid(this Avro.RecordSchema recordSchema, JObject? jObject)
		{
			Ensure.That(jObject, nameof(jObject))
				.IsNotNull();

			return ValidatorFactory
				.CreateValidator(recordSchema)
				.IsValid(jObject);
		}
	}
}
