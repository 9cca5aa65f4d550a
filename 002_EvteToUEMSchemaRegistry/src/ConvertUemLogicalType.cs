using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Net;

namespace EvteTo.UEM.SchemaRegistry
{
	/// <summary>
	/// This class handles conversion of UemLogicalTypes to their respective type. A string that
	/// doesn't convert (the default "" among them) reads as null, so the caller takes its default.
	/// </summary>
	[GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	static public class ConvertUemLogicalType
	{
		internal static int? FromSerializedIntBoolean(bool? value) => ConvertFromStruct<bool, int?>(value, v => v 
			? 1
			: 0);

		internal static System.Net.IPAddress FromSerializedIpAddressV4(string? value) =>
			ConvertFromClass(value, v => System.Net.IPAddress.TryParse(v, out var address) ? address : null);

		internal static DateTimeOffset? FromSerializedIso8601(string? value) =>
			ConvertFromClass<string, DateTimeOffset?>(value, v => DateTimeOffset.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : null);

		internal static DateTimeOffset? FromSerializedUnixEpoch(long? value) =>
			ConvertFromStruct<long, DateTimeOffset?>(value, v => DateTimeOffset.FromUnixTimeSeconds(v));

		internal static System.Guid? FromSerializedUuid(string? value) =>
			ConvertFromClass<string, Guid?>(value, v => Guid.TryParse(v, out var g) ? g : null);

		internal static System.Version FromSerializedVersion(string? value) =>
			ConvertFromClass(value, v => System.Version.TryParse(v, out var version) ? version : null);

		internal static bool? ToSerializedIntBoolean(int? value) => ConvertFromStruct<int, bool?>(value, v => v == 1);

		internal static string? ToSerializedIpAddressV4(System.Net.IPAddress value) =>
			ConvertFromClass(value, v => v.ToString());

		internal static string? ToSerializedIso8601(DateTimeOffset? d) =>
			ConvertFromStruct(d, v => v.UtcDateTime.ToString("O")); // This format complies with ISO 8601

		internal static long? ToSerializedUnixEpoch(DateTimeOffset? dt) =>
			ConvertFromStruct<DateTimeOffset, long?>(dt, v => v.ToUnixTimeSeconds());

		internal static string? ToSerializedUuid(Guid? value) =>
			ConvertFromStruct(value, v => v.ToString("D"));

		internal static string ToSerializedVersion(Version? value) =>
			ConvertFromClass(value, v => v.ToString());

		static TTo ConvertFromStruct<TFrom, TTo>(
			Nullable<TFrom> value, // must use Nullable otherwise unable to call with value type
			Func<TFrom, TTo> convert) where TFrom : struct
		{
			if (!value.HasValue)
			{
				return default(TTo);
			}

			return convert(value.Value);
		}

		static TTo? ConvertFromClass<TFrom, TTo>(
			TFrom? value,
			Func<TFrom, TTo> convert) where TFrom : class
		{
			if (value == null)
			{
				return default(TTo);
			}

			return convert(value);
		}
	}
}
