/*
 * Caches deployment and content manifests read from a state store, and writes a deployment
 * manifest's identity fields and version hashes into state records. Each lookup first checks a
 * process-wide concurrent dictionary keyed by manifest id; only on a miss does it open the
 * "AppManifests" or "ContentManifests" record, deserialize its XML value and add the result. The
 * dictionaries are static, so every instance shares them, and ClearCache or
 * InvalidateDeploymentManifestCache affects all instances. WriteDeploymentManifest first moves or
 * deletes the record held under the other SID, then fills the given record and a per-SID app
 * record, and stores the outcome as LastError values.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Converters;
using EvteTo.Hub.SfdAgent.Extensions;
using EvteTo.Hub.SfdAgent.Interop.Windows;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Serialization;
using static EvteTo.Hub.SfdAgent.Diagnostics.TraceSourceExtensions;
using static EvteTo.Hub.SfdAgent.Schemas.DeploymentManifestExtensions;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public class DeploymentObjectCache : IDeploymentObjectCache
    {
        /// <summary>
        /// Every record open, move and delete in this class goes through this store; the manifest
        /// caches do not depend on it.
        /// </summary>
        public DeploymentObjectCache(IStateStore stateStore)
        {
            this.stateStore = stateStore;
        }

        public bool GetDeploymentManifest(Guid manifestId, out DeploymentManifest deploymentManifest)
        {
            // On a miss, TryGetValue leaves deploymentManifest at its default, so both failure
            // returns below hand back that default.
            if (DeploymentManifests.TryGetValue(manifestId, out deploymentManifest))
                return true;

            if (!stateStore.OpenRecord("AppManifests", manifestId.AsString(), true, out IStateRecord record))
            {
                Diagnostics.Logger.TraceSource.Error($"Unable to open {manifestId}");
                return false;
            }

            // Disposes the record on every exit, including the early return when the XML value is
            // missing.
            using (record)
            {
                if (!record.GetValue("DeploymentManifestXML", out string deploymentManifestXml))
                {
                    Diagnostics.Logger.TraceSource.Error("Unable to read DeploymentManifestXML");
                    return false;
                }

                deploymentManifest = deploymentManifestXml.Deserialize<DeploymentManifest>();

                // If another thread cached the same id first, TryAdd keeps that entry, and this
                // call still returns its own freshly deserialized manifest.
                DeploymentManifests.TryAdd(manifestId, deploymentManifest);

                return true;
            }
        }

        public bool GetContentManifest(Guid manifestId, out ContentManifest contentManifest)
        {
            // Same read-through pattern as GetDeploymentManifest; content manifests have no
            // single-entry invalidation, so only ClearCache drops them.
            if (ContentManifests.TryGetValue(manifestId, out contentManifest))
                return true;

            if (!stateStore.OpenRecord("ContentManifests", manifestId.AsString(), true, out IStateRecord record))
            {
                Diagnostics.Logger.TraceSource.Error($"Unable to open {manifestId}");
                return false;
            }

            using (record)
            {
                if (!record.GetValue("ContentManifestXML", out string contentManifestXml))
                {
                    Diagnostics.Logger.TraceSource.Error("Unable to read ContentManifestXML");
                    return false;
                }

                contentManifest = contentManifestXml.Deserialize<ContentManifest>();

                ContentManifests.TryAdd(manifestId, contentManifest);

                return true;
            }
        }

        public bool GetContentManifestId(Guid deploymentManifestId, out Guid cmId)
        {
            // Assigned up front so the out value is defined on the failure path.
            cmId = Guid.Empty;

            if (!GetDeploymentManifest(deploymentManifestId, out DeploymentManifest dm))
            {
                Diagnostics.Logger.TraceSource.Error($"GetDeploymentManifest({deploymentManifestId}) failed");
                return false;
            }

            // The content manifest id comes from the cached or freshly loaded deployment manifest,
            // so no store read happens here on a cache hit.
            return dm.GetContentManifestId(out cmId);
        }

        public static void InvalidateDeploymentManifestCache(Guid manifestId)
        {
            // A later GetDeploymentManifest for this id rereads the store; removing an id that is
            // not cached does nothing.
            DeploymentManifests.TryRemove(manifestId, out DeploymentManifest _);
        }

        public void ClearCache()
        {
            DeploymentManifests.Clear();
            ContentManifests.Clear();
        }

        public bool WriteDeploymentManifest(string targetedUserSid, bool isDeviceContext, IStateRecord record, string deploymentManifestXml)
        {
            Guid cmId;

            try
            {
                // A null or empty SID is treated as the system SID, so device context then finds
                // no other SID to migrate.
                if (string.IsNullOrEmpty(targetedUserSid))
                    targetedUserSid = Sids.GetSystemSid();

                if (record == null)
                {
                    Diagnostics.Logger.TraceSource.Error("record can not be null.");
                    return false;
                }

                // The record name must parse as a GUID; it keys the targeted record, the hashes
                // and the detection slot.
                cmId = GuidExtensions.FromString(record.Name);

                Diagnostics.Logger.TraceSource.Information($"WriteDeploymentManifest('{targetedUserSid}', '{ (isDeviceContext ? "device" : "user")}') {cmId} - Enter");

                // Found AppManifests registry in HKU, need to delete.
                string otherSid;
                // Device context targets the system SID and migrates from a differing user SID;
                // user context targets the user SID and migrates from the system SID. For example,
                // user context with a user SID gives otherSid = system SID, while user context
                // with the system SID gives null and skips migration.
                string targetedSid;

                if (isDeviceContext)
                {
                    targetedSid = Sids.GetSystemSid();
                    otherSid = targetedUserSid == targetedSid ? null : targetedUserSid;
                }
                else
                {
                    targetedSid = targetedUserSid;
                    otherSid = targetedSid == Sids.GetSystemSid() ? null : Sids.GetSystemSid();
                }

                if (!string.IsNullOrEmpty(otherSid))
                {
                    if (stateStore.OpenOrCreateStore(otherSid, out IStateStore otherStateStore))
                    {
                        using (otherStateStore)
                        {
                            // An existing targeted record with InstallCount makes the other
                            // store's copy redundant, so it is deleted; otherwise that record is
                            // moved under the targeted SID.
                            if (stateStore.OpenRecord(targetedSid, cmId.AsString(), true, out IStateRecord record2) && record2.HasValue("InstallCount"))
                            {
                                //We already have an record with targeted sid. This happens only if device user logged in second time.
                                otherStateStore.DeleteRecord(cmId.AsString());
                            }
                            else
                            {
                                // Moving the record from system context to current user
                                stateStore.MoveRecord(otherStateStore, targetedSid, cmId.AsString());
                            }
                            // record2 can be null when OpenRecord failed, hence the
                            // null-conditional dispose.
                            record2?.Dispose();
                        }
                    }
                }

                // Every throw below lands in the catch, which stores the message as LastErrorDesc
                // with E_FAIL on the same record.
                DeploymentManifest deploymentManifest = deploymentManifestXml.Deserialize<DeploymentManifest>();
                if (deploymentManifest == null)
                    throw new Exception($"Failed deserialize deployment manifest {deploymentManifestXml}");

                if (!record.SetValue("Architecture", deploymentManifest.Identity.Architecture.ToString()))
                    throw new Exception($"Failed to write Architecture for {cmId}");

                if (!record.SetValue("DeploymentManifestXML", deploymentManifestXml))
                    throw new System.Exception("Failed writing manifest xml");

                if (!record.SetValue("Name", deploymentManifest.Identity.Name))
                    throw new Exception($"Failed to write Name for {cmId}");

                if (!record.SetValue("Publisher", deploymentManifest.Identity.Publisher ?? string.Empty))
                    throw new Exception($"Failed to write Publisher for {cmId}");

                Guid upgradeCode = Guid.Empty;

                // A missing upgrade code is only a warning; Guid.Empty is then written, formatted
                // with braces and in upper case.
                if (!deploymentManifest.GetUpgradeCode(out upgradeCode))
                    Diagnostics.Logger.TraceSource.Warning($"{cmId} GetUpgradeCode -- no upgrade code specified.");

                if (!record.SetValue("UpgradeCode", upgradeCode.ToString("B").ToUpper()))
                    throw new Exception($"Failed to write Publisher for {cmId}");

                if (!record.SetValue("Version", deploymentManifest.Identity.Version))
                    throw new Exception($"Failed to write Version for {cmId}");

                if (!Crypto.GetVersionSHA1Hash(cmId, deploymentManifest.Identity.Version, true, out byte[] slowSHA1Hash) ||
                   !Crypto.GetVersionSHA1Hash(cmId, deploymentManifest.Identity.Version, false, out byte[] fastSHA1Hash))
                    throw new Exception($"{cmId} GetVersionHash ({deploymentManifest.Identity.Version}) failed.");

                // The stored VersionHash is the fast hash followed by the slow hash, while the app
                // record below receives only the slow hash as hex.
                byte[] versionHash = fastSHA1Hash.Concat(slowSHA1Hash).ToArray();

                if (!record.SetValue("VersionHash", versionHash))
                    throw new Exception($"Failed to write VersionHash for {cmId}");

                // Uses a different OpenRecord overload than the lookups above to obtain the
                // per-SID app record for this id.
                if (!stateStore.OpenRecord(targetedSid, cmId.AsString(), false, true, out IStateRecord targetedAppRecord))
                    throw new Exception($"OpenOrCreateDeploymentRecord('{targetedSid}') failed.");

                using (targetedAppRecord)
                {
                    if (!targetedAppRecord.SetValue("Name", deploymentManifest.Identity.Name))
                        throw new Exception($"Failed to write app record Name for {cmId}");

                    if (!targetedAppRecord.SetValue("Version", deploymentManifest.Identity.Version))
                        throw new Exception($"Failed to write app record Version for {cmId}");

                    if (!targetedAppRecord.SetValue("VersionHash", slowSHA1Hash.ToHexString()))
                        throw new Exception($"Failed to write app record VersionHash for {cmId}");

                    // DeploymentOptionsHash is written only when the CMD method carries that
                    // property; its absence is not an error.
                    if (deploymentManifest.GetMethodProperty(DeploymentManifestMethodID.CMD, "DeploymentOptionsHash", out string _, out string deploymentOptionsHash) &&
                        !targetedAppRecord.SetValue("DeploymentOptionsHash", deploymentOptionsHash))
                        throw new Exception($"Failed to write app record DeploymentOptionsHash for {cmId}");

                    // The slot is computed from cmId with the argument 24, so the same id always
                    // maps to the same slot.
                    int detectionSlot = cmId.ToPredictableHashCode(24);
                    if (!targetedAppRecord.SetValue("DetectionSlot", detectionSlot))
                        throw new Exception($"Failed to write app record VersionHash for {cmId}");
                }

                // On success LastError is reset to an empty description and S_OK, replacing any
                // error left by an earlier failed write.
                if (!SetLastError(record))
                {
                    Diagnostics.Logger.TraceSource.Error($"Failed to write Last Error for {cmId}");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);

                // The null record case returns inside the try, so record is non-null whenever this
                // runs.
                if (!SetLastError(record, ex.Message, HRESULT.E_FAIL))
                {
                    Diagnostics.Logger.TraceSource.Error($"Failed to write Last Error for { record.Name }");
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// The defaults represent the success state; the method stops at the first value that fails
        /// to write.
        /// </summary>
        private bool SetLastError(IStateRecord record, string lastErrorDesc = "", HRESULT lastErrorHRESULT = HRESULT.S_OK)
        {
            if (!record.SetValue("LastErrorDesc", lastErrorDesc))
                return false;

            if (!record.SetValue("LastErrorHRESULT", lastErrorHRESULT))
                return false;

            return true;
        }


        private readonly IStateStore stateStore;

        /// <summary>
        /// Static and concurrent so lookups from any instance or thread share one cache per
        /// process.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, DeploymentManifest> DeploymentManifests = new ConcurrentDictionary<Guid, DeploymentManifest>();
        private static readonly ConcurrentDictionary<Guid, ContentManifest> ContentManifests = new ConcurrentDictionary<Guid, ContentManifest>();
    }
}
