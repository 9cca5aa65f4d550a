using System;
using System.Collections.Generic;
using System.Linq;

using Avro;
using Newtonsoft.Json.Linq;
using EvteTo.UEM.SchemaRegistry.JSON;

namespace EvteTo.UEM.SchemaRegistry
{
	static public class FieldEx
	{
		const string UemLogicalTypePropertyName = "uemLogicalType";

		public static IEnumerable<string> GetAvroTypes(this Avro.Field @field)
		{
			if (@field.Schema is Avro.UnionSchema unionSchema)
			{
				return unionSchema.Schemas.Select(schema => schema.Name);
			}

			return new string[] { @field.Schema.Name };
		}
		public static string GetUemLogicalType(this Avro.Field @field)
		{
			string jsonUemLogicalType = @field.GetProperty(UemLogicalTypePropertyName);
			if (!string.IsNullOrEmpty(jsonUemLogicalType))
			{
				// Avro quotes the property value as JSON, so the surrounding double quotes are
				// stripped before use as an enum name.
				return jsonUemLogicalType.Trim(new char[] { '"' });
			}

			return string.Empty;
		}
		public static bool IsValueAssignable(this Avro.Field? @field, object? value)
		{
			// A null value becomes an explicit JSON null token so union schemas containing null
			// can accept it.
			JToken token = value != null
				? JToken.FromObject(value)
				: JValue.CreateNull();

			bool isAvroTypeValid = ValidatorFactory
				.CreateValidator(@field.Schema, @field.DefaultValue)
				.IsValid(token);

			string uemLogicalTypeName = @field.GetUemLogicalType();
			if (string.IsNullOrEmpty(uemLogicalTypeName))
			{
				return isAvroTypeValid;
			}

			// An unknown logical type name makes the value unassignable, even when the Avro type
			// check passed; a known one replaces the Avro result with a token type match, except
			// for a null value, which keeps the Avro result.
			return Enum.TryParse(uemLogicalTypeName, out UemLogicalType uemLogicalType)
				? (token.Type == JTokenType.Null ? isAvroTypeValid : TypeMaps.UemLogicalToJsonTypeMap[uemLogicalType] == token.Type)
				: false;
		}
	}
}
