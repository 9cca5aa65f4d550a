using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace EvteTo.Hub.SfdAgent.Common
{
    /// <summary>
    /// Small helpers on strings, collections, handles and HRESULTs.
    /// </summary>
    public static class Extensions
    {
        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        public static bool IsNullOrEmpty<T>(this ICollection<T> collection) => collection == null || collection.Count == 0;

        /// <summary>
        /// Upper-case hex, two characters per byte; null gives an empty string.
        /// </summary>
        public static string ToHexString(this byte[] bytes)
        {
            return bytes == null ? string.Empty : BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        /// <summary>
        /// True when every item of subset is in set.
        /// </summary>
        public static bool IsSubsetOf<T>(this IEnumerable<T> subset, IEnumerable<T> set)
        {
            return !subset.Except(set).Any();
        }

        public static bool IsZeroOrMinusOne(this IntPtr handle) => handle == IntPtr.Zero || handle == new IntPtr(-1);

        /// <summary>
        /// Reads a value and converts it to T; false when the key is missing or won't convert.
        /// </summary>
        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            value = default;
            return dictionary.TryGetValue(key, out var raw) && raw.TryCast(out value);
        }

        public static object FirstOrDefault(this IEnumerable enumerable) => Enumerable.FirstOrDefault(enumerable.Cast<object>());

        public static object SingleOrDefault(this IEnumerable enumerable) => Enumerable.SingleOrDefault(enumerable.Cast<object>());

        /// <summary>
        /// An HRESULT succeeds when its severity bit is clear.
        /// </summary>
        public static bool Succeeded(this uint hresult) => (int)hresult >= 0;

        /// <summary>
        /// Reads a registry value and converts it to T (a DWORD reads as uint, int or bool).
        /// </summary>
        public static bool GetValue<T>(this RegistryKey key, string name, out T value)
        {
            value = default;
            return key != null && key.GetValue(name).TryCast(out value);
        }
    }
}
