using System;

namespace EvteTo.Hub.SfdAgent.Common.Converters
{
    public static class VersionConverter
    {
        /// <summary>
        /// Parses "major.minor[.build[.revision]]"; false for null or any other text.
        /// </summary>
        public static bool TryParse(string text, out Version version)
        {
            version = null;
            return !string.IsNullOrWhiteSpace(text) && Version.TryParse(text.Trim(), out version);
        }
    }
}
