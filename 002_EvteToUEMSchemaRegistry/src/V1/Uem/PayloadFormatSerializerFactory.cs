/*
 * Implements the serializer factory that EventProtocol's payload methods take, picking JSON or
 * protobuf handling by payload format. Deserializing finds the payload's CLR type from its schema
 * name in a map built once from the assembly's exported types, then binds a generic SerDesMethods
 * method closed over that type through reflection. Serializing needs no lookup, because the
 * caller's type argument already fixes the type. JSON round-trips through UTF-8 text with shared
 * settings, and protobuf goes through an in-memory stream.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using EnsureThat;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace EvteTo.UEM.SchemaRegistry.V1.Uem
{
	public sealed class PayloadFormatSerializerFactory : ISerializerFactory<EventProtocol.SupportedPayloadFormat>
	{
		/// <summary>
		/// Shared by both JSON directions so that written field names and enum strings match what
		/// is read back.
		/// </summary>
		static readonly JsonSerializerSettings DefaultJsonSerializerSettings = new JsonSerializerSettings
		{
			ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() },
			Converters = { new StringEnumConverter() },
			NullValueHandling = NullValueHandling.Ignore,
			DateFormatHandling = DateFormatHandling.IsoDateFormat,
			DateTimeZoneHandling = DateTimeZoneHandling.Utc
		};

		/// <summary>
		/// Built once when the type initializes, and types without an alias are skipped; two
		/// exported types with the same alias value make ToDictionary throw, so the type fails to
		/// initialize.
		/// </summary>
		static readonly IReadOnlyDictionary<string, Type> SchemaMap =
			typeof(PayloadFormatSerializerFactory).Assembly.GetExportedTypes()
				                                  .Select(t => new { Type = t, Alias = t.GetCustomAttribute<AliasAttribute>()?.Value })
				                                  .Where(a => a.Alias != null)
				                                  .ToDictionary(a => a.Alias, a => a.Type);

		public Func<byte[], Task<object>> GetDeserialize(string schemaName, EventProtocol.SupportedPayloadFormat format)
		{
			Ensure.That(schemaName, nameof(schemaName)).IsNotNullOrWhiteSpace();
			Ensure.That(format, nameof(format)).IsDefined();

			string deserMethodName;
			switch (format)
			{
				case EventProtocol.SupportedPayloadFormat.PROTOBUF:
					// nameof only supplies the method's name; the object type argument plays no
					// part, since the method is looked up on the type closed over the schema type
					// below.
					deserMethodName = nameof(SerDesMethods<object>.DeserializeFromProtoBufAsync);
					break;
				case EventProtocol.SupportedPayloadFormat.JSON:
					deserMethodName = nameof(SerDesMethods<object>.DeserializeFromJsonAsync);
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(format), format, "Unsupported payload format.");
			}

			// An unknown name throws here, before any reflection runs.
			Type schemaType = GetSchemaType(schemaName);
			// For example, "uem.application" gives Application, so this binds
			// SerDesMethods<Application>.DeserializeFromJsonAsync, whose byte array to Task of
			// object signature matches the delegate type exactly.
			return GetDelegate<Func<byte[], Task<object>>>(typeof(SerDesMethods<>).MakeGenericType(schemaType).GetMethod(deserMethodName));
		}

		public Func<T, Task<byte[]>> GetSerialize<T>(EventProtocol.SupportedPayloadFormat format)
		{
			Ensure.That(format, nameof(format)).IsDefined();

			switch (format)
			{
				case EventProtocol.SupportedPayloadFormat.PROTOBUF:
					return SerDesMethods<T>.SerializeToProtoBufAsync;
				case EventProtocol.SupportedPayloadFormat.JSON:
					return SerDesMethods<T>.SerializeToJsonAsync;
				default:
					throw new ArgumentOutOfRangeException(nameof(format), format, "Unsupported payload format.");
			}
		}

		static TDelegate GetDelegate<TDelegate>(MethodInfo method) where TDelegate : Delegate
		{
			return (TDelegate)method.CreateDelegate(typeof(TDelegate));
		}

		static Type GetSchemaType(string schemaName)
		{
			Type type;
			if (!SchemaMap.TryGetValue(schemaName, out type))
			{
				throw new ArgumentException("Unknown schema: " + schemaName, nameof(schemaName));
			}

			return type;
		}

		static class SerDesMethods<T>
		{
			// For use with reflection - see GetDeserialize
			// ReSharper disable once UnusedMember.Local
			public static async Task<object> DeserializeFromJsonAsync(byte[] payload)
			{
				return await Task.FromResult<object>(JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(payload), DefaultJsonSerializerSettings));
			}

			// For use with reflection - see GetDeserialize
			// ReSharper disable once UnusedMember.Local
			public static async Task<object> DeserializeFromProtoBufAsync(byte[] payload)
			{
				using (var stream = new MemoryStream())
				{
					await stream.WriteAsync(payload, 0, payload.Length).ConfigureAwait(false);
					// Rewinding is required because the write leaves the position at the end,
					// where deserializing would read nothing.
					stream.Position = 0;
					return ProtoBuf.Serializer.Deserialize<T>(stream);
				}
			}

			public static async Task<byte[]> SerializeToJsonAsync(T instance)
			{
				string jsonRepresentation = JsonConvert.SerializeObject(instance, DefaultJsonSerializerSettings);
				return await Task.FromResult(Encoding.UTF8.GetBytes(jsonRepresentation));
			}

			public static async Task<byte[]> SerializeToProtoBufAsync(T instance)
			{
				using (var stream = new MemoryStream())
				{
					ProtoBuf.Serializer.Serialize(stream, instance);
					await stream.FlushAsync().ConfigureAwait(false);
					// ToArray copies the whole written buffer whatever the current position is.
					return stream.ToArray();
				}
			}
		}
	}
}
