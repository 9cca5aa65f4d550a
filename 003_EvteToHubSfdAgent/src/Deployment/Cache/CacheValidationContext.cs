using System.Collections.Generic;

namespace EvteTo.Hub.SfdAgent.Deployment.Cache
{
    /// <summary>
    /// Holds the expected content manifest and running counters while one cached content directory
    /// is checked against it.
    /// </summary>
    public class CacheValidationContext
    {
        public CacheValidationContext()
        {
            // Created here and exposed get-only, so callers fill this one map and can never
            // replace it.
            ValidFilesInDirMap = new Dictionary<string, int>();
        }

        public Schemas.ContentManifest ContentManifest { get; set; }

        public IDictionary<string, int> ValidFilesInDirMap { get; }

        /// <summary>
        /// Counts files that could not be removed during validation; callers read it afterwards to
        /// judge the result.
        /// </summary>
        public int FailedDeletions { get; set; }

        /// <summary>
        /// Supply base path to reduce the length when doing size check
        /// </summary>
        public int BasePathLength { get; set; }

        /// <summary>
        /// WinRT-compatible implementation uses a placeholder file of size 0, so don't enforce size check
        /// </summary>
        public bool ValidateSize { get; set; }

        /// <summary>
        /// WinRT-compatible implementation uses a placeholder file with dummy hash, so don't enforce files' hash check
        /// </summary>
        public bool ValidateSHA256 { get; set; }
    }
}
