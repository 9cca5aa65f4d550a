/*
 * Brings an existing content-manifest cache up to date by running a transformation on it, then
 * stores the cache size. GetContentManifestId resolves the id from the deployment manifest named
 * by the execution record. If it finds none, the item succeeds without doing anything. After
 * resolving the deployment user, CreateCache makes sure the cache exists. A cache created just now
 * is left untransformed. Otherwise TransformCacheAsync runs, and on success a non-negative size is
 * written as CacheSize on the "ContentManifests" state record keyed by the id.
 */
using System;
using System.Runtime.InteropServices;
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
    /// This class represents a cache transform operation for the content manifest of a deployment.
    /// </summary>
    public class TransformCacheExecItem : ExecutionItem
    {
        /// <summary>
        /// These properties must be set before ExecuteAsync runs; none is null-checked.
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
        public TransformCacheExecItem(ExecutionPlan executionPlan, ExecutionRecord executionRecord) : base(executionPlan, executionRecord)
        {
        }

        public override async Task<(uint, uint, bool)> ExecuteAsync(CancellationToken cancellationToken)
        {
            // A missing deployment manifest, a missing content manifest, or an empty id all end
            // here as success. The sanitize item, by contrast, fails on a missing deployment
            // manifest.
            if (!GetContentManifestId(out Guid cmId))
            {
                ExecutionLogger?.Log(Severity.Verbose, "Warning: No content manifest associated with deployment manifest.");

                return (0, 0, true);
            }

            if (!GetDeploymentUser(out SecurityIdentifier user))
            {
                return (0, 0, false);
            }

            // The created flag decides the next step: true means the cache did not exist before
            // this call.
            if (!DeploymentCacheUtility.CreateCache(cmId, user, out bool created))
            {
                return (0, 0, false);
            }

            if (created) // There is nothing to transform if the cache was just created.
            {
                return (0, 0, true);
            }

            ExecutionLogger?.Log(Severity.Verbose, "Running cache transformation action");

            // On failure the item reports false and the cache size is not recorded.
            if (!await DeploymentCacheUtility.TransformCacheAsync(cmId).SuppressContextFlow())
            {
                ExecutionLogger?.Log(Severity.Verbose, "Cache transformation failed.");
                return (0, 0, false);
            }

            ExecutionLogger?.Log(Severity.Verbose, "Cache transformation complete.");

            long size = await DeploymentCacheUtility.GetCacheSizeAsync(cmId).SuppressContextFlow();

            // A negative size skips the write but the item still succeeds, leaving any earlier
            // CacheSize in place.
            if (size >= 0)
            {
                // Failing to open the record fails the item after the transformation has already
                // completed.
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
        /// Returns true only when the deployment manifest is found and it yields a content manifest
        /// id for which IsEmpty is false. When the deployment manifest is missing, cmId is set to
        /// Guid.Empty.
        /// </summary>
        private bool GetContentManifestId(out Guid cmId)
        {
            if (!DeploymentObjectCache.GetDeploymentManifest(ExecutionRecord.ManifestId, out DeploymentManifest manifest))
            {
                cmId = Guid.Empty;
                return false;
            }

            return manifest.GetContentManifestId(out cmId) && !cmId.IsEmpty();
        }

        /// <summary>
        /// Has no effect; an ExecuteAsync already in progress runs through to its result.
        /// </summary>
        public override void Cancel()
        {
            return;
        }
    }
}
