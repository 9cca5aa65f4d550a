/*
 * Holds two lookup tables from schema type names to Newtonsoft token types. One is keyed by Avro
 * type name and the other by UemLogicalType; FieldEx.IsValueAssignable indexes the second to
 * compare against a value's token type.
 */
using System.Collections.Generic;

using Avro;
using Newtonsoft.Json.Linq;

namespace EvteTo.UEM.SchemaRegistry
{
#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider adding the 'required' modifier.
	static internal class TypeMaps
	{
		/// <summary>
		/// Several Avro names share a token type: int and long give Integer, float and double give
		/// Float, record and map give Object, and string and enum give String. A union maps to
		/// Undefined rather than to any concrete token type.
		/// </summary>
		public static readonly IDictionary<string, JTokenType> AvroToJsonTypeMap =
			new Dictionary<string, JTokenType>
			{
				{ "null", JTokenType.Null },
				{ "boolean", JTokenType.Boolean },
				{ "int", JTokenType.Integer },
				{ "long", JTokenType.Integer },
				{ "float", JTokenType.Float },
				{ "double", JTokenType.Float },
				{ "bytes", JTokenType.Bytes },
				{ "string", JTokenType.String },
				{ "record", JTokenType.Object },
				{ "enum", JTokenType.String },
				{ "array", JTokenType.Array },
				{ "map", JTokenType.Object },
				{ "union", JTokenType.Undefined }
			};

		/// <summary>
		/// Indexing with a member missing here throws KeyNotFoundException. A UUID value matches
		/// only as a Guid token, so JToken.FromObject of a Guid passes but a plain string does not.
		/// </summary>
		public static readonly IDictionary<UemLogicalType, JTokenType> UemLogicalToJsonTypeMap =
			new Dictionary<UemLogicalType, JTokenType>
			{
				{ UemLogicalType.ISO_8601, JTokenType.Date },
				{ UemLogicalType.UNIX_EPOCH, JTokenType.Integer },
				{ UemLogicalType.VERSION, JTokenType.String },
				{ UemLogicalType.CUSTOM_VERSION, JTokenType.String },
				{ UemLogicalType.UUID, JTokenType.Guid },
				{ UemLogicalType.IP_ADDRESS_V4, JTokenType.String },
				{ UemLogicalType.INT_BOOLEAN, JTokenType.Boolean }
			};
	}
#pragma warning restore CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider adding the 'required' modifier.
}
