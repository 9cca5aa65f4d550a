using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models
{
    public static class StringExtensions
    {
        /// <summary>
        /// Splits words at case changes, spaces, hyphens and underscores and joins them with '_':
        /// "WindowsDesktop" gives "WINDOWS_DESKTOP" when upper, "windows_desktop" otherwise. A
        /// value already in snake case keeps its words.
        /// </summary>
        public static string ToSnakeCase(this string value, bool upper)
        {
            if (value == null)
            {
                return null;
            }

            var builder = new StringBuilder(value.Length + 8);
            for (var i = 0; i < value.Length; i++)
            {
                var c = value[i];
                if (c == ' ' || c == '-' || c == '_')
                {
                    if (builder.Length > 0 && builder[builder.Length - 1] != '_')
                    {
                        builder.Append('_');
                    }
                    continue;
                }

                if (char.IsUpper(c) && i > 0 && builder.Length > 0 && builder[builder.Length - 1] != '_' &&
                    (!char.IsUpper(value[i - 1]) || (i + 1 < value.Length && char.IsLower(value[i + 1]))))
                {
                    builder.Append('_');
                }

                builder.Append(upper ? char.ToUpperInvariant(c) : char.ToLowerInvariant(c));
            }

            return builder.ToString().TrimEnd('_');
        }
    }
}
