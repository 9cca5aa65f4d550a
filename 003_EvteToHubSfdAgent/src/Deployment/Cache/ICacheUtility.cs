/*
 * Declares the cache operations keyed by a cmId Guid: creating, locating, sizing, sanitizing,
 * transforming and removing a per-cmId cache directory under a cache root. Most members report
 * success as a bool and return their results through out parameters.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment.Cache
{
    public interface ICacheUtility
    {
        Task<bool> SanitizeCacheAsync(Guid cmId, bool validateContent);

        Task<bool> TransformCacheAsync(Guid cmId);

        Task<long> GetCacheSizeAsync(Guid cmId);

        bool RemoveCache(Guid cmId);

        bool GetCache(Guid cmId, out string path);

        bool GetDeltaCache(Guid cmId, out IEnumerable<ContentManifestContent> deltaContents);

        bool CreateCache(Guid cmId, SecurityIdentifier sid, out bool created);

        bool CreateCacheRoot(out string cacheRoot, out bool created);

        bool UnzipFile(string fileName);

        bool GetCacheRoot(bool create, out string cacheDir, out string cacheRootLink);
    }
}
