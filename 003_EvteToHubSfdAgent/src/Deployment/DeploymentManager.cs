/*
 * Runs queued app deployment operations and keeps their stored state per user in step with how
 * each one runs. RunAsync takes each queued execution plan and its OperationContext from the base
 * OperationQueue, pairs them in operationContexts, and hands the plan to an ExecutionEngine. While
 * the plan runs, the engine calls the On* overrides, which find the context by plan to answer
 * queries, suspend for retries, schedules, deferrals, reboots or a missing network, and record
 * progress. Results go into state-store records named by a SID store and the manifest id, with
 * detection results kept under a "detect." prefix apart from install and uninstall results.
 * GetDeploymentSID sends dependency lookups to the System SID and the app itself to the deployment
 * target user.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.ClientPlatform.CommonUtilities;
using EvteTo.Hub.HubApi.Apps;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;
using EvteTo.Hub.SfdAgent.Hub;
using EvteTo.Hub.SfdAgent.Mdm;
using EvteTo.Hub.SfdAgent.Net;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Tasks;
using EvteTo.Hub.SfdAgent.Utils;
using EvteTo.Hub.SfdAgent.WS1;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Combines the queue runner with the sink for execution-plan callbacks. The base
    /// OperationQueue supplies queued plans, the state store, the event sink and the notification
    /// center. The overrides apply each decision and status change to the OperationContext paired
    /// with the calling plan. A hook that finds no pairing logs an error and returns a neutral
    /// answer: false, 0, None or MinValue, except the rollback query, which answers true.
    /// </summary>
    public class DeploymentManager : OperationQueue, IDeploymentManager
    {
        /// <summary>
        /// Internal cancellation source. RunAsync replaces it when it is already cancelled and
        /// links the caller's token to it. StopAsync cancels it as the last step of a stop.
        /// </summary>
        private CancellationTokenSource cancellation = new CancellationTokenSource();
        /// <summary>
        /// Single slot that guards the run loop. RunAsync takes it without waiting and returns
        /// false when another run holds it. StopAsync waits up to 10 seconds for it so that it
        /// knows the loop has ended.
        /// </summary>
        readonly SemaphoreSlim runnerSync = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Maps each executing plan to its context. RunAsync adds the pair before the engine starts
        /// and removes it after the run, and every engine callback looks its context up here. It is
        /// only assigned when the constructor opens both manifest stores.
        /// </summary>
        private readonly ConcurrentDictionary<IExecutionPlan, OperationContext> operationContexts;
        private readonly FeatureFlags featureFlags;
        private readonly Reboot reboot;
        private readonly Sids sids;
        private readonly SfdPolicies sfdPolicies;
        private readonly ICacheUtility deploymentCacheUtility;
        /// <summary>
        /// Node path prefixes for MDM status alerts. The Deployments prefix is used with deployment
        /// manifest ids and the Contents prefix with content manifest ids.
        /// SendNotificationStatusAsync appends the formatted id.
        /// </summary>
        private const string DM_CSP_NODE_PATH_PREFIX = "./Vendor/EvteTo/AppDeployment/Deployments/";
        private const string CM_CSP_NODE_PATH_PREFIX = "./Vendor/EvteTo/AppDeployment/Contents/";
        /// <summary>
        /// Alert type sent with every status alert built in SendNotificationStatusAsync.
        /// </summary>
        private const string ALERT_TYPE_DEPLOYMENT_STATUS = "Reversed-Domain-Name:com.evteto.mdm.appdeployment.status";

        /// <summary>
        /// Passes the shared services on to OperationQueue and keeps the ones this class uses
        /// itself. IsValid and the context map are set only when both the AppManifests and
        /// ContentManifests stores can be opened or created. If either fails, the error is logged
        /// and the object stays invalid. SignalSystemChange then does nothing and StopAsync returns
        /// false after stopping the base queue.
        /// </summary>
        public DeploymentManager(
            ICacheUtility deploymentCacheUtility,
            IExecutionFactory executionFactory,
            TaskSchedulerService taskSchedulerService,
            WS1NotificationCenter wS1NotificationCenter,
            HubUtility hubUtility,
            Reboot reboot,
            FeatureFlags featureFlags,
            IStateStore stateStore,
            SfdFlags sfdFlags,
            SfdPolicies sfdPolicies,
            Sids sids,
            IDeploymentObjectCache deploymentObjectCache,
            IAccessControl accessControl,
            IWindowsIdentity windowsIdentity,
            ISys sys)
            : base(executionFactory, taskSchedulerService, wS1NotificationCenter, hubUtility,
                  stateStore, sfdFlags, deploymentObjectCache, accessControl, windowsIdentity, sys)
        {
            this.deploymentCacheUtility = deploymentCacheUtility;
            this.featureFlags = featureFlags;
            this.sids = sids;
            this.reboot = reboot;
            // hubUtility is not declared in this class, so this assignment stores into the
            // inherited member that RunAsync later uses to sync dirty apps.
            this.hubUtility = hubUtility;
            this.sfdPolicies = sfdPolicies;

            // The opened store handle is discarded; only whether the open or create succeeded
            // matters here.
            if (!stateStore.OpenOrCreateStore("AppManifests", out _))
            {
                Diagnostics.Logger.TraceSource.Error("Unable to open/create AppManifests store.");
                return;
            }
            if (!stateStore.OpenOrCreateStore("ContentManifests", out _))
            {
                Diagnostics.Logger.TraceSource.Error("Unable to open/create ContentManifests store.");
                return;
            }

            IsValid = true;
            operationContexts = new ConcurrentDictionary<IExecutionPlan, OperationContext>();
        }

        /// <summary>
        /// Forwards event-callback registration to the inherited Advise.
        /// </summary>
        void IDeploymentManager.Advise(IDeploymentManagerEvents eventsCallback) => Advise(eventsCallback);
        /// <summary>
        /// Sets the inherited sync event. It does nothing on an invalid instance and only logs an
        /// error when no event can be obtained.
        /// </summary>
        void IDeploymentManager.SignalSystemChange()
        {
            if (!IsValid) return;
            EventWaitHandle sync = GetSyncEvent();
            if (sync is not null)
            {
                Diagnostics.Logger.TraceSource.Information($"Signaling SyncEvent ({sync})");
                sync.Set();
            }
            else
            {
                Diagnostics.Logger.TraceSource.Error("Failed getting sync event.");
            }
        }

        /// <summary>
        /// Processes queued operations one at a time until the queue is empty, the quit event is
        /// set or the token is cancelled, and returns true in each of these cases. It returns false
        /// when another run already holds the slot or when an exception escapes. Before the loop it
        /// syncs dirty apps through hubUtility and counts the apps pending a reboot. Inside the
        /// loop, each plan is resumed and then run by a new ExecutionEngine while its context is
        /// registered, so every callback made during the run can reach it.
        /// </summary>
        public override async Task<bool> RunAsync(CancellationToken cancellationToken)
        {
            // WaitAsync(0) tests the slot without blocking. A second caller that arrives while a
            // run is active gets false at once instead of waiting behind the first.
            if (!await runnerSync.WaitAsync(0).ConfigureAwait(false))
            {
                Diagnostics.Logger.TraceSource.Warning("Already running!");
                return false;
            }

            // A source already cancelled by an earlier stop would cancel this run at once, so it
            // is replaced before being linked.
            if (cancellation.IsCancellationRequested)
            {
                cancellation = new CancellationTokenSource();
            }
            // Cancelling the caller's token cancels the internal source. Any exception thrown by
            // Cancel inside the callback is caught and logged, so it does not reach the code that
            // cancelled the token.
            _ = cancellationToken.Register(() => { try { cancellation.Cancel(); } catch (Exception ex) { Diagnostics.Logger.TraceSource.Warning($"Exception due to task disposal: {ex}"); } });
            try
            {
                Diagnostics.Logger.TraceSource.Information($"SyncDirtyAppsAsync");
                _ = await hubUtility.SyncDirtyAppsAsync(this).SuppressContextFlow();
                // Number of apps waiting for a reboot when the run starts. After each operation it
                // is compared with the number of apps recorded as installed on reboot.
                int countAppsReboot = reboot.ScanAppsPendingForReboot(this);
                Diagnostics.Logger.TraceSource.Information(
                    $"Initializing. {countAppsReboot} apps pending reboot.");
                while (true)
                {
                    // The deployment object cache is emptied before every operation, so each one
                    // reads its manifests afresh rather than reusing objects cached by the
                    // previous operation.
                    deploymentObjectCache.ClearCache();

                    // When nothing is received the queue is empty and the run ends successfully.
                    var (received, executionPlan, context) = await GetNextOperationAsync().ConfigureAwait(false);
                    if (!received) { Diagnostics.Logger.TraceSource.Information($"No Next Operation!"); return true; }
                    // The pair must be registered before the engine runs, because every On* hook
                    // looks the context up by plan. If the key is already present, TryAdd leaves
                    // the earlier context in place and the warning is the only effect.
                    if (!operationContexts.TryAdd(executionPlan, context)) { Diagnostics.Logger.TraceSource.Warning($"Context already added for the given executionPlan!"); }
                    // Create and drive execution
                    var engine = new ExecutionEngine();
                    engine.SetExecutionPlan(executionPlan);
                    await executionPlan.ResumeAsync().SuppressContextFlow();
                    await engine.RunAsync().SuppressContextFlow();

                    // Execution has ended
                    context.ExecutionState = executionPlan.GetState();
                    context.Save();
                    if (!operationContexts.TryRemove(executionPlan, out _)) { Diagnostics.Logger.TraceSource.Warning($"Context already removed for the given executionPlan!"); }
                    // This check runs only while apps were pending a reboot. The apps recorded as
                    // installed on reboot are reported, and the pending count is rescanned, only
                    // when their number equals the pending count: for example, 3 pending and 3
                    // returned. On any other number the mismatch is logged and the old count is
                    // kept for the comparison after the next operation.
                    if (countAppsReboot > 0)
                    {
                        var apps = Reboot.GetAppsInstalledOnReboot().ToList();
                        if (apps.Count == countAppsReboot)
                        {
                            OnNotifyAppsInstalledOnReboot(apps);
                            countAppsReboot = reboot.ScanAppsPendingForReboot(this);
                            Diagnostics.Logger.TraceSource.Information($"{countAppsReboot} apps are now pending for system reboot. (rescan)");
                        }
                        else
                        {
                            Diagnostics.Logger.TraceSource.Warning("Apps Pending reboot count mismatch. " +
                                $"{nameof(apps)}: {apps.Count}, {nameof(countAppsReboot)}: {countAppsReboot}, ");
                        }
                    }

                    // Plan and context are disposed only after they have been removed from the
                    // map, so no later hook can find them there. Setting the locals to null only
                    // drops these references.
                    executionPlan.Dispose();
                    context.Dispose();
                    executionPlan = null;
                    context = null;
                    engine = null;

                    // The quit event is polled with a zero timeout, so the loop never blocks on
                    // it. A set quit event or a cancelled token ends the run with true, but only
                    // after the current operation has finished and been saved.
                    if (await GetQuitEvent().WaitOneAsync(0, cancellationToken).ConfigureAwait(false)) { return true; }
                    if (cancellationToken.IsCancellationRequested) { return true; }
                }
            }
            catch (Exception ex)
            {
                // An exception from the queue, plan, engine or bookkeeping ends the whole run with
                // false. The finally block still releases the slot, so a later RunAsync can start.
                Diagnostics.Logger.TraceSource.Error($"Task.Run {ex}");
                return false;
            }
            finally
            {
                runnerSync.Release();
            }
        }

        /// <summary>
        /// Stops the base queue, suspends every plan that is still running, waits for the run loop,
        /// and then cancels the internal source. It returns false only when the instance is
        /// invalid. An exception is logged and the stop still reports true. The finally block runs
        /// in every case and releases the runner slot only when this call acquired it.
        /// </summary>
        public override async Task<bool> StopAsync()
        {
            Task<bool> runnerWaitTask = null;
            try
            {
                Diagnostics.Logger.TraceSource.Information($"Stop called.");
                // The wait starts before the base stop and the suspension of plans, so the run
                // loop can wind down while those steps happen. The task completes with true as
                // soon as the loop releases the slot.
                runnerWaitTask = runnerSync.WaitAsync(10000);
                _ = await base.StopAsync().SuppressContextFlow();
                if (!IsValid) { Diagnostics.Logger.TraceSource.Error($"AppManifests Store does not exists."); return false; }

                // Keys on a ConcurrentDictionary is a snapshot, so plans added or removed
                // meanwhile do not disturb the loop. Only plans that report IsRunning are
                // suspended.
                foreach (var plan in operationContexts.Keys)
                {
                    if (plan.IsRunning())
                    {
                        plan.Suspend();
                    }
                }
                // After 10 seconds stop goes on whether or not the runner has finished; the slot
                // is released below only if this wait got it.
                await runnerWaitTask.ConfigureAwait(false);
                cancellation.Cancel();
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error($"Exception: {ex}");
            }
            finally
            {
                // Awaiting the same finished task again is valid. True means this call now holds
                // the slot, and it is handed back so that a later RunAsync can take it.
                if (runnerWaitTask != null && await runnerWaitTask.ConfigureAwait(false))
                {
                    runnerSync.Release();
                }

                Diagnostics.Logger.TraceSource.Information($"Stop completed.");
            }

            return true;
        }

        /// <summary>
        /// True only after the constructor opened or created both manifest stores.
        /// SignalSystemChange and StopAsync check it.
        /// </summary>
        private bool IsValid { get; set; }

        /// <summary>
        /// Opens the app's record, named by ManifestId, in the store of the deployment target
        /// user's SID. With create true, the store is opened in create mode and the record is
        /// fetched or created, and true is returned. With create false, GetRecord's own result is
        /// returned, with readOnly passed on. The store handle is disposed before the method
        /// returns, but the record goes to the caller, who must dispose it. Early failures and
        /// exceptions give false with a null record.
        /// </summary>
        bool OpenDeploymentRecord(OperationContext context, out IStateRecord record, bool create = true, bool readOnly = false)
        {
            record = null;
            try
            {
                // isDependency is false because this record belongs to the app itself, so the
                // target user's SID is resolved instead of System.
                if (!GetDeploymentSID(context, false, out SecurityIdentifier userSid))
                {
                    Diagnostics.Logger.TraceSource.Error($"OperationI {context.OperationId}, GetDeploymentSid failed");
                    return false;
                }

                if (!stateStore.OpenStore(userSid.Value, create || readOnly, create, out IStateRecord deploymentStore))
                {
                    Diagnostics.Logger.TraceSource.Error($"GetStateStore({userSid.Value}) failed"); return false;
                }

                using (deploymentStore)
                {
                    if (create) record = deploymentStore.GetOrCreateRecord(context.ManifestId.AsString());
                    else return deploymentStore.GetRecord(context.ManifestId.AsString(), readOnly, out record);
                }
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Called from OnStartExecuting to clear the previous result before a run. For a detection
        /// run, only the "detect."-prefixed error and status fields are removed, so results from
        /// install and uninstall survive it. Other operations also remove LastOperation, then move
        /// each auto-install dependency's record from the user's store into the shared one. Returns
        /// false when the record cannot be opened or an exception occurs. A missing manifest is
        /// only logged.
        /// </summary>
        bool ClearDeploymentRecord(IExecutionPlan executionPlan, OperationContext context)
        {
            try
            {
                if (!OpenDeploymentRecord(context, out IStateRecord record, create: false))
                {
                    return false;
                }

                bool isDetection = context.OperationType == OperationType.DetectApp;
                string detectPrefix = isDetection ? "detect." : string.Empty;
                using (record)
                {
                    record.DeleteValue($"{detectPrefix}LastErrorHRESULT");
                    record.DeleteValue($"{detectPrefix}LastErrorDesc");
                    record.DeleteValue($"{detectPrefix}LastStatusCode");
                    if (!isDetection)
                    {
                        record.DeleteValue("LastOperation");
                    }
                }
                if (!isDetection)
                {
                    if (!deploymentObjectCache.GetDeploymentManifest(context.ManifestId, out DeploymentManifest manifest))
                    {
                        Diagnostics.Logger.TraceSource.Error($"{nameof(deploymentObjectCache.GetDeploymentManifest)}({context.ManifestId}) failed");
                    }
                    else if (manifest.GetDependencyCount() > 0)
                    {
                        foreach (var dependency in manifest.Dependencies.Where(d => d.AutoInstall))
                        {
                            // Passing the System SID makes UpgradeDependencyStructure take the
                            // user from the targeted-user session value. That user's record for
                            // the dependency is then merged into the shared record.
                            UpgradeDependencyStructure(executionPlan, GuidExtensions.FromString(dependency.DeploymentManifestId), Sids.System);
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }
        /// <summary>
        /// Moves a dependency's record from a user's store into the shared record under the System
        /// SID. The user's reference count is added to the shared InstallCount, Name, Version,
        /// AppInstallCount and AppUninstallCount are copied across, and the user record is deleted.
        /// Returns the result of that delete. It returns false when the shared record cannot be
        /// opened, no user can be found, the user is System or has no record, or an exception
        /// occurs.
        /// </summary>
        public bool UpgradeDependencyStructure(IExecutionPlan executionPlan, Guid manifestId, SecurityIdentifier targetSid)
        {
            try
            {
                Diagnostics.Logger.TraceSource.Information(targetSid.Value);
                if (!stateStore.OpenOrCreateRecord(Sids.GetSystemSid(), manifestId.AsString(), out IStateRecord sharedRecord))
                {
                    Diagnostics.Logger.TraceSource.Error($"{manifestId} - Unable to migrate. Failed to open new or existing state store entry.");
                    return false;
                }

                using (sharedRecord)
                {
                    // For a System target, the user comes from the targeted-user session value.
                    // For any other target, that SID itself names the user whose record is moved.
                    string userSid;
                    if (targetSid.IsSystemSid())
                    {
                        if (!sids.GetTargetedUserSid(out userSid))
                        {
                            Diagnostics.Logger.TraceSource.Error($"{manifestId} - Unable to migrate. No TargetedUserSid session variable set.");
                            return false;
                        }
                    }
                    else
                    {
                        userSid = targetSid.Value;
                    }

                    // A System user would point back at the shared record itself, so it counts as
                    // nothing to migrate, as does a user without a record. Both cases return
                    // false.
                    if (Sids.IsSystemSid(userSid) || !stateStore.OpenRecord(userSid, manifestId.AsString(), true, out IStateRecord localRecord))
                    {
                        Diagnostics.Logger.TraceSource.Information($"{manifestId} - Nothing to migrate");
                        return false;
                    }

                    using (localRecord)
                    {

                        // Only the reference-count part of the user's value is added. Example: a
                        // user reference count of 2 and a shared value of 1 with no flag bits give
                        // 3, which is written back to the shared record through oldInstallCount. A
                        // user value of 0 leaves the shared count untouched.
                        if (localRecord.GetValue(nameof(sharedRecord.InstallCount), out uint oldInstallCount))
                        {
                            _ = sharedRecord.GetValue(nameof(sharedRecord.InstallCount), out uint newInstallCount);
                            if (oldInstallCount != 0)
                            {
                                ((IServiceProvider)executionPlan).GetService(out IDeploymentLogger logger);
                                // The plan is asked for its deployment logger so the migration
                                // shows up in that deployment's own log. Without a logger this
                                // line is skipped and the count is still merged.
                                logger?.Log(0, $"Migrating previous user install ref count. {InstallCountFlags.GetReferenceCount(oldInstallCount)} from {userSid}");
                                newInstallCount += InstallCountFlags.GetReferenceCount(oldInstallCount);
                                oldInstallCount = newInstallCount;
                                sharedRecord.SetValue(nameof(sharedRecord.InstallCount), oldInstallCount);
                            }
                        }
                        // Each field is copied only when the user record has it, and it overwrites
                        // the shared value. A missing field leaves the shared value as it was.
                        if (localRecord.GetValue(nameof(sharedRecord.Name), out string name))
                        {
                            sharedRecord.SetValue(nameof(sharedRecord.Name), name);
                        }
                        if (localRecord.GetValue(nameof(sharedRecord.Version), out string version))
                        {
                            sharedRecord.SetValue(nameof(sharedRecord.Version), version);
                        }
                        if (localRecord.GetValue(nameof(sharedRecord.AppInstallCount), out uint appInstallCount))
                        {
                            sharedRecord.SetValue(nameof(sharedRecord.AppInstallCount), appInstallCount);
                        }
                        if (localRecord.GetValue(nameof(sharedRecord.AppUninstallCount), out uint appUninstallCount))
                        {
                            sharedRecord.SetValue(nameof(sharedRecord.AppUninstallCount), appUninstallCount);
                        }

                        // The user record is deleted only after all fields are copied. An
                        // exception part way through skips the delete, so the user's data stays in
                        // place.
                        return localRecord.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Writes a single field of the deployment record; only "RunningOperationId" with a
        /// non-empty operation id is actually written. Any other field name returns true once the
        /// record opens. The record is RelatedManifestId's while a dependency is active and
        /// ManifestId's otherwise. It is opened for writing under the SID that GetDeploymentSID
        /// picks, so a dependency call uses the System store.
        /// </summary>
        bool WriteDeploymentRecordField(OperationContext context, string fieldName, bool isDependency)
        {
            try
            {
                Diagnostics.Logger.TraceSource.Information($"AppId: {context.ManifestId} OperationId: {context.OperationId} - Writing field: {fieldName}, isDependency: {isDependency}");
                if (!GetDeploymentSID(context, isDependency, out SecurityIdentifier userSid))
                {
                    Diagnostics.Logger.TraceSource.Error($"{nameof(GetDeploymentSID)}({fieldName}) failed");
                    return false;
                }

                Guid deploymentId = context.ManifestId;
                if (!context.RelatedManifestId.IsEmpty())
                {
                    deploymentId = context.RelatedManifestId;
                }
                if (!stateStore.OpenRecord(userSid.Value, deploymentId.AsString(), false, out IStateRecord deploymentRecord))
                {
                    Diagnostics.Logger.TraceSource.Warning($"{nameof(GetDeploymentRecord)}({fieldName}) failed for app ({deploymentId}), sid ({userSid.Value})");
                    return false;
                }

                using (deploymentRecord)
                {
                    if (fieldName == "RunningOperationId" && !context.OperationId.IsEmpty())
                    {
                        if (!deploymentRecord.SetValue("RunningOperationId", context.OperationId))
                        {
                            Diagnostics.Logger.TraceSource.Error($"Write RunningOperationId failed!"); return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Writes an operation's outcome from the context into the app's record and then into each
        /// dependency's record. OnStopExecutingAsync calls it after the final SyncContext.
        /// Detection writes use "detect."-prefixed names and skip LastOperation and
        /// LastDeploymentTime. A scheduled reboot deletes the status code instead of storing it. A
        /// failed write of the log, status code, operation, deployment time or detection time
        /// returns false at once, while failures on the error text and HRESULT are only logged.
        /// </summary>
        bool WriteDeploymentRecord(OperationContext context)
        {
            try
            {
                // notification marks a detection run. It selects the "detect." prefix, keeps
                // LastOperation and LastDeploymentTime unwritten, and leads to LastOperationTime
                // being written further down.
                var notification = context.OperationType == OperationType.DetectApp;
                var prefix = notification ? "detect." : string.Empty;
                Diagnostics.Logger.TraceSource.Information($"Updating deployment record for operation type {context.OperationType} with prefix: [{prefix}]");

                if (!OpenDeploymentRecord(context, out IStateRecord record))
                {
                    Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - OpenDeploymentRecord failed");
                    return false;
                }
                using (record)
                {
                    // The install and uninstall counters are filled in first. update is left
                    // false, so counters that already exist are kept and only missing ones are
                    // created.
                    WriteAppDeploymentCountFields(context, context.ManifestId);
                    if (!record.SetValue($"{prefix}LastDeploymentLog", context.GetLog()))
                    {
                        Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - Write LastDeploymentLog failed");
                        return false;
                    }

                    // For RebootScheduled, the previous status code is removed rather than
                    // replaced. Every other status is stored under the prefixed LastStatusCode.
                    if (context.OperationStatus != OperationStatus.RebootScheduled)
                    {
                        if (!record.SetValue($"{prefix}LastStatusCode", context.OperationStatus))
                        {
                            Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - Write LastStatusCode failed.");
                            return false;
                        }
                    }
                    else
                    {
                        record.DeleteValue($"{prefix}LastStatusCode");
                    }

                    // An empty description removes the stored one, so no earlier error text stays
                    // next to the new status.
                    if (!string.IsNullOrEmpty(context.LastErrorDesc))
                    {
                        if (!record.SetValue($"{prefix}LastErrorDesc", context.LastErrorDesc))
                        {
                            Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - Write LastErrorDesc failed");
                        }
                    }
                    else
                    {
                        record.DeleteValue($"{prefix}LastErrorDesc");
                    }

                    if (!record.SetValue($"{prefix}LastErrorHRESULT", context.LastError))
                    {
                        Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - Write LastErrorHRESULT failed");
                    }

                    // Enum.IsDefined keeps numbers outside OperationType out of LastOperation. The
                    // time is stored as an ISO 8601 round-trip UTC string, which
                    // FindStoreWithMostRecentMatchingAppRecord later parses to pick the most
                    // recent store.
                    if (!notification && Enum.IsDefined(typeof(OperationType), context.OperationType))
                    {
                        if (!record.SetValue("LastOperation", (int)context.OperationType))
                        {
                            Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - Write LastOperation failed");
                            return false;
                        }
                        if (!record.SetValue("LastDeploymentTime", DateTime.UtcNow.ToString("o")))
                        {
                            Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - Write LastDeploymentTime failed");
                            return false;
                        }
                    }

                    // Only a finished plan, Completed or Aborted, closes the operation. The old
                    // LastOperationId moves to PreviousLastOperationId on the context and the
                    // current id replaces it. The running marker and PreviousInstallCount are then
                    // removed. A suspended plan leaves RunningOperationId in place.
                    if (context.ExecutionState == ExecutionPlanState.Completed || context.ExecutionState == ExecutionPlanState.Aborted)
                    {
                        if (record.GetValue($"{prefix}LastOperationId", out Guid previousId))
                        {
                            context.PreviousLastOperationId = previousId;
                        }
                        _ = record.SetValue($"{prefix}LastOperationId", context.OperationId);
                        _ = record.DeleteValue("RunningOperationId");
                        _ = record.DeleteValue("PreviousInstallCount");
                    }

                    if (notification)
                    {
                        // The detection time is stored as a file time, the form that
                        // GetLastDetectionTime reads back with FromFileTimeUtc.
                        if (!record.SetValue($"{prefix}LastOperationTime", DateTime.Now.ToFileTimeUtc()))
                        {
                            Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - Write LastOperationTime failed");
                            return false;
                        }
                    }
                }

                // Each dependency record is looked up first under the deployment target's SID. If
                // that fails and the install user's SID differs, it is looked up there. A
                // dependency found under neither is skipped. Write failures below are only logged,
                // so one bad dependency record does not fail the whole write.
                if (context.Dependencies.Any())
                {
                    // GetDeploymentUser(true) gives the SID the log calls the deployment target,
                    // and GetDeploymentUser(false) the one it calls the deployment user. Both must
                    // resolve, or no dependency is written at all.
                    if (!context.GetService(out ITargetUser targetUser) || !targetUser.GetDeploymentUser(true, out SecurityIdentifier deploymentUser))
                    {
                        Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - Failed to determine deployment target sid");
                        return false;
                    }

                    if (!targetUser.GetDeploymentUser(false, out SecurityIdentifier installUser))
                    {
                        Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - Failed to determine deployment user sid");
                        return false;
                    }

                    foreach (var dependency in context.Dependencies)
                    {
                        Guid dependencyId = dependency.ManifestId;
                        if (!stateStore.OpenRecord(deploymentUser.Value, dependencyId.AsString(), false, out IStateRecord dependencyRecord))
                        {
                            Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - {nameof(GetDeploymentRecord)} ({dependencyId}) failed!");
                            // When both SIDs are the same, a second lookup would open the same
                            // store again, so the dependency is skipped straight away.
                            if (installUser == deploymentUser || !stateStore.OpenRecord(installUser.Value, dependencyId.AsString(), false, out dependencyRecord))
                            {
                                Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - {nameof(GetDeploymentRecord)} ({dependencyId}, user: {installUser.Value}) failed!");
                                continue;
                            }
                        }

                        using (dependencyRecord)
                        {
                            // WriteAppDeploymentCountFields looks up its own record for the
                            // dependency id, which it treats as a dependency under the System SID.
                            // That lookup does not depend on the store this record came from.
                            WriteAppDeploymentCountFields(context, dependencyId);
                            if (!dependencyRecord.SetValue($"{prefix}LastStatusCode", dependency.OperationStatus))
                            {
                                Diagnostics.Logger.TraceSource.Error($"AppId: {dependencyId} OperationId: {context.OperationId} - Write LastStatusCode failed!");
                            }
                            if (!dependencyRecord.SetValue($"{prefix}LastErrorHRESULT", dependency.LastError))
                            {
                                Diagnostics.Logger.TraceSource.Error($"AppId: {dependencyId} OperationId: {context.OperationId} - Write LastErrorHRESULT failed!");
                            }

                            if (!string.IsNullOrEmpty(dependency.LastErrorDesc))
                            {
                                if (!dependencyRecord.SetValue($"{prefix}LastErrorDesc", dependency.LastErrorDesc))
                                {
                                    Diagnostics.Logger.TraceSource.Error($"AppId: {dependencyId} OperationId: {context.OperationId} - Write LastErrorDesc failed");
                                }
                            }
                            else
                            {
                                _ = dependencyRecord.DeleteValue($"{prefix}LastErrorDesc");
                            }

                            if (!notification)
                            {
                                if (!dependencyRecord.SetValue($"LastDeploymentTime", DateTime.UtcNow.ToString("o")))
                                {
                                    Diagnostics.Logger.TraceSource.Error($"AppId: {dependencyId} OperationId: {context.OperationId} - Write LastDeploymentTime failed");
                                }
                                if (Enum.IsDefined(typeof(OperationType), dependency.OperationType))
                                {
                                    if (!dependencyRecord.SetValue("LastOperation", dependency.OperationType))
                                    {
                                        Diagnostics.Logger.TraceSource.Error($"AppId: {dependencyId} OperationId: {context.OperationId} - Write LastOperation failed");
                                    }
                                }
                                // LastParentDeploymentId links the dependency's record to the app
                                // whose operation last handled it.
                                if (!dependencyRecord.SetValue($"LastParentDeploymentId", dependency.ParentManifestId))
                                {
                                    Diagnostics.Logger.TraceSource.Error($"AppId: {dependencyId} OperationId: {context.OperationId} - Write LastParentDeploymentId failed!");
                                }
                            }

                            if (context.ExecutionState == ExecutionPlanState.Completed || context.ExecutionState == ExecutionPlanState.Aborted)
                            {
                                _ = dependencyRecord.SetValue($"{prefix}LastOperationId", context.OperationId);
                                _ = dependencyRecord.DeleteValue("RunningOperationId");
                                _ = dependencyRecord.DeleteValue("PreviousInstallCount");
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Sends one MDM status alert for a deployment or content manifest through the context's
        /// MDM account. When both SfdDeploymentStatus and SfdAppStatusAlertFeatureFlag are enabled,
        /// alerts are skipped and true is returned. Without an MDM account, false is returned. The
        /// node path is the chosen prefix followed by the id, and the message is the operation
        /// status as eight upper-case hex digits: for example, status 26 becomes "0000001A".
        /// </summary>
        private async Task<bool> SendNotificationStatusAsync(OperationContext context, bool isDeploymentId, Guid manifestId)
        {
            try
            {
                if (featureFlags.IsHubFeatureFlagEnabled("SfdDeploymentStatus") &&
                    featureFlags.IsHubFeatureFlagEnabled("SfdAppStatusAlertFeatureFlag"))
                {
                    Diagnostics.Logger.TraceSource.Information($"MDM alerts are skipped as SfdAppStatusAlertFeatureFlag is enabled.");
                    return true;
                }

                if (string.IsNullOrEmpty(context.MdmAccountId)) { return false; } // nothing to be done.
                var nodePath = (isDeploymentId ? DM_CSP_NODE_PATH_PREFIX : CM_CSP_NODE_PATH_PREFIX) + manifestId.AsString();
                var message = string.Format("{0:X8}", (uint)context.OperationStatus);
                return await MdmNotifications.SendMdmNotificationAsync(
                    context.MdmAccountId,
                    ALERT_TYPE_DEPLOYMENT_STATUS,
                    nodePath,
                    message,
                    200).SuppressContextFlow();
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Reports the apps whose operations finished at reboot. Each app id is paired with its
        /// name from the AppManifests store and its operation status. When the name is missing, the
        /// id string stands in for it. An app whose record cannot be opened is left out of the
        /// report. With EnhancedRebootToast enabled, nothing is reported and true is returned.
        /// </summary>
        private bool OnNotifyAppsInstalledOnReboot(List<KeyValuePair<Guid, IOperationContext>> apps)
        {
            try
            {
                if (featureFlags.IsHubFeatureFlagEnabled("EnhancedRebootToast"))
                {
                    Diagnostics.Logger.TraceSource.Information($"Bypassing COM call.");
                    return true;
                }
                Diagnostics.Logger.TraceSource.Information($"Processing {apps.Count} apps completed on reboot.");
                var appsAndStatus = new List<(Guid, string, uint)>();

                foreach (var pair in apps)
                {
                    if (!stateStore.OpenRecord("AppManifests", pair.Key.AsString(), true, out IStateRecord deploymentRecord))
                    {
                        Diagnostics.Logger.TraceSource.Error($"Failed to open store record for: {pair.Key.AsString()}");
                        continue;
                    }
                    using (deploymentRecord)
                    {
                        if (!deploymentRecord.GetValue(nameof(deploymentRecord.Name), out string name))
                        {
                            Diagnostics.Logger.TraceSource.Error($"Failed to find name value for app: {pair.Key.AsString()}");
                            name = pair.Key.AsString();
                        }
                        appsAndStatus.Add((pair.Key, name, (uint)pair.Value.OperationStatus));
                    }
                }

                _ = reboot.AppsInstalledOnReboot(appsAndStatus.ToArray());
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }
        /// <summary>
        /// Stops synchronously, including StopAsync's wait of up to 10 seconds for the runner, then
        /// disposes every context still mapped and its plan before disposing the base. A plan is
        /// disposed even when its context could not be removed from the map. Exceptions are logged
        /// and swallowed, and in that case base.Dispose is skipped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                StopAsync().ConfigureAwait(false).GetAwaiter().GetResult();
                foreach (var entry in operationContexts.Keys)
                {
                    if (operationContexts.TryRemove(entry, out OperationContext context))
                    {
                        context.Dispose();
                    }
                    entry.Dispose();
                }

                base.Dispose(disposing);
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
        }

        /// <summary>
        /// Forwards download progress for a content item to the notification center under the
        /// plan's app id. A non-empty source URL also records the source type and URL on the
        /// context. The byte counts are narrowed to uint for the status message. The notification
        /// task is not awaited, so this hook returns before the event is sent and does not observe
        /// whether sending succeeded.
        /// </summary>
        public override void OnDownloadProgress(IExecutionPlan executionPlan, Guid contentId, long bytesTransferred, long bytesTotal, SourceType sourceType, string sourceUrl)
        {
            {
                try
                {
                    if (operationContexts.TryGetValue(executionPlan, out OperationContext context))
                    {
                        Diagnostics.Logger.TraceSource.Information($"Sending Download progress ContentId:{contentId.ToString()}, Transferred:{bytesTransferred}, Total:{bytesTotal}, SourceType:{sourceType}, SourceUrl:{sourceUrl}.");
                        if (!string.IsNullOrEmpty(sourceUrl))
                        {
                            context.DownloadSourceType = sourceType;
                            context.SourceUrl = sourceUrl;
                        }
                        var itemStatus = new ItemStatusInfo()
                        {
                            Download = new ItemStatusInfo.DownloadInfo()
                            {
                                ContentId = contentId,
                                BytesTransferred = (uint)bytesTransferred,
                                BytesTotal = (uint)bytesTotal
                            }
                        };

                        WS1NotificationCenter.NotifyWs1EventAsync(context, ExecutionPlanEventId.DeploymentDownloadProgress, context.ManifestId, itemStatus).ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    Diagnostics.Logger.TraceSource.Error(ex);
                }
            }
        }

        /// <summary>
        /// Only logs the id of the plan being initialized.
        /// </summary>
        public override void OnInitializing(IExecutionPlan executionPlan)
        {
            Diagnostics.Logger.TraceSource.Information($"({executionPlan.Id})");
        }

        /// <summary>
        /// Picks the SID whose store holds a deployment's record. Any dependency gets the System
        /// SID at once. The app itself gets the deployment user from the context's ITargetUser
        /// service. sid starts as System, so after the early return it holds System. Because
        /// dependencies return early, GetDeploymentUser is only ever called here with false.
        /// </summary>
        private static bool GetDeploymentSID(OperationContext context, bool isDependency, out SecurityIdentifier sid)
        {
            sid = Sids.System;
            try
            {
                if (isDependency) return true;
                if (!context.GetService(out ITargetUser targetUser) || !targetUser.GetDeploymentUser(isDependency, out sid))
                {
                    Diagnostics.Logger.TraceSource.Error($"OperationId: {context.OperationId}, deploymentId: {context.ManifestId.AsString()}, GetDeploymentSid failed");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Reads the raw InstallCount of a deployment, holding the reference count and flag bits
        /// together, from the store that GetDeploymentSID picks. Callers separate the reference
        /// count with InstallCountFlags. count stays 0 when the SID or the record cannot be found.
        /// </summary>
        bool GetDeploymentCount(OperationContext context, Guid deploymentId, bool isDependency, out uint count)
        {
            count = 0;
            if (!GetDeploymentSID(context, isDependency, out SecurityIdentifier userSid))
            {
                Diagnostics.Logger.TraceSource.Error($"OperationId: {context.OperationId}, deploymentId: {deploymentId}, GetDeploymentSid failed");
                return false;
            }

            if (!stateStore.OpenRecord(userSid.Value, deploymentId.AsString(), false, out IStateRecord deploymentRecord))
            {
                Diagnostics.Logger.TraceSource.Error($"GetStateStore({userSid.Value}, {deploymentId}) failed");
                return false;
            }

            using (deploymentRecord)
            {
                return deploymentRecord.GetValue(nameof(deploymentRecord.InstallCount), out count);
            }
        }

        /// <summary>
        /// Finds the plan's context and delegates to the overload below. A record that opens is
        /// returned open, and the caller must dispose it.
        /// </summary>
        bool GetDeploymentRecord(IExecutionPlan executionPlan, Guid dmId, out IStateRecord deploymentRecord)
        {
            deploymentRecord = null;
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return false;
            }

            return GetDeploymentRecord(context, dmId, out deploymentRecord);
        }

        /// <summary>
        /// Treats any dmId other than the context's own ManifestId as a dependency, so that record
        /// is opened under the System SID while the app's own record is opened under the target
        /// user.
        /// </summary>
        bool GetDeploymentRecord(OperationContext context, Guid dmId, out IStateRecord deploymentRecord)
        {
            deploymentRecord = null;
            if (!GetDeploymentSID(context, dmId != context.ManifestId, out SecurityIdentifier userSid))
            {
                Diagnostics.Logger.TraceSource.Error($"OperationId: {context.OperationId}, deploymentId: {dmId}, GetDeploymentSid failed");
                return false;
            }
            if (!stateStore.OpenRecord(userSid.Value, dmId.AsString(), false, out deploymentRecord))
            {
                Diagnostics.Logger.TraceSource.Error($"GetStateStore({userSid.Value}, {dmId}) failed");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the app's own InstallCount through OpenDeploymentRecord, without creating anything
        /// and read-only. count is 0 when the record cannot be opened.
        /// </summary>
        bool GetDeploymentCount(OperationContext context, out uint count)
        {
            Diagnostics.Logger.TraceSource.Information($"OpenDeploymentRecord context: {context.ManifestId}");
            if (!OpenDeploymentRecord(context, out IStateRecord record, create: false, readOnly: true))
            {
                Diagnostics.Logger.TraceSource.Error($"{nameof(OpenDeploymentRecord)} failed!");
                count = 0;
                return false;
            }

            using (record)
            {
                return record.GetValue(nameof(record.InstallCount), out count);
            }
        }

        /// <summary>
        /// Reads the IsInstalled field of a deployment record. isInstalled is false both when the
        /// field is false and when the SID, record or field cannot be read. Only the return value
        /// tells these cases apart.
        /// </summary>
        bool GetIsInstalled(OperationContext context, Guid deploymentId, bool isDependency, out bool isInstalled)
        {
            isInstalled = false;
            if (!GetDeploymentSID(context, isDependency, out SecurityIdentifier userSid))
            {
                Diagnostics.Logger.TraceSource.Error($"OperationId: {context.OperationId}, deploymentId: {deploymentId}, GetDeploymentSid failed");
                return false;
            }

            if (!stateStore.OpenRecord(userSid.Value, deploymentId.AsString(), false, out IStateRecord deploymentRecord))
            {
                Diagnostics.Logger.TraceSource.Error($"GetStateStore({userSid.Value}) failed");
                return false;
            }

            using (deploymentRecord)
            {
                return deploymentRecord.GetValue(nameof(deploymentRecord.IsInstalled), out isInstalled);
            }
        }

        /// <summary>
        /// Reads the "detect."-prefixed LastOperationTime, which WriteDeploymentRecord and
        /// SetLastDetectionTime store as a file time, and turns it into a UTC DateTime. A value
        /// that FromFileTimeUtc rejects, such as a negative number, is logged and gives false with
        /// the default DateTime.
        /// </summary>
        bool GetLastDetectionTime(OperationContext context, Guid deploymentId, bool isDependency, out DateTime lastDetectionTime)
        {
            lastDetectionTime = default;
            if (!GetDeploymentSID(context, isDependency, out SecurityIdentifier userSid))
            {
                Diagnostics.Logger.TraceSource.Error($"OperationId: {context.OperationId}, deploymentId: {deploymentId}, GetDeploymentSid failed");
                return false;
            }

            if (!stateStore.OpenRecord(userSid.Value, deploymentId.AsString(), false, out IStateRecord deploymentRecord))
            {
                Diagnostics.Logger.TraceSource.Error($"GetStateStore({userSid.Value}) failed");
                return false;
            }

            using (deploymentRecord)
            {
                if (deploymentRecord.GetValue($"detect.{nameof(deploymentRecord.LastOperationTime)}", out long lastDetectionTimeValue))
                {
                    try
                    {
                        lastDetectionTime = DateTime.FromFileTimeUtc(lastDetectionTimeValue);
                        return true;
                    }
                    catch (ArgumentOutOfRangeException ex)
                    {
                        Diagnostics.Logger.TraceSource.Error($"DateTime.{nameof(DateTime.FromFileTimeUtc)} failed for value {lastDetectionTimeValue} with exception {ex}");
                    }

                }
                return false;
            }
        }

        /// <summary>
        /// Stamps the current time into dmId's detection time field. GetDeploymentRecord treats
        /// dmId as a dependency, stored under System, unless it is the plan's own app.
        /// </summary>
        bool SetLastDetectionTime(IExecutionPlan executionPlan, Guid dmId)
        {
            try
            {
                if (!GetDeploymentRecord(executionPlan, dmId, out IStateRecord deploymentRecord))
                {
                    Diagnostics.Logger.TraceSource.Error($"GetDeploymentRecord for ({dmId}) failed");
                    return false;
                }

                using (deploymentRecord)
                {
                    if (!deploymentRecord.SetValue($"detect.{nameof(deploymentRecord.LastOperationTime)}", DateTime.Now.ToFileTimeUtc()))
                    {
                        Diagnostics.Logger.TraceSource.Error($"Write detect.{nameof(deploymentRecord.LastOperationTime)} ({dmId}) failed");
                        return false;
                    }
                }

                Diagnostics.Logger.TraceSource.Information($"Write detect.{nameof(deploymentRecord.LastOperationTime)} for ({dmId}) succeeded");
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Keeps dmId's pair of AppInstallCount and AppUninstallCount, which count consecutive
        /// successful installs or uninstalls; the side that did not just succeed is reset to 0.
        /// When IsRunDetectionJobsEnabled is off, nothing happens and false is returned. With
        /// update false, from WriteDeploymentRecord, the pair is only filled in when missing. With
        /// update true, from the final-detection and assume-managed hooks, install and uninstall
        /// operations increase their counter.
        /// </summary>
        bool WriteAppDeploymentCountFields(OperationContext context, Guid dmId, bool update = false)
        {
            try
            {
                if (!featureFlags.IsRunDetectionJobsEnabled)
                {
                    Diagnostics.Logger.TraceSource.Information($"AppInstallCount & AppUninstallCount fields won't be created, because IsRunDetectionJobsEnabled FF is disabled. update: {update}");
                    return false;
                }

                if (!GetDeploymentRecord(context: context, dmId: dmId, deploymentRecord: out IStateRecord deploymentRecord))
                {
                    Diagnostics.Logger.TraceSource.Error($"{dmId} {nameof(GetDeploymentRecord)} failed. update: {update}");
                    return false;
                }

                using (deploymentRecord)
                {
                    // Stays true only when both counters could be read. A missing counter is
                    // treated as 0.
                    bool isPrevAppOpsExist = true;

                    if (!deploymentRecord.GetValue(nameof(deploymentRecord.AppInstallCount), out uint prevAppInstallCount))
                    {
                        Diagnostics.Logger.TraceSource.Information($"{dmId} Failed to read {nameof(deploymentRecord.AppInstallCount)}, setting to 0");
                        isPrevAppOpsExist = false;
                        prevAppInstallCount = 0;
                    }
                    if (!deploymentRecord.GetValue(nameof(deploymentRecord.AppUninstallCount), out uint prevAppUninstallCount))
                    {
                        Diagnostics.Logger.TraceSource.Information($"{dmId} Failed to read {nameof(deploymentRecord.AppUninstallCount)}, setting to 0");
                        isPrevAppOpsExist = false;
                        prevAppUninstallCount = 0;
                    }

                    // opType only labels the log lines. Every operation other than detect and
                    // install, uninstall included, is labelled Uninstall.
                    var opType = context.OperationType == OperationType.DetectApp ? "detect" :
                                 context.OperationType == OperationType.InstallApp ? "Install" : "Uninstall";

                    Diagnostics.Logger.TraceSource.Verbose($"{dmId} opType: {opType}, update: {update}");

                    if (context.OperationType == OperationType.DetectApp)
                    {
                        // Detection needs InstallCount to infer the counters, so a record without
                        // it fails the call and nothing is written.
                        if (!deploymentRecord.GetValue(nameof(deploymentRecord.InstallCount), out uint installCount))
                        {
                            Diagnostics.Logger.TraceSource.Error($"{dmId} Read {nameof(deploymentRecord.InstallCount)} failed");
                            return false;
                        }

                        // If the below condition is true then it is implied that pervious operation was neither install
                        // nor uninstall(first run or backup restored with new structure), then we need not
                        // populate the fields below, as they will be populated upon the next explicit Install
                        // or Uninstall operation(depending on the install state) or upon next DATA/BACK restored with new structure.
                        if (prevAppInstallCount == 0 && prevAppUninstallCount == 0 &&
                            InstallCountFlags.IsAssumeManaged(installCount) &&
                            InstallCountFlags.IsPermanent(installCount))
                        {
                            isPrevAppOpsExist = false;
                        }

                        // Counters that already exist are never changed by a detection run. Only
                        // the assume-managed permanent case with both counters at 0 gets past this
                        // check with existing counters.
                        if (isPrevAppOpsExist)
                        {
                            Diagnostics.Logger.TraceSource.Information($"{dmId} {opType} AppInstallCount & AppUninstallCount fields exist, no need to populate the fields");
                            return true;
                        }

                        // If the app is permanently installed and we are not in assume managed state
                        // Or if the app is installed by SFD(not permanently installed) then the convention is to maintain
                        // AppInstallCount always 1 and AppUninstallCount always 0 (whether the app is installed by SFD or manually by the user)
                        // This is a fallback scenario.
                        // The app will be installed by SFD and will be permanently installed only in Assume Managed state.
                        if (!InstallCountFlags.IsPermanent(installCount) || InstallCountFlags.IsAssumeManaged(installCount))
                        {
                            // Example: an InstallCount whose reference count is 2 gives
                            // AppInstallCount 1 and AppUninstallCount 0, and a reference count of
                            // 0 gives 0 and 1. A permanent app that is not assume-managed skips
                            // this block, and its missing counters are written as 0 and 0.
                            if (InstallCountFlags.GetReferenceCount(installCount) >= 1)
                            {
                                prevAppInstallCount = 1;
                                prevAppUninstallCount = 0;
                                Diagnostics.Logger.TraceSource.Information($"{dmId} {opType} App was successfully installed by SFD and was not uninstalled by SFD");
                            }
                            else
                            {
                                prevAppInstallCount = 0;
                                prevAppUninstallCount = 1;
                                Diagnostics.Logger.TraceSource.Information($"{dmId} {opType} App was successfully uninstalled by SFD and was not installed again by SFD");
                            }
                        }
                    }
                    else if (update)
                    {
                        // Example with update true: stored counters 2/0 become 3/0 after a
                        // successful install. A following successful uninstall gives 0/1, and a
                        // second one 0/2. Other operation types write back the stored values, or 0
                        // for a missing counter, unchanged.
                        if (context.OperationType == OperationType.InstallApp)
                        {
                            prevAppInstallCount += 1;
                            prevAppUninstallCount = 0;
                            Diagnostics.Logger.TraceSource.Information($"{dmId} {opType} Installation success - increment {nameof(deploymentRecord.AppInstallCount)} to {prevAppInstallCount} & reset {nameof(deploymentRecord.AppUninstallCount)} to {prevAppUninstallCount}");
                        }
                        else if (context.OperationType == OperationType.UninstallApp)
                        {
                            prevAppUninstallCount += 1;
                            prevAppInstallCount = 0;
                            Diagnostics.Logger.TraceSource.Information($"{dmId} {opType} Removal success - increment {nameof(deploymentRecord.AppUninstallCount)} to {prevAppUninstallCount} & reset {nameof(deploymentRecord.AppInstallCount)} to {prevAppInstallCount}");
                        }
                    }
                    else
                    {
                        // Without update, a record that already has both counters is left alone.
                        // Otherwise the missing counter is written as 0 and the one that exists is
                        // written back as read.
                        if (isPrevAppOpsExist)
                        {
                            Diagnostics.Logger.TraceSource.Information($"{dmId} {opType} AppInstallCount & AppUninstallCount fields exist, no need to update the fields");
                            return true;
                        }
                    }

                    if (!deploymentRecord.SetValue(nameof(deploymentRecord.AppInstallCount), prevAppInstallCount))
                    {
                        Diagnostics.Logger.TraceSource.Error($"{dmId} {opType} Write {nameof(deploymentRecord.AppInstallCount)} failed");
                        return false;
                    }

                    if (!deploymentRecord.SetValue(nameof(deploymentRecord.AppUninstallCount), prevAppUninstallCount))
                    {
                        Diagnostics.Logger.TraceSource.Error($"{dmId} {opType} Write {nameof(deploymentRecord.AppUninstallCount)} failed");
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Read, modify and write of dmId's InstallCount: flagSettingFunc receives the stored
        /// value, and its result is written back. The record must already hold InstallCount, or
        /// nothing is written and false is returned. An identity function therefore only checks
        /// that the field exists and writes the same value back.
        /// </summary>
        bool SetInstallCountFlags(IExecutionPlan executionPlan, Guid dmId, Func<uint, uint> flagSettingFunc)
        {
            try
            {
                if (!GetDeploymentRecord(executionPlan, dmId, out IStateRecord deploymentRecord))
                {
                    return false;
                }

                using (deploymentRecord)
                {
                    if (!deploymentRecord.GetValue(nameof(deploymentRecord.InstallCount), out uint installCount))
                    {
                        Diagnostics.Logger.TraceSource.Error($"Read {nameof(deploymentRecord.InstallCount)} ({dmId}) failed");
                        return false;
                    }

                    installCount = flagSettingFunc(installCount);

                    Diagnostics.Logger.TraceSource.Information($"Setting {nameof(deploymentRecord.InstallCount)} to 0x{installCount:X}.");
                    if (!deploymentRecord.SetValue(nameof(deploymentRecord.InstallCount), installCount))
                    {
                        Diagnostics.Logger.TraceSource.Error($"Write {nameof(deploymentRecord.InstallCount)} ({dmId}) failed");
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }
        /// <summary>
        /// Shared tail of the before-execution, after-execution and final-state hooks. It logs the
        /// event, applies the state to the context, and sends the content status alert at most
        /// once. It then stores the plan's state and serialized form on the context and saves it.
        /// </summary>
        private async Task OnExecutionRollbackFinalAsync(IExecutionPlan executionPlan, OperationContext context, ExecutionPlanEventId eventId, Guid dmId, uint state)
        {
            string relDepId = context.RelatedManifestId.IsEmpty() ? string.Empty : "dep: " + context.RelatedManifestId.AsString(true) + ", ";
            context.Log(0, $"{context.ManifestId} - {relDepId}status: {context.OperationStatus}, suspend: {context.SuspendState}, event: {eventId}");

            // An event for the app itself ends the active dependency. RelatedManifestId is cleared
            // before SyncContext, so the running marker goes to the app's record and the pending
            // state is not turned into Dependency.
            if (dmId == context.ManifestId && !context.RelatedManifestId.IsEmpty())
            {
                context.Log(0, $"{context.RelatedManifestId} - Clearing relatedManifestId.");
                context.RelatedManifestId = Guid.Empty;
            }

            // save is false because the context is saved at the end of this method, after the plan
            // has been serialized.
            this.SyncContext(executionPlan, context, dmId, state, false);

            // The content status alert is sent only for the app, only when the Notification part
            // of the state is Success, and only once. The notified bit in NotificationFlags is set
            // afterwards even when no content manifest id was found and nothing was sent.
            if (dmId == context.ManifestId && StateExtensions.GetState(DeploymentState.Notification, state) == State.Success
                && !MdmNotificationFlags.HasNotifiedFlag(DeploymentState.Notification, context.NotificationFlags))
            {
                if (deploymentObjectCache.GetContentManifestId(dmId, out Guid contentManifestId))
                {
                    _ = await SendNotificationStatusAsync(context, false, contentManifestId)
                        .SuppressContextFlow();
                }
                context.NotificationFlags = MdmNotificationFlags.IncludeNotifiedFlag(DeploymentState.Notification, context.NotificationFlags);
            }

            context.ExecutionState = executionPlan.GetState();
            context.SetSerializedPlan(executionPlan.Serialize());
            context.Save();
            Diagnostics.Logger.TraceSource.Information($"{context.ManifestId} - Leaving. Status: {context.OperationStatus}, Current Dependency: {context.RelatedManifestId.AsString(true)}");
        }
        /// <summary>
        /// Applies a state update for the app or one of its dependencies to the context without
        /// saving it, then forwards the event to the registered event sink, if there is one.
        /// </summary>
        public override async Task OnSyncContextAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return;
                }

                this.SyncContext(executionPlan, context, dmId, stateCode, false);

                if (GetEventSink(out IDeploymentManagerEvents events))
                {
                    await events.OnEventAsync(context, ExecutionPlanEventId.DeploymentSyncContext, dmId, stateCode).SuppressContextFlow();
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
        }
        /// <summary>
        /// Applies a state code for dmId to the context. For the app, it sets State and
        /// OperationStatus. For any other id, it makes that id the active dependency and updates
        /// its DependencyContext. The status comes from the operation type, the state code, the
        /// plan state and the pending state. It then writes RunningOperationId to the record and,
        /// when save is true, stores the serialized plan and saves the context. A null or disposed
        /// argument or an empty id is logged and ignored.
        /// </summary>
        public void SyncContext(IExecutionPlan executionPlan, OperationContext context, Guid dmId, uint state, bool save = true)
        {
            if (executionPlan is null || context is null || context?.IsDisposed == true || dmId.IsEmpty())
            {
                Diagnostics.Logger.TraceSource.Error("Invalid Arg.");
                return;
            }

            bool isApp = dmId == context.ManifestId;
            bool isDepActive = !context.RelatedManifestId.IsEmpty();

            // When the app's Detection state is back to Uninitialized while a dependency is
            // active, the dependency entries gathered so far are reset.
            if (isApp && isDepActive && StateExtensions.GetState(DeploymentState.Detection, state) == State.Uninitialized)
            {
                Diagnostics.Logger.TraceSource.Information($"Resetting state on {context.OperationId} {context.ManifestId} existing dependencies.");
                context.ResetDependencies();
            }

            // When the context is suspended for any reason and this event is for the app while a
            // dependency is active, the status is worked out as PendingState.Dependency. Otherwise
            // SuspendState is used as it is.
            PendingState pendingState = context.SuspendState > 0 && isApp && isDepActive ? PendingState.Dependency : context.SuspendState;

            ExecutionPlanState executionState = executionPlan.GetState();
            OperationStatus statusState = context.OperationType.ToStatus(state, executionState, pendingState);

            Diagnostics.Logger.TraceSource.Information($"app: {context.ManifestId.AsString()}, related: {context.RelatedManifestId.AsString(true)}, status: {statusState}, suspend state: {context.SuspendState}");

            if (isApp)
            {
                context.State = state;
                context.OperationStatus = statusState;
            }
            else
            {
                // Setting RelatedManifestId before WriteDeploymentRecordField makes the running
                // marker go to this dependency's record.
                context.RelatedManifestId = dmId;
                if (!context.GetOrAddDependency(dmId, out DependencyContext dependency))
                {
                    Diagnostics.Logger.TraceSource.Error($"Unable to {nameof(context.GetOrAddDependency)}  OperationId: {context.OperationId}, DependencyId: {dmId}.");
                    return;
                }
                // The dependency entry is disposed once its fields are set; the using block covers
                // only this update.
                using (dependency)
                {
                    dependency.ParentManifestId = context.ManifestId;
                    dependency.OperationType = context.OperationType;
                    dependency.State = state;
                    dependency.OperationStatus = statusState;
                    Diagnostics.Logger.TraceSource.Information($"{context.RelatedManifestId} - Dependency status code is: {dependency.OperationStatus}");
                }
            }

            // isDependency is !isApp, so running markers for dependencies are written under the
            // System SID and the app's own marker under the target user.
            WriteDeploymentRecordField(context, "RunningOperationId", !isApp);

            context.ExecutionState = executionPlan.GetState();

            if (save)
            {
                context.SetSerializedPlan(executionPlan.Serialize());
                context.Save();
            }
        }

        /// <summary>
        /// Gives the plan access to services held by its context, such as ITargetUser. It returns
        /// default and false when the plan has no context.
        /// </summary>
        public override bool OnQueryDeploymentServices<T>(IExecutionPlan executionPlan, out T service)
        {
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                service = default;
                return false;
            }

            return context.GetService(out service);
        }

        /// <summary>
        /// Runs as execution starts. It logs the status being resumed from, unless a reboot is
        /// scheduled, then clears the previous result fields and moves auto-install dependency
        /// records through ClearDeploymentRecord.
        /// </summary>
        public override void OnStartExecuting(IExecutionPlan executionPlan)
        {
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return;
            }

            Diagnostics.Logger.TraceSource.Information($"Context: operation type = {context.OperationType}, operation status = {context.OperationStatus}");
            // Don't reset operation status to success since that would mean that a reboot is not scheduled 
            // when there are no reboot applications left.
            if (context.OperationStatus != OperationStatus.RebootScheduled)
            {
                context.Log(0, $"Resuming from status code: 0x{(uint)context.OperationStatus:X8}");
            }

            ClearDeploymentRecord(executionPlan, context);
        }

        /// <summary>
        /// Finishes a run of the plan. Dependencies whose operation part never started first get a
        /// status that matches how the plan stopped. The context is then synced and saved, the
        /// record written and the sink notified. MDM alerts follow: after a suspension only for
        /// download retry (content manifest), execution retry or deferral, and always after abort
        /// or completion. A completed context is marked for deletion on close, and an abort or
        /// completion with DeleteCacheOnComplete, or any uninstall, may remove cached content.
        /// </summary>
        public override async Task OnStopExecutingAsync(IExecutionPlan executionPlan)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return;
                }

                context.Log(0, $"{context.ManifestId} - suspend state: {context.SuspendState}, related id: {context.RelatedManifestId.AsString(true)}");
                ExecutionPlanState execState = executionPlan.GetState();

                switch (execState)
                {
                    // Suspended: each unstarted dependency gets the suspended flag and, if its
                    // state part is also unset, StateSuccess. The dependency that was active when
                    // the plan stopped then has its status worked out again from its own state and
                    // the context's suspend reason.
                    case ExecutionPlanState.Suspended:
                        foreach (var subDeployment in context.Dependencies)
                        {   // No depedency has ran yet
                            if (subDeployment.OperationStatus.GetOperation() == OperationStatus.OperationStatusUninitialized)
                            {
                                subDeployment.OperationStatus |= OperationStatus.NotificationFlagSuspended;
                                // The conditional is used only for its side effect. The |= runs
                                // when the state bits are Uninitialized, and otherwise the status
                                // is read and thrown away.
                                _ = subDeployment.OperationStatus.GetState() == OperationStatus.StateUninitialized
                                    ? (subDeployment.OperationStatus |= OperationStatus.StateSuccess)
                                    : subDeployment.OperationStatus;
                                if (context.RelatedManifestId == subDeployment.ManifestId)
                                {
                                    subDeployment.OperationStatus = context.OperationType.ToStatus(subDeployment.State, executionPlan.GetState(), context.SuspendState);
                                    subDeployment.SuspendState = context.SuspendState;
                                }
                            }
                        }
                        break;
                    // Aborted: unstarted dependencies get the failed flag, plus StateFailed when
                    // no state part was set.
                    case ExecutionPlanState.Aborted:
                        foreach (var subDeployment in context.Dependencies)
                        {
                            if (subDeployment.OperationStatus.GetOperation() == OperationStatus.OperationStatusUninitialized)
                            {
                                subDeployment.OperationStatus |= OperationStatus.NotificationFlagFailed;
                                _ = subDeployment.OperationStatus.GetState() == OperationStatus.StateUninitialized
                                    ? (subDeployment.OperationStatus |= OperationStatus.StateFailed)
                                    : subDeployment.OperationStatus;
                            }
                        }
                        break;
                    // Completed: unstarted dependencies only get the notified flag, and their
                    // state part is left as it is.
                    case ExecutionPlanState.Completed:
                        foreach (var subDeployment in context.Dependencies)
                        {
                            if (subDeployment.OperationStatus.GetOperation() == OperationStatus.OperationStatusUninitialized)
                            {
                                subDeployment.OperationStatus |= OperationStatus.NotificationFlagNotified;
                            }
                        }
                        break;
                    default:
                        break;
                }

                // Synced with the app's own id and current state and saved, so the context holds
                // the stopped plan before WriteDeploymentRecord reads from it.
                SyncContext(executionPlan, context, context.ManifestId, context.State, true);
                if (!WriteDeploymentRecord(context))
                {
                    Diagnostics.Logger.TraceSource.Error($"AppId: {context.ManifestId} OperationId: {context.OperationId} - WriteDeploymentRecord failed");
                }

                if (GetEventSink(out IDeploymentManagerEvents events))
                {
                    await events.OnEventAsync(context, ExecutionPlanEventId.DeploymentStopExecution, context.ManifestId, context.State).SuppressContextFlow();
                }

                if (executionPlan.GetState() == ExecutionPlanState.Suspended)
                {
                    context.Log(0, "Execution suspended.");
                    if (context.SuspendState == PendingState.Retry)
                    {
                        // A download retry needs the content manifest id recorded when it was
                        // suspended. Without that id, the alert is skipped.
                        if (context.SuspendStateRelatedCmId == null)
                        {
                            Diagnostics.Logger.TraceSource.Error(
                                $"AppId: {context.ManifestId} OperationId: {context.OperationId} - {context.SuspendState} {nameof(context.SuspendStateRelatedCmId)} is NULL!");
                            return;
                        }
                        _ = await SendNotificationStatusAsync(context, isDeploymentId: false, context.SuspendStateRelatedCmId.Value)
                            .SuppressContextFlow();
                    }
                    else if (context.SuspendState is PendingState.RetryExec or PendingState.Defer)
                    {
                        _ = await SendNotificationStatusAsync(context, isDeploymentId: true, context.ManifestId)
                            .SuppressContextFlow();
                    }
                }
                else if (executionPlan.GetState() == ExecutionPlanState.Aborted || executionPlan.GetState() == ExecutionPlanState.Completed)
                {
                    _ = await SendNotificationStatusAsync(context, isDeploymentId: true, context.ManifestId)
                        .SuppressContextFlow();

                    if (executionPlan.GetState() == ExecutionPlanState.Aborted)
                    {
                        context.Log(0, "Execution aborted.");
                    }
                    else
                    {
                        // Only a completed context is marked for deletion on close; an aborted one
                        // is kept.
                        context.DeleteOnClose();
                        context.Log(0, "Execution completed.");
                    }

                    // Cache removal is skipped entirely when the cache policy is set. Otherwise
                    // the app and each dependency are checked one by one, and only those with no
                    // references left lose their cached content.
                    if (context.OperationFlags.HasFlag(OperationFlags.DeleteCacheOnComplete) || context.OperationType == OperationType.UninstallApp)
                    {
                        if (!sfdPolicies.IsPolicySet(SfdConstants.PolicyNames.CachePolicy))
                        {
                            DeleteAppWithNoReferenceFromCache(context, context.ManifestId, false);
                            if (context.Dependencies != null)
                            {
                                foreach (Guid dependencyId in context.Dependencies.Select(d => d.ManifestId))
                                {
                                    DeleteAppWithNoReferenceFromCache(context, dependencyId, true);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
        }

        /// <summary>
        /// Removes one deployment's cached content when its reference count is 0. Example: an
        /// InstallCount whose reference part is 1 keeps the cache. A reference part of 0 leads to a
        /// lookup of the deployment's content manifest and removal of that cache entry. Every
        /// failure is logged and ends the call without deleting anything.
        /// </summary>
        private void DeleteAppWithNoReferenceFromCache(OperationContext context, Guid deploymentId, bool isDependency)
        {
            if (!GetDeploymentCount(context, deploymentId, isDependency, out uint installCount))
            {
                Diagnostics.Logger.TraceSource.Error($"{(isDependency ? $"ParentAppId: {context.ManifestId}, " : "")} AppId: {deploymentId} OperationId: {context.OperationId} GetDeploymentCount failed!");
                return;
            }
            if (InstallCountFlags.GetReferenceCount(installCount) != 0)
            {
                Diagnostics.Logger.TraceSource.Information($"{(isDependency ? $"ParentAppId: {context.ManifestId}, " : "")} AppId: {deploymentId} OperationId: {context.OperationId} - Ignoring OPERATION_DELETE_CACHE_ON_COMPLETE flag, ref count is {installCount}.");
                return;
            }

            if (!deploymentObjectCache.GetContentManifestId(deploymentId, out Guid contentId))
            {
                Diagnostics.Logger.TraceSource.Error($"{(isDependency ? $"ParentAppId: {context.ManifestId}, " : "")} AppId: {deploymentId} OperationId: {context.OperationId} GetContentManifestId failed!");
                return;
            }

            bool deleteCacheResult = deploymentCacheUtility.RemoveCache(contentId);
            Diagnostics.Logger.TraceSource.Information($"{(isDependency ? $"ParentAppId: {context.ManifestId}, " : "")} AppId: {deploymentId} OperationId: {context.OperationId} - Cache deletion result: {deleteCacheResult}");
        }

        /// <summary>
        /// Only notes the start of rollback in the context log.
        /// </summary>
        public override void OnStartRollback(IExecutionPlan executionPlan)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return;
                }

                context.Log(0, $"Starting Rollback");
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
        }

        /// <summary>
        /// Only notes the end of rollback in the context log.
        /// </summary>
        public override void OnStopRollback(IExecutionPlan executionPlan)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return;
                }

                context.Log(0, $"Finishing Rollback");
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
        }

        /// <summary>
        /// Logs the rollback outcome, stores the plan's state and serialized form on the context,
        /// and saves it. A null plan throws inside the try, so it is only logged.
        /// </summary>
        public override void OnAfterRollback(IExecutionPlan executionPlan)
        {
            try
            {
                if (executionPlan is null)
                {
                    throw new ArgumentNullException(nameof(executionPlan));
                }

                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return;
                }

                context.Log(0, $"{context.ManifestId} - type: {executionPlan?.GetType().Name}, dep: {context.RelatedManifestId.AsString(true)}, status : {context.OperationStatus}, suspend: {context.SuspendState}, event: {ExecutionPlanEventId.DeploymentAfterRollback}");
                context.ExecutionState = executionPlan.GetState();
                context.SetSerializedPlan(executionPlan.Serialize());
                context.Save();
                Diagnostics.Logger.TraceSource.Information($"{context.ManifestId} - Leaving. Plan: {executionPlan?.GetType().Name}, Status: {context.OperationStatus}, Current Dependency: {context.RelatedManifestId.AsString(true)}");
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
        }

        /// <summary>
        /// Syncs the state without saving, notifies the event sink, then runs the shared tail,
        /// which syncs again and saves.
        /// </summary>
        public override async Task OnAfterExecutionAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return;
                }
                this.SyncContext(executionPlan, context, dmId: dmId, state: stateCode, save: false);

                if (GetEventSink(out IDeploymentManagerEvents events))
                {
                    await events.OnEventAsync(context, ExecutionPlanEventId.DeploymentAfterExecution, dmId, stateCode).SuppressContextFlow();
                }

                await OnExecutionRollbackFinalAsync(executionPlan, context, ExecutionPlanEventId.DeploymentAfterExecution, dmId, stateCode).SuppressContextFlow();
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
        }

        /// <summary>
        /// Unlike the after-execution and final-state hooks, it goes straight to the shared tail,
        /// with no sync or sink event before it and no exception handling of its own.
        /// </summary>
        public override async Task OnBeforeExecutionAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode)
        {
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return;
            }
            await OnExecutionRollbackFinalAsync(executionPlan, context, ExecutionPlanEventId.DeploymentBeforeExecution, dmId, stateCode).SuppressContextFlow();
        }

        /// <summary>
        /// Same order as OnAfterExecutionAsync, but it reports DeploymentFinalState to the sink.
        /// </summary>
        public override async Task OnDeploymentFinalStateAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return;
                }
                this.SyncContext(executionPlan, context, dmId: dmId, state: stateCode, save: false);

                if (GetEventSink(out IDeploymentManagerEvents events))
                {
                    await events.OnEventAsync(context, ExecutionPlanEventId.DeploymentFinalState, dmId, stateCode).SuppressContextFlow();
                }

                await OnExecutionRollbackFinalAsync(executionPlan, context, ExecutionPlanEventId.DeploymentFinalState, dmId, stateCode).SuppressContextFlow();
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
        }

        /// <summary>
        /// Counts the deferral, then suspends the context and the plan for DeferralInterval hours,
        /// converted to milliseconds. Example: 4 hours gives 4 × 3,600,000 = 14,400,000 ms. The
        /// uint product can hold intervals of up to 1193 hours. Returns true once the plan is
        /// suspended.
        /// </summary>
        public override bool OnExecutionDeferral(IExecutionPlan executionPlan, Guid dmId)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return false;
                }

                context.DeferralCurrentCount++;

                context.Log(0, $"{context.ManifestId}: Deferral attempt {context.DeferralCurrentCount}. Suspending for {context.DeferralInterval} hours.");
                uint suspendTimeInMs = context.DeferralInterval * 60 * 60 * 1000;
                context.Suspend(PendingState.Defer, suspendTimeInMs);
                _ = executionPlan.Suspend();
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Suspends the operation until a reboot, unless SuppressReboot is set; in that case false
        /// is returned and nothing is suspended. When performReboot is true and EnhancedRebootToast
        /// is off, it also asks the reboot service to restart, using the app name from the
        /// AppManifests store. Any false returned after that point comes after the suspension has
        /// already happened.
        /// </summary>
        public override bool OnRebootRequired(IExecutionPlan executionPlan, Guid dmId, bool performReboot)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return false;
                }

                if (context.OperationFlags.HasFlag(OperationFlags.SuppressReboot))
                {
                    Diagnostics.Logger.TraceSource.Information("Operation flag indicate that reboot requests be suppressed.");
                    return false;
                }

                Diagnostics.Logger.TraceSource.Information($"Suspending operation: {context.OperationId.AsString()}, dmid: {dmId.AsString()}, reboot: {performReboot}");
                context.Suspend(PendingState.Reboot);
                _ = executionPlan.Suspend();

                if (performReboot && !featureFlags.IsHubFeatureFlagEnabled("EnhancedRebootToast"))
                {
                    if (!stateStore.OpenRecord("AppManifests", dmId.AsString(), true, out IStateRecord deploymentRecord))
                    {
                        Diagnostics.Logger.TraceSource.Error("OpenRecord failed.");
                        return false;
                    }
                    using (deploymentRecord)
                    {
                        if (!deploymentRecord.GetValue(nameof(deploymentRecord.Name), out string name))
                        {
                            Diagnostics.Logger.TraceSource.Error("ReadString failed.");
                            return false;
                        }
                        var appsAndStatus = new[] { (dmId, name, (uint)context.OperationStatus) };

                        // Without stored restart options, the reboot is requested with
                        // RebootFlags.Now, 300 as the timeout and no deadline.
                        if (!reboot.GetRestartOptions(dmId, out (TimeSpan abortTime, uint timeoutSec) restartOptions))
                        {
                            Diagnostics.Logger.TraceSource.Error($"{nameof(reboot.GetRestartOptions)} failed.");
                            if (!reboot.AppsRequireReboot(appsAndStatus, RebootFlags.Now, 300, null))
                            {
                                Diagnostics.Logger.TraceSource.Error($"{nameof(reboot.AppsRequireReboot)} failed.");
                                return false;
                            }
                            context.Log(0, $"%S Rebooting Now.");
                            return true;
                        }

                        context.Log(0, $"{context.ManifestId} Sending reboot required notice. " +
                            $"days: {restartOptions.abortTime.Days}, hours: {restartOptions.abortTime.Hours}, " +
                            $"minutes: {restartOptions.abortTime.Minutes}, seconds: {restartOptions.abortTime.Seconds}, " +
                            $"timeout: {restartOptions.timeoutSec}.");

                        // The deadline is the current UTC time plus abortTime. For example, an
                        // abortTime of 1 day 2 hours puts it 26 hours ahead. It is passed with the
                        // timeout seconds from the options.
                        DateTime restartFullTime = DateTime.UtcNow;
                        restartFullTime = restartFullTime.Add(restartOptions.abortTime);

                        if (!reboot.AppsRequireReboot(appsAndStatus, RebootFlags.None, (int)restartOptions.timeoutSec, restartFullTime))
                        {
                            Diagnostics.Logger.TraceSource.Error($"{nameof(reboot.AppsRequireReboot)} failed.");
                            return false;
                        }
                        Diagnostics.Logger.TraceSource.Information($"Reboot request sent. operation: {context.OperationId.AsString()}, dmid: {dmId.AsString()}");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Stores the error code and text on the dependency entry, created if needed, or on the
        /// context. WriteDeploymentRecord later writes them as LastErrorHRESULT and LastErrorDesc.
        /// </summary>
        public override void OnFatalError(IExecutionPlan executionPlan, Guid dmId, bool isDependency, int error, string errorDesc)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return;
                }
                if (isDependency)
                {
                    if (!context.GetOrAddDependency(dmId, out DependencyContext dependency))
                    {
                        Diagnostics.Logger.TraceSource.Error($"Unable to get dependency {dmId} in operation {context.OperationId}!");
                        return;
                    }
                    dependency.LastError = error;
                    dependency.LastErrorDesc = errorDesc;
                }
                else
                {
                    context.LastError = error;
                    context.LastErrorDesc = errorDesc;
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
        }

        /// <summary>
        /// Allows a download only while a network is available. Otherwise it suspends the plan
        /// until content can be downloaded and returns false. A missing context or an exception
        /// also gives false.
        /// </summary>
        public override bool OnQueryCanDownload(IExecutionPlan executionPlan)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return false;
                }

                if (Network.GetIsNetworkAvailable())
                {
                    return true;
                }

                context.Suspend(PendingState.ContentDownload);
                _ = executionPlan.Suspend();
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Decides whether a failed download is retried. The check uses the count before the
        /// increment, so retryCount retries are allowed after the first attempt. Example with
        /// retryCount 2: failures one and two suspend (attempts 1 and 2 of 3), and the third finds
        /// 2 &gt;= 2 and aborts by returning false. Without a network, the retry waits for one.
        /// Otherwise it waits retryInterval seconds, keeping the content manifest id for the alert
        /// sent on suspension.
        /// </summary>
        public override bool OnDownloadFailed(IExecutionPlan executionPlan, Guid dmId, Guid cmId, uint retryInterval, uint retryCount)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return false;
                }

                if (context.DownloadFailureCount++ >= retryCount)
                {
                    context.Log(0, $"{context.ManifestId}: Download attempt {context.DownloadFailureCount} of {retryCount + 1} failed. Maximum attempts reached. Aborting.");
                    return false;
                }

                if (!Network.GetIsNetworkAvailable())
                {
                    context.Log(0, $"{context.ManifestId}: Download attempt {context.DownloadFailureCount} of {retryCount + 1} failed. Suspending until network is available.");
                    context.Suspend(PendingState.ContentDownload);
                }
                else
                {
                    context.Log(0, $"{context.ManifestId}: Download attempt {context.DownloadFailureCount} of {retryCount + 1} failed. Suspending for {retryInterval} seconds.");
                    context.Suspend(PendingState.Retry, retryInterval * 1000, cmId);
                }

                _ = executionPlan.Suspend();
                // The failure event is sent without being awaited.
                _ = WS1NotificationCenter.NotifyWs1EventAsync(context, ExecutionPlanEventId.DeploymentFailed, context.ManifestId).ConfigureAwait(false);
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Allows execution for dependencies, inside the window start &lt;= now &lt; end, or when
        /// neither start nor end is set. Otherwise the context and plan are suspended until the
        /// start and false is returned. Example: a start 30 minutes ahead gives a suspension of
        /// 1,800,000 ms. now comes from DateTime.Now.
        /// </summary>
        public override bool OnQueryCanExecute(IExecutionPlan executionPlan, bool isDependency)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return false;
                }

                DateTime now = DateTime.Now;
                bool executeNow = (context.ExecutionStartTime <= now) && (now < context.ExecutionEndTime);
                bool scheduleNotPresent = context.ExecutionStartTime.IsDefault() &&
                                          context.ExecutionEndTime.IsDefault();
                if (isDependency || executeNow || scheduleNotPresent)
                {
                    Diagnostics.Logger.TraceSource.Information($"Executing now! isDependency = {isDependency}, executeNow = {executeNow}, scheduleNotPresent = {scheduleNotPresent}");
                    return true;
                }

                double delayMs = context.ExecutionStartTime.Subtract(now).TotalMilliseconds;
                context.Log(0, $"{context.ManifestId}: Scheduled execution time is in the future, suspend for {delayMs} milliseconds");
                context.Suspend(PendingState.Schedule, (uint)delayMs);
                _ = executionPlan.Suspend();
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Returns the reason the context is suspended for, or None when there is no context.
        /// </summary>
        public override PendingState OnQuerySuspendState(IExecutionPlan executionPlan)
        {
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return PendingState.None;
            }

            return context.SuspendState;
        }

        /// <summary>
        /// Reports the AllowUserInstall operation flag, or false when there is no context.
        /// </summary>
        public override bool OnQueryAllowUserInstall(IExecutionPlan executionPlan)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return false;
                }

                bool allowSystemInstall = context.OperationFlags.HasFlag(OperationFlags.AllowUserInstall);
                Diagnostics.Logger.TraceSource.Verbose($"Operation flag {nameof(OperationFlags.AllowUserInstall)}: {allowSystemInstall}");

                return allowSystemInstall;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Reports the RequiredApp operation flag, or false when there is no context.
        /// </summary>
        public override bool OnQueryIsRequiredApp(IExecutionPlan executionPlan)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return false;
                }

                return context.OperationFlags.HasFlag(OperationFlags.RequiredApp);
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// For an install, the HideNotifications operation flag decides. For an uninstall, the
        /// hide-notifications bit of the stored InstallCount decides; it is read from the context
        /// user's store, or from the System SID store when no user is set. Any other operation
        /// type, a missing record or an unreadable count gives false.
        /// </summary>
        public override bool OnQueryHideNotifications(IExecutionPlan executionPlan)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return false;
                }

                if (context.OperationType == OperationType.InstallApp)
                {
                    if (context.OperationFlags.HasFlag(OperationFlags.HideNotifications))
                    {
                        Diagnostics.Logger.TraceSource.Information($"Hide Notifications enabled during install for {context.ManifestId}");
                        return true;
                    }
                }
                else if (context.OperationType == OperationType.UninstallApp)
                {
                    string userSid = string.IsNullOrEmpty(context.UserSid) ? Sids.GetSystemSid() : context.UserSid;
                    if (!stateStore.OpenRecord(userSid, context.ManifestId.AsString(), false, out IStateRecord deploymentRecord))
                    {
                        Diagnostics.Logger.TraceSource.Error($"{context.ManifestId} - Open App Record failed for user {userSid} during uninstall operation.");
                    }
                    else
                    {
                        using (deploymentRecord)
                        {
                            if (!deploymentRecord.GetValue(nameof(deploymentRecord.InstallCount), out uint installCount))
                            {
                                Diagnostics.Logger.TraceSource.Warning($"Failed to read {nameof(deploymentRecord.InstallCount)} during uninstall operation for app {context.ManifestId}!");
                            }
                            else if (InstallCountFlags.IsHideNotifications(installCount))
                            {
                                Diagnostics.Logger.TraceSource.Information($"Hide Notifications enabled during uninstall for {context.ManifestId}");
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Returns the app's raw InstallCount, or 0 when the record cannot be opened.
        /// </summary>
        public override uint OnQueryInstallCount(IExecutionPlan executionPlan)
        {
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return 0;
            }

            _ = GetDeploymentCount(context, out uint count);
            return count;
        }

        /// <summary>
        /// Returns the dependency's raw InstallCount from the System SID store. A failure is
        /// logged, and count keeps whatever the attempt left, which is 0 when the SID or record
        /// lookup failed.
        /// </summary>
        public override uint OnQueryDependencyInstallCount(IExecutionPlan executionPlan, Guid dmId)
        {
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return 0;
            }

            if (!GetDeploymentCount(context, dmId, isDependency: true, out uint count))
            {
                Diagnostics.Logger.TraceSource.Error($"{nameof(GetDeploymentCount)}(context: {context.ManifestId}, {dmId}) failed.");
            }

            return count;
        }

        /// <summary>
        /// Lists the dependency ids that the app's record holds as referenced. It returns false
        /// with null when the context or the record is missing.
        /// </summary>
        public override bool OnQueryReferencedDependencies(IExecutionPlan executionPlan, out IEnumerable<Guid> dependencies)
        {
            dependencies = null;

            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return false;
            }

            Diagnostics.Logger.TraceSource.Information($"OpenDeploymentRecord context: {context.ManifestId}");
            if (!OpenDeploymentRecord(context, out IStateRecord record, create: false, readOnly: true))
            {
                Diagnostics.Logger.TraceSource.Error($"{nameof(OpenDeploymentRecord)} failed!");
                return false;
            }

            using (record)
            {
                return record.GetReferencedDependencies(out dependencies);
            }
        }

        /// <summary>
        /// Rollback is refused only for an uninstall with IgnoreRollback set. A plan without a
        /// context is allowed to roll back.
        /// </summary>
        public override bool OnQueryAllowRollback(IExecutionPlan executionPlan)
        {
            bool result;
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return true;
            }

            if ((context.OperationType == OperationType.UninstallApp) &&
                context.OperationFlags.HasFlag(OperationFlags.IgnoreRollback))
            {
                Diagnostics.Logger.TraceSource.Information($"Ignore rollback enabled during uninstall for {context.ManifestId}");
                result = false;
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Decides whether a failed execution is retried. A failure caused by another installer
        /// already running is not counted against retryCount and is always retried. Other failures
        /// are counted as in OnDownloadFailed: with retryCount 1, the first failure suspends and
        /// the second aborts. A retryInterval of 0 becomes 300 seconds, so the suspension lasts 300
        /// × 1000 = 300,000 ms.
        /// </summary>
        public override bool OnExecutionFailed(IExecutionPlan executionPlan, Guid dmId, uint retryInterval, uint retryCount, uint status)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return false;
                }

                if (!ExecutionStatus.ResultMsiInProgress.IsIn(status))
                {
                    if (context.ExecFailureCount++ >= retryCount)
                    {
                        context.Log(0, $"{context.ManifestId}: Execution attempt {context.ExecFailureCount} of {retryCount + 1} failed. Maximum attempts reached. Aborting.");
                        return false;
                    }
                }

                if (retryInterval == 0)
                {
                    retryInterval = 300;
                    context.Log(0, $"{context.ManifestId}: reTryInterval 0, setting to a default of {retryInterval} seconds.");
                }

                if (ExecutionStatus.ResultMsiInProgress.IsIn(status))
                {
                    context.Log(0, $"{context.ManifestId}: Exec attempt failed because another MSI was running - error 1618. Retrying after {retryInterval} seconds.");
                }
                else
                {
                    context.Log(0, $"{context.ManifestId}: Exec attempt {context.ExecFailureCount} of {retryCount + 1} failed. Suspending for {retryInterval} seconds.");
                }

                context.Suspend(PendingState.RetryExec, retryInterval * 1000);
                _ = executionPlan.Suspend();
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// Clears SuppressNotifications on the context so notifications are no longer held back,
        /// and returns true.
        /// </summary>
        public override bool OnFirstDetectionFailed(IExecutionPlan executionPlan, Guid dmId)
        {
            try
            {
                if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
                {
                    Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                    return false;
                }

                Diagnostics.Logger.TraceSource.Information($"Re-enable notifications for required app {context.ManifestId}");
                context.OperationFlags &= ~OperationFlags.SuppressNotifications;
                return true;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return false;
        }

        // Search other deployment states for a matching record if we have successfully deployed in the past.
        // If multiple are present, then we find the one that was most recently deployed.
        private string FindStoreWithMostRecentMatchingAppRecord(string curSid, Guid appId)
        {
            try
            {
                string storeWithMostRecentDeploymentId = string.Empty;
                // The root record lists the stores for each SID. Without it, the empty string
                // comes back, meaning no match.
                if (!stateStore.OpenRecord(out IStateRecord report))
                {
                    Diagnostics.Logger.TraceSource.Error($"{appId} {nameof(stateStore.OpenRecord)} failed"); return storeWithMostRecentDeploymentId;
                }

                using (report)
                {
                    // Starting point for the comparison. Because the test is <=, a store whose
                    // time is missing or cannot be parsed still wins while nothing has been chosen
                    // yet, and on equal times the store listed later wins.
                    DateTime latestDeploymentTime = DateTime.MinValue.ToUniversalTime();
                    foreach (IStateRecord subStore in report)
                    {
                        using (subStore)
                        {
                            // Only names starting with "S-" are searched, excluding the current
                            // SID and the System SID, since the current store has already been
                            // checked and System holds the shared records.
                            if (subStore.Name.StartsWith("S-") && !subStore.Name.Equals(curSid) &&
                                !subStore.Name.Equals(Sids.GetSystemSid()))
                            {
                                if (stateStore.OpenRecord(subStore.Name, appId.AsString(), false, out IStateRecord deploymentRecord))
                                {
                                    using (deploymentRecord)
                                    {
                                        // A store counts only if its record has a non-zero
                                        // reference count.
                                        if (!deploymentRecord.GetValue(nameof(IStateRecord.InstallCount),
                                                out uint storeInstallCount) ||
                                            InstallCountFlags.GetReferenceCount(storeInstallCount) == 0)
                                        {
                                            Diagnostics.Logger.TraceSource.Information($"{appId} The record in {subStore.Name} has no InstallCount field or is set to 0, ignore");
                                            continue;
                                        }
                                        // LastDeploymentTime is the ISO 8601 string that
                                        // WriteDeploymentRecord writes. It is parsed and adjusted
                                        // to UTC.
                                        if (!deploymentRecord.GetValue("LastDeploymentTime",
                                                out string deploymentTimeRead) || !DateTime.TryParse(deploymentTimeRead,
                                                null,
                                                DateTimeStyles.AdjustToUniversal,
                                                out DateTime deploymentTime))
                                        {
                                            deploymentTime = DateTime.MinValue.ToUniversalTime();
                                            Diagnostics.Logger.TraceSource.Information($"{appId} Failed to read the field LastDeploymentTime" +
                                                                                        $"or failed to parse time string {deploymentTimeRead}");
                                        }

                                        Diagnostics.Logger.TraceSource.Information($"{appId} Found matching record in the state store {subStore.Name}." +
                                                                                    "DeploymentTime: " + deploymentTime.ToString() +
                                                                                    ", LatestDeploymentTime = " + latestDeploymentTime.ToString() +
                                                                                    $"DeploymentTime kind: {deploymentTime.Kind}");
                                        // Example: store A deployed at 10:00 and store B at 12:00
                                        // UTC give B.
                                        if (latestDeploymentTime.CompareTo(deploymentTime) <= 0)
                                        {
                                            latestDeploymentTime = deploymentTime;
                                            storeWithMostRecentDeploymentId = subStore.Name;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Empty means no match; null is returned only after an exception.
                return storeWithMostRecentDeploymentId;
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Writes the copied InstallCount back as its bare reference count, restoring only the
        /// permanent flag, so any other flag bits taken over from the source user's record are
        /// cleared. Example: a reference count of 2 with the permanent flag stays 2 plus permanent,
        /// and 2 with other flags only becomes plain 2.
        /// </summary>
        private bool UpdateInstallCount(string curSid, Guid appId)
        {
            try
            {
                if (!stateStore.OpenRecord(curSid, appId.AsString(), readOnly: false, out IStateRecord deploymentRecord))
                {
                    Diagnostics.Logger.TraceSource.Error($"OpenRecord failed for {appId} in state store {curSid}");
                    return false;
                }

                using (deploymentRecord)
                {
                    if (!deploymentRecord.GetValue(nameof(deploymentRecord.InstallCount), out uint installCount))
                    {
                        Diagnostics.Logger.TraceSource.Information($"{appId} Failed to read {nameof(deploymentRecord.InstallCount)} field");
                        return false;
                    }

                    uint refCount = InstallCountFlags.GetReferenceCount(installCount);
                    if (InstallCountFlags.IsPermanent(installCount))
                    {
                        InstallCountFlags.SetPermanent(ref refCount);
                    }

                    if (!deploymentRecord.SetValue(nameof(deploymentRecord.InstallCount), refCount))
                    {
                        Diagnostics.Logger.TraceSource.Error("Setting install count failed");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error($"Exception {ex}");
                return false;
            }

            return true;

        }

        /// <summary>
        /// After a successful first detection of an install, carries an earlier successful
        /// deployment over to the current store; uninstall operations return true at once. The
        /// current store is the System SID for a System target, which is always the case for a
        /// dependency, and the targeted-user session SID otherwise. If that store already shows a
        /// reference count of 1 or more, nothing is done. Otherwise the most recent record with
        /// references from another user's store is copied in and its InstallCount is reduced to
        /// reference count and permanent flag.
        /// </summary>
        public override bool OnFirstDetectionSucceeded(IExecutionPlan executionPlan, Guid dmId, bool isDependency, bool isInstallOp)
        {

            if (!isInstallOp)
            {
                Diagnostics.Logger.TraceSource.Information($"{dmId} Uninstall operation");
                return true;
            }

            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error($"{dmId} No OperationContext found for ExecutionPlan: {executionPlan?.GetType().Name} ");
                return false;
            }

            if (!GetDeploymentSID(context, isDependency, out SecurityIdentifier targetSID))
            {
                Diagnostics.Logger.TraceSource.Error($"{dmId} {nameof(GetDeploymentSID)} failed");
                return false;
            }

            string curDeploymentSid;
            if (targetSID.IsSystemSid())
            {
                curDeploymentSid = targetSID.Value;
            }
            else if (!sids.GetTargetedUserSid(out curDeploymentSid))
            {
                Diagnostics.Logger.TraceSource.Error($"{context.ManifestId} - {nameof(sids.GetTargetedUserSid)} failed.");
                return false;
            }

            Diagnostics.Logger.TraceSource.Information($"{dmId} - curDeploymentSid: {curDeploymentSid}");
            // All three must hold for nothing to be done: the record opens, it has InstallCount,
            // and its reference part is at least 1.
            if (stateStore.OpenRecord(curDeploymentSid, dmId.AsString(), true, out IStateRecord deploymentRecord) &&
                deploymentRecord.GetValue(nameof(IStateRecord.InstallCount), out uint installCount) &&
                InstallCountFlags.GetReferenceCount(installCount) >= 1)
            {
                Diagnostics.Logger.TraceSource.Information($"{dmId} Successful deployment record found in the current deployment state store {curDeploymentSid}, no action needed");
                return true;
            }

            try
            {
                var deploymentUserSidWithMostRecentMatchingDeployid = FindStoreWithMostRecentMatchingAppRecord(curDeploymentSid, dmId);
                if (deploymentUserSidWithMostRecentMatchingDeployid.IsNullOrEmpty())
                {
                    Diagnostics.Logger.TraceSource.Information($"{dmId} Did not find a matching entry in other deployment stores");
                    return true;
                }

                Diagnostics.Logger.TraceSource.Information($"{dmId} Found most recently deployed matching entry in the store {deploymentUserSidWithMostRecentMatchingDeployid}");
                if (!stateStore.OpenStore(deploymentUserSidWithMostRecentMatchingDeployid, true, out IStateRecord sourceDeployStore))
                {
                    Diagnostics.Logger.TraceSource.Error($"Failed to open store {deploymentUserSidWithMostRecentMatchingDeployid}");
                    return false;
                }

                using (sourceDeployStore)
                {
                    if (!stateStore.CopyRecord(sourceDeployStore, curDeploymentSid, dmId.AsString()))
                    {
                        Diagnostics.Logger.TraceSource.Error($"CopyRecord failed for {dmId} from {deploymentUserSidWithMostRecentMatchingDeployid} to {curDeploymentSid}");
                        return false;
                    }
                }

                return UpdateInstallCount(curDeploymentSid, dmId);
            }
            catch (Exception ex)
            {
                Diagnostics.Logger.TraceSource.Error($"Exception {ex}");
                return false;
            }
        }

        /// <summary>
        /// Updates the app's install and uninstall counters with update true, so a successful
        /// install or uninstall increases its own counter and resets the other.
        /// </summary>
        public override bool OnFinalDetectionSucceeded(IExecutionPlan executionPlan, Guid dmId)
        {

            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error($"{dmId} No OperationContext found for ExecutionPlan: {executionPlan?.GetType().Name} ");
                return false;
            }

            Diagnostics.Logger.TraceSource.Information($"{dmId} {nameof(WriteAppDeploymentCountFields)}");
            return WriteAppDeploymentCountFields(context, dmId, true);
        }

        /// <summary>
        /// Applies the same counter update as OnFinalDetectionSucceeded for this event.
        /// </summary>
        public override bool OnAssumeManaged(IExecutionPlan executionPlan, Guid dmId)
        {
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error($"{dmId} No OperationContext found for ExecutionPlan: {executionPlan?.GetType().Name} ");
                return false;
            }

            Diagnostics.Logger.TraceSource.Information($"{dmId} {nameof(WriteAppDeploymentCountFields)}");
            return WriteAppDeploymentCountFields(context, dmId, true);
        }

        /// <summary>
        /// Reads IsInstalled for dmId, as the app itself when it is the plan's manifest and as a
        /// dependency otherwise. Any read failure gives false.
        /// </summary>
        public override bool OnQueryIsInstalled(IExecutionPlan executionPlan, Guid dmId)
        {
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return false;
            }

            if (!GetIsInstalled(context, dmId, isDependency: context.ManifestId != dmId, out bool isInstalled))
            {
                Diagnostics.Logger.TraceSource.Error($"{nameof(GetIsInstalled)} (context: {dmId}) failed.");
                return false;
            }

            return isInstalled;
        }

        /// <summary>
        /// Always reads dmId as a dependency, which means from the System SID store.
        /// </summary>
        public override bool OnQueryDependencyIsInstalled(IExecutionPlan executionPlan, Guid dmId)
        {
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return false;
            }

            if (!GetIsInstalled(context, dmId, isDependency: true, out bool isInstalled))
            {
                Diagnostics.Logger.TraceSource.Error($"{nameof(GetIsInstalled)} (context: {context.ManifestId}, {dmId}) failed.");
                return false;
            }

            return isInstalled;
        }

        /// <summary>
        /// Returns dmId's stored detection time, read as a dependency. It returns MinValue when the
        /// time is missing or invalid.
        /// </summary>
        public override DateTime OnQueryLastDetectionTime(IExecutionPlan executionPlan, Guid dmId)
        {
            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return DateTime.MinValue;
            }

            if (!GetLastDetectionTime(context, dmId, isDependency: true, out DateTime detectionTime))
            {
                Diagnostics.Logger.TraceSource.Information($"{nameof(GetLastDetectionTime)} (context: {context.ManifestId}, {dmId}) failed.");
                return DateTime.MinValue;
            }

            return detectionTime;
        }

        /// <summary>
        /// Sets or clears the dependency-missing flag in dmId's InstallCount: installed clears it,
        /// not installed sets it. Nothing changes when the record has no InstallCount.
        /// </summary>
        public override void OnDependencyDetectionStateUpdated(IExecutionPlan executionPlan, Guid dmId, bool isInstalled)
        {
            Diagnostics.Logger.TraceSource.Information($"{nameof(OnDependencyDetectionStateUpdated)} called for app {dmId} with {nameof(isInstalled)} set to {isInstalled}.");

            Func<uint, uint> fun = (installCount) =>
            {
                if (isInstalled)
                {
                    InstallCountFlags.ClearDependencyMissing(ref installCount);
                }
                else
                {
                    InstallCountFlags.SetDependencyMissing(ref installCount);
                }

                return installCount;
            };

            _ = SetInstallCountFlags(executionPlan, dmId, fun);
        }

        /// <summary>
        /// After a dependency's detection completes, the identity function writes its InstallCount
        /// back unchanged, so success only shows that the record and field exist. Only then, and
        /// only if the dependency is not installed, is the parent app's record marked as missing a
        /// dependency. Whenever the context exists, the dependency's detection time is stamped.
        /// </summary>
        public override void OnDependencyDetectionCompleted(IExecutionPlan executionPlan, Guid dmId, bool isInstalled)
        {
            Diagnostics.Logger.TraceSource.Information($"{nameof(OnDependencyDetectionCompleted)} called for app {dmId} with {nameof(isInstalled)} set to {isInstalled}.");

            Func<uint, uint> fun = (installCount) =>
            {
                return installCount;
            };

            if (!operationContexts.TryGetValue(executionPlan, out OperationContext context))
            {
                Diagnostics.Logger.TraceSource.Error("No OperationContext found for ExecutionPlan: " + executionPlan?.GetType().Name + " ");
                return;
            }

            // The parent is marked through the plan's ManifestId, so its record is found under the
            // target user rather than under System.
            if (SetInstallCountFlags(executionPlan, dmId, fun) && !isInstalled)
            {
                OnDependencyDetectionStateUpdated(executionPlan, context.ManifestId, isInstalled: false);
            }

            _ = SetLastDetectionTime(executionPlan, dmId);
        }
    }
}
