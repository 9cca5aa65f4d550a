using System;
using System.Collections;
using System.Globalization;

namespace EvteTo.Hub.SfdAgent.Common
{
    /// <summary>
    /// Converts values between the types stored in records, registry values and rule operands.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Converts value to type: enums from their number or name, GUIDs and versions from text,
        /// integers across signedness (a stored DWORD reads as uint), anything to its invariant
        /// text, the rest through Convert. result is left as it is when the value won't convert.
        /// </summary>
        public static bool TryCast(object value, Type type, ref object result)
        {
            if (value == null || type == null)
            {
                return false;
            }

            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }

            try
            {
                if (target.IsEnum)
                {
                    result = value is string name ? Enum.Parse(target, name, true) : Enum.ToObject(target, ToUInt64(value));
                    return true;
                }

                if (target == typeof(Guid))
                {
                    result = Guid.Parse(value.ToString());
                    return true;
                }

                if (target == typeof(Version))
                {
                    result = Version.Parse(value.ToString());
                    return true;
                }

                if (target == typeof(string))
                {
                    result = Convert.ToString(value, CultureInfo.InvariantCulture);
                    return true;
                }

                if (IsInteger(target) && (IsInteger(value.GetType()) || value is Enum))
                {
                    // Integers convert by their bits, so a negative DWORD reads as a large uint.
                    var bits = ToUInt64(value);
                    result = target == typeof(ulong) ? bits : UncheckedFromInt64(unchecked((long)bits), target);
                    return true;
                }

                result = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool TryCast<T>(this object value, out T result)
        {
            object converted = null;
            if (TryCast(value, typeof(T), ref converted))
            {
                result = (T)converted;
                return true;
            }

            result = default;
            return false;
        }

        /// <summary>
        /// Like TryCast, but throws InvalidCastException when the value won't convert.
        /// </summary>
        public static T CastTo<T>(this object value)
        {
            if (!value.TryCast(out T result))
            {
                throw new InvalidCastException($"Cannot cast '{value}' ({value?.GetType().Name ?? "null"}) to {typeof(T).Name}.");
            }

            return result;
        }

        /// <summary>
        /// The value when it is a T, otherwise default.
        /// </summary>
        public static T SafeCast<T>(this object value) => value is T t ? t : default;

        public static bool TypeEquals(this object value, object other) => value?.GetType() == other?.GetType();

        /// <summary>
        /// True for collections; a string is not treated as one.
        /// </summary>
        public static bool IsEnumerable(this object value, out IEnumerable enumerable)
        {
            enumerable = value is string ? null : value as IEnumerable;
            return enumerable != null;
        }

        private static bool IsInteger(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                    return !type.IsEnum;
                default:
                    return false;
            }
        }

        private static ulong ToUInt64(object value)
        {
            switch (value)
            {
                case sbyte v: return unchecked((ulong)v);
                case short v: return unchecked((ulong)v);
                case int v: return unchecked((ulong)v);
                case long v: return unchecked((ulong)v);
                case Enum e: return ToUInt64(Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType()), CultureInfo.InvariantCulture));
                default: return Convert.ToUInt64(value, CultureInfo.InvariantCulture);
            }
        }

        private static object UncheckedFromInt64(long bits, Type target)
        {
            switch (Type.GetTypeCode(target))
            {
                case TypeCode.Byte: return unchecked((byte)bits);
                case TypeCode.SByte: return unchecked((sbyte)bits);
                case TypeCode.Int16: return unchecked((short)bits);
                case TypeCode.UInt16: return unchecked((ushort)bits);
                case TypeCode.Int32: return unchecked((int)bits);
                case TypeCode.UInt32: return unchecked((uint)bits);
                default: return bits;
            }
        }
    }

    public static class ArrayExtensions
    {
        public static bool IsEnumerable(object value, out IEnumerable enumerable) => value.IsEnumerable(out enumerable);
    }
}
