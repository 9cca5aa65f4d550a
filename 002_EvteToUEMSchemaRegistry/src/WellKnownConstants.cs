namespace EvteTo.UEM.SchemaRegistry
{
    internal static class WellKnownConstants
    {
        /// <summary>
        /// Resource names must contain this to be loaded as schemas.
        /// </summary>
        public const string SchemaProjectFolderName = "Resources";
        public const string AvroUriScheme = "avro";
        /// <summary>
        /// Without a leading dot, so EndsWith also matches names ending only in "avsc".
        /// </summary>
        public const string AvroFileExtension = "avsc";
        public const string UriFormat = "{0}://{1}/{2}";

    }
}
