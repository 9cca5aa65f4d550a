using System;
using System.Collections.Concurrent;
using System.Net;

namespace EvteTo.UEM.SchemaRegistry
{
	[System.CodeDom.Compiler.GeneratedCode("EvteTo.UEM.CodeGen.AvroToCSharp.SourceGenerator", "1.0.8012.24")]
	public static class DefaultValue
	{
		private static readonly ConcurrentDictionary<Type, object?> CachedDefaultValues
			= new ConcurrentDictionary<Type, object?>();

		static DefaultValue()
		{
			// Force .Net to use "inititalize-once" strings and arrays.
			// @see https://stackoverflow.com/questions/10738145/property-initialization-with-the-empty-string-the-same-with-string-empty
			Override(Array.Empty<byte>());
			Override(string.Empty);
			Override(Guid.Empty);
			Override(DateTimeOffset.MinValue);
			Override(IPAddress.None);
		}

		public static object? For(Type type)
		{
			if (CachedDefaultValues.TryGetValue(type, out var dv)
				&& dv != null)
			{
				return dv;
			}

			object? value = null;

			if (type.IsEnum || type.IsPrimitive)
			{
				// optimise for primitives and enum - basically do just-once creation in place of 'default'
				value = CachedDefaultValues.GetOrAdd(type, Activator.CreateInstance);
			}
			else if (type.GetConstructor(Type.EmptyTypes) != null)
			{
				value = Activator.CreateInstance(type);
			}

			if (value != null)
			{
				return value;
			}

			throw new NotSupportedException("Default value for type '" + type.FullName + "' is not supported.");
		}

		public static T For<T>() => (T)For(typeof(T));

		public static void Override(Type type, object? value)
		{
			CachedDefaultValues.AddOrUpdate(type, value, (_, _) => value);
		}

		public static void Override<T>(T value) => Override(typeof(T), value);
	}
}
