/*
 * Makes sure the on-disk cache for a deployment's content manifest exists and is sanitized, then
 * stores its size. ExecuteAsync looks up the deployment manifest by the record's ManifestId and
 * reads its content manifest id. It then resolves the deployment user and creates the cache if
 * needed. Only a cache that already existed is sanitized. A non-negative size is written as
 * CacheSize on the "ContentManifests" state record for that id.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// This class represents a cache sanitize operation for the content manifest of a deployment.
    /// </summary>
    public class SanitizeCacheExecItem : ExecutionItem
    {
        /// <summary>
        /// All three properties must be assigned before ExecuteAsync, which dereferences them
        /// without null checks.
        /// </summary>
        public ICacheUtility DeploymentCacheUtility { get; set; }
        public IDeploymentObjectCache DeploymentObjectCache { get; set; }
        public IStateStore StateStore { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="executionPlan">
        /// The execution plan that owns this item.
        /// </param>
        /// <param name="executionRecord">
        /// The execution record associated with this item.
        /// </param>
        public SanitizeCacheExecItem(ExecutionPlan executionPlan, ExecutionRecord executionRecord) : base(executionPlan, executionRecord)
        {
        }

        public override async Task<(uint, uint, bool)> ExecuteAsync(CancellationToken cancellationToken)
        {
            if (!DeploymentObjectCache.GetDeploymentManifest(ExecutionRecord.ManifestId, out DeploymentManifest manifest))
            {
                // A missing deployment manifest fails the item, while a missing content manifest
                // below counts as success.
                return (0, 0, false);
            }

            if (!manifest.GetContentManifestId(out var cmId))
            {
                ExecutionLogger?.Log(Severity.Verbose, "Warning: No content manifest associated with deployment manifest.");

                // With no content manifest there is no cache to sanitize, so the item succeeds
                // without touching the cache or state store.
                return (0, 0, true);
            }

            if (!GetDeploymentUser(out SecurityIdentifier user))
            {
                return (0, 0, false);
            }

            // Besides ensuring the cache exists for this user, CreateCache reports through created
            // whether it was made just now.
            if (!DeploymentCacheUtility.CreateCache(cmId, user, out bool created))
            {
                return (0, 0, false);
            }

            // A cache created in this call is skipped; only a pre-existing cache is sanitized, and
            // a failed sanitize stops before the size is recorded.
            if (!created && !await DeploymentCacheUtility.SanitizeCacheAsync(cmId, true).SuppressContextFlow())
            {
                return (0, 0, false);
            }

            long size = await DeploymentCacheUtility.GetCacheSizeAsync(cmId).SuppressContextFlow();

            // A negative size skips the state store write but still ends in success, so the stored
            // CacheSize keeps its previous value.
            if (size >= 0)
            {
                // If the record cannot be opened, the item fails even though the cache work has
                // already been done.
                if (!StateStore.OpenRecord("ContentManifests", cmId.AsString(false), false, out IStateRecord record))
                {
                    return (0, 0, false);
                }

                using (record)
                {
                    record.SetValue<long>("CacheSize", size);
                }
            }

            return (0, 0, true);
        }

        /// <summary>
        /// Has no effect; once started, ExecuteAsync runs its steps through to a result.
        /// </summary>
        public override void Cancel()
        {
            return;
        }
    }
}
