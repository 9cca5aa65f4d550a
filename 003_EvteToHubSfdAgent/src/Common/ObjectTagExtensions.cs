using System.Runtime.CompilerServices;

namespace EvteTo.Hub.SfdAgent.Common
{
    /// <summary>
    /// Attaches a tag to an object instance (for example where a property value was read from)
    /// without changing its type; the tag lives as long as the object.
    /// </summary>
    public static class ObjectTagExtensions
    {
        private static readonly ConditionalWeakTable<object, object> Tags = new ConditionalWeakTable<object, object>();

        public static T SetTag<T>(this T value, object tag) where T : class
        {
            Tags.Remove(value);
            Tags.Add(value, tag);
            return value;
        }

        /// <summary>
        /// The tag of the instance, or default when it has none of type T.
        /// </summary>
        public static T GetTag<T>(this object value)
        {
            return value != null && Tags.TryGetValue(value, out var tag) && tag is T t ? t : default;
        }
    }
}
