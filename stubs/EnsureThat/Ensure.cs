// Stand-in for the EnsureThat library, which no package registry here serves: only the argument
// checks that the schema registry calls. A failed check throws ArgumentNullException or
// ArgumentException naming the parameter.
using System;

namespace EnsureThat
{
    internal static class Ensure
    {
        public static Param<T> That<T>(T value, string name = null) => new Param<T>(value, name);
    }

    internal readonly struct Param<T>
    {
        public Param(T value, string name)
        {
            Value = value;
            Name = name;
        }

        public T Value { get; }

        public string Name { get; }
    }

    internal static class ParamExtensions
    {
        public static Param<T> IsNotNull<T>(this Param<T> param) where T : class
        {
            if (param.Value == null)
            {
                throw new ArgumentNullException(param.Name, "Value can not be null.");
            }

            return param;
        }

        public static Param<string> IsNotNullOrWhiteSpace(this Param<string> param)
        {
            if (param.Value == null)
            {
                throw new ArgumentNullException(param.Name, "Value can not be null.");
            }

            return param.IsNotEmptyOrWhiteSpace();
        }

        /// <summary>
        /// Lets null through; an empty or white-space string fails.
        /// </summary>
        public static Param<string> IsNotEmptyOrWhiteSpace(this Param<string> param)
        {
            if (param.Value != null && string.IsNullOrWhiteSpace(param.Value))
            {
                throw new ArgumentException("Value can not be empty or white-space.", param.Name);
            }

            return param;
        }

        public static Param<T> IsDefined<T>(this Param<T> param) where T : struct, Enum
        {
            if (!Enum.IsDefined(typeof(T), param.Value))
            {
                throw new ArgumentOutOfRangeException(param.Name, param.Value, $"Value is not defined in {typeof(T).Name}.");
            }

            return param;
        }
    }
}
