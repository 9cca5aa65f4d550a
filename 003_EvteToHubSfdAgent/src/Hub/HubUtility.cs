/*
 * Builds the Hub's view of an app and of its latest deployment operation from local state, and
 * pushes both into the Hub data cache. SyncDirtyAppsAsync walks the queued operation contexts from
 * oldest to newest and hands each one to SyncAppDataIfDirtyAsync. That method checks the
 * pending-sync flags and confirms the operation is the latest one for the app. It then sends an
 * operation record (built by OperationContextToDeploymentOperation) and an app record (built by
 * GetApp) for the parent app and for each dependency, all stamped with one sequence id. Each send
 * method sets its pending flag on the context before working and clears it only on success, so an
 * update that fails is retried on a later pass. Every Hub send is gated on the Hub V1
 * notifications feature flag.
 */
namespace EvteTo.Hub.SfdAgent.Hub;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvteTo.Hub.HubApi;
using EvteTo.Hub.HubApi.Apps;
using EvteTo.Hub.SfdAgent;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Security;
using OperationFlags = EvteTo.Hub.SfdAgent.Deployment.OperationFlags;
using SourceType = HubApi.Apps.SourceType;

/// <summary>
/// Keeps only the injected collaborators in readonly fields. Sync progress is carried by the
/// OperationContext flags, which the methods set, clear and save.
/// </summary>
public class HubUtility
{
    private readonly EvteTo.Hub.SfdAgent.Configuration.FeatureFlags featureFlags;
    private readonly SfdHubClient sfdHubClient;
    private readonly IStateStore stateStore;
    private readonly Sids sids;
    private readonly IDeploymentObjectCache deploymentObjectCache;
    private readonly Reboot reboot;
    private readonly StateUtils stateUtils;

    public HubUtility(
        EvteTo.Hub.SfdAgent.Configuration.FeatureFlags featureFlags,
        SfdHubClient sfdHubClient,
        IStateStore stateStore,
        Sids sids,
        IDeploymentObjectCache deploymentObjectCache,
        Reboot reboot,
        StateUtils stateUtils)
    {
        this.featureFlags = featureFlags;
        this.sfdHubClient = sfdHubClient;
        this.stateStore = stateStore;
        this.sids = sids;
        this.deploymentObjectCache = deploymentObjectCache;
        this.reboot = reboot;
        this.stateUtils = stateUtils;
    }

    /// <summary>
    /// Returns true with a filled appData, or false on any failed lookup or exception. The user
    /// record is resolved in stages. First a deployment record, then a dependency record, is sought
    /// under the sid from GetUserSid. If neither exists, the sid falls back to system for a parent
    /// app, or to the targeted user sid (else system) for a dependency.
    /// </summary>
    public bool GetApp(OperationContext context, Guid appId, out EvteTo.Hub.HubApi.Apps.ApplicationData? appData)
    {
        appData = null;

        try
        {
            // isParentApp steers the rest of the method. When it is false, the dependency's own
            // DependencyContext supplies the status, operation ids get the product code appended,
            // and LastParentProductCode is set. When it is true, the app's auto-install
            // dependencies are listed instead.
            var userSid = this.stateUtils.GetUserSid(context, appId, out var isParentApp);

            // Look until we find a matching user and app. If the userId of the context is not there check with system. (find record should check the hierarchy)
            // modifications dont branch from any user option and go back directly to the hierarchy, so if we are running a user scenario, we could look at the user and app and system or only system.
            if (!this.stateUtils.GetDeploymentRecord(userSid, appId, out IStateRecord recordStore)
                && !this.stateUtils.GetDepenndencyAppRecord(appId, userSid, isParentApp, out recordStore))
            {
                // Reached only when neither record lookup found anything, so userSid is swapped
                // for a sid under which a record can be opened below.
                if (isParentApp)
                {
                    userSid = Sids.GetSystemSid();
                }
                else if (!this.sids.GetTargetedUserSid(out userSid))
                {
                    Logger.TraceSource.Warning("GetTargetedUserSid failed. Using System.");
                    userSid = Sids.System.ToString();
                }
            }

            // The lookups above only settle which userSid to use. recordStore is always reassigned
            // by this OpenRecord call, and every later read comes from that record.
            if (!this.stateStore.OpenRecord(userSid, appId.AsString(), true, out recordStore))
            {
                // The retry under the system sid happens only for a dependency whose sid is not
                // already system. The short-circuit order means a parent app, or a system sid that
                // already failed, goes straight to the error.
                if (isParentApp || Sids.IsSystemSid(userSid) || !this.stateStore.OpenRecord(Sids.GetSystemSid(), appId.AsString(), true, out recordStore))
                {
                    Logger.TraceSource.Error($"{appId} - Open App Record failed for both system sid and {userSid}. isParentApp: {isParentApp}");
                    return false;
                }
            }

            // The deployment manifest is required because it supplies the name, version, content
            // manifest id, restart arguments, upgrade code and dependency list.
            if (!this.deploymentObjectCache.GetDeploymentManifest(appId, out DeploymentManifest dm))
            {
                Logger.TraceSource.Error($"Open DM Record({appId}) record failed");
                return false;
            }

            // For a dependency that has its own DependencyContext, that context's OperationStatus
            // is used when LastStatus is computed further down. Otherwise the parent context's
            // status is used.
            IOperationContext actualContext = context;

            DependencyContext? dependencyOperation;
            if (!isParentApp && context.GetDependency(appId, true, out dependencyOperation))
            {
                actualContext = dependencyOperation;
            }

            // The initial flags come from the context. HideNotifications is set when either
            // notification flag is present. The install-count flags read later can only turn
            // Required and HideNotifications on, never off.
            appData = new EvteTo.Hub.HubApi.Apps.ApplicationData()
            {
                ProductCode = appId.AsString(),
                Name = dm.Identity.Name!,
                LastResult = new DeploymentResult
                {
                    LastOperationFlags = new EvteTo.Hub.HubApi.Apps.OperationFlags
                    {
                        AssumeManagement = context.OperationFlags.HasFlag(EvteTo.Hub.SfdAgent.Deployment.OperationFlags.AssumeManagement),
                        Required = context.OperationFlags.HasFlag(EvteTo.Hub.SfdAgent.Deployment.OperationFlags.Required),
                        HideNotifications = context.OperationFlags.HasFlag(EvteTo.Hub.SfdAgent.Deployment.OperationFlags.HideNotifications)
                            || context.OperationFlags.HasFlag(EvteTo.Hub.SfdAgent.Deployment.OperationFlags.InstallerHideNotification),
                    },
                    LastStatus = new DeploymentStatus(),
                },
            };

            // Content info is filled only when the manifest names a content manifest and the cache
            // returns it. Otherwise ContentInfo stays as the object initializer left it.
            Guid contentId = default;
            if (dm.GetContentManifestId(out contentId))
            {
                if (this.deploymentObjectCache.GetContentManifest(contentId, out var cm))
                {
                    foreach (var content in cm!.Contents)
                    {
                        // FileSize is parsed as a uint, and anything unparseable becomes 0. For
                        // example, "1048576" gives 1048576, while "abc" or "5000000000" (above
                        // uint.MaxValue) gives 0. Source types are matched case-insensitively, and
                        // unknown ones become default(SourceType).
                        var item = new Content()
                        {
                            LocalName = content.LocalName,
                            Sha256Hash = content.SHA256,
                            FileSize = uint.TryParse(content.FileSize, out uint result) ? result : 0,
                        };
                        foreach (var src in content.Source)
                        {
                            item.Sources.Add(new ContentSource()
                            {
                                Type = Enum.TryParse<SourceType>(src.Type, true, out SourceType type) ? type : default(SourceType),
                                Url = src.Value,
                            });
                        }

                        appData.ContentInfo.Add(item);
                    }
                }
            }

            // Stored restart options take precedence. Without them, an ExtractPackage method with
            // ForceReboot or PerformReboot set produces a restart policy with a zero prompt
            // timeout and an empty delay. In every other case PolicyInfo stays unset.
            if (this.reboot.GetRestartOptions(appId, out (string DelayAfter, uint PromptDuration) rebootOptions))
            {
                appData.PolicyInfo = new EvteTo.Hub.HubApi.Apps.PolicyData()
                {
                    RestartInfo = new EvteTo.Hub.HubApi.Apps.RestartData()
                    {
                        SystemPromptTimeout = rebootOptions.PromptDuration,
                        DelayAfter = rebootOptions.DelayAfter,
                    },
                };
            }
            else
            {
                if (dm.GetMethod(DeploymentManifestMethodID.ExtractPackage, out _, out var extractPackageMethodArgs))
                {
                    extractPackageMethodArgs.TryGetValue("ForceReboot", out bool forceReboot);
                    extractPackageMethodArgs.TryGetValue("PerformReboot", out bool performReboot);
                    // Either argument being true is enough to report a restart policy.
                    if (forceReboot || performReboot)
                    {
                        appData.PolicyInfo = new EvteTo.Hub.HubApi.Apps.PolicyData()
                        {
                            RestartInfo = new EvteTo.Hub.HubApi.Apps.RestartData()
                            {
                                SystemPromptTimeout = 0,
                                DelayAfter = string.Empty,
                            },
                        };
                    }
                }
            }

            if (dm.Identity.Version != null)
            {
                appData.Version = dm.Identity.Version;
            }

            // The upgrade code is copied only when the UPGRADECODE property yields an MSIQuery
            // whose UpgradeCode is a string.
            if (dm.GetProperty<MSIQuery>("UPGRADECODE")?.UpgradeCode is string upgradeCode)
            {
                appData.UpgradeCode = upgradeCode;
            }

            // UserId is reported only for a parent app resolved under a non-system sid.
            if (!Sids.IsSystemSid(userSid) && isParentApp)
            {
                appData.UserId = userSid;
            }

            // InstallCount packs a reference count together with flag bits, which
            // InstallCountFlags separates. When the value cannot be read, the reference and
            // installed-state fields keep their defaults.
            if (recordStore.GetValue<uint>(
                "InstallCount",
                out uint installCount))
            {
                appData.ReferenceCount = InstallCountFlags.GetReferenceCount(installCount);
                appData.IsAssumeManaged = InstallCountFlags.IsAssumeManaged(installCount);
                appData.IsUserInstalled = InstallCountFlags.IsPermanent(installCount);
                appData.IsPartiallyInstalled = InstallCountFlags.IsDependencyMissing(installCount);
                if (InstallCountFlags.IsRequired(installCount))
                {
                    appData.LastResult.LastOperationFlags.Required = true;
                }

                if (InstallCountFlags.IsHideNotifications(installCount))
                {
                    appData.LastResult.LastOperationFlags.HideNotifications = true;
                }
            }

            // These two fields default to false and are set below only from the IsInstalled and
            // AppInstallCount values.
            appData.IsUserUninstalled = false;
            appData.IsReinstalled = false;

            // When IsInstalled is missing, installation is inferred from a reference count above
            // zero, and the AppInstallCount branch is skipped. For example, IsInstalled=false with
            // AppInstallCount=1 marks a user uninstall. IsInstalled=true with AppInstallCount=3
            // marks a reinstall, while true with 1 marks neither.
            if (!recordStore.GetValue<bool>(
                "IsInstalled",
                out bool isInstalled))
            {
                Logger.TraceSource.Warning($" {appId} - Read IsInstalled failed, inferring from ReferenceCount");
                isInstalled = InstallCountFlags.GetReferenceCount(installCount) > 0;
            }
            else if (recordStore.GetValue<uint>(
                "AppInstallCount",
                out uint appInstallCount))
            {
                if (!isInstalled && appInstallCount >= 1)
                {
                    appData.IsUserUninstalled = true;
                }

                if (isInstalled && appInstallCount > 1)
                {
                    appData.IsReinstalled = true;
                }
            }

            appData.IsInstalled = isInstalled;

            // A failed read is only logged. lastOperation still feeds LastAction below, but only
            // when it is not UNKNOWN.
            if (!recordStore.GetValue("LastOperation", out OperationType lastOperation))
            {
                Logger.TraceSource.Warning($" {appId} - ReadLong('LastOperation') failed.");
            }

            // An HRESULT of zero counts as no error, so LastError stays unset. The cast to uint
            // keeps the bits, so -1 becomes 4294967295.
            if (recordStore.GetValue("LastErrorHRESULT", out int lastError) && lastError != 0)
            {
                appData.LastResult.LastError = (uint)lastError;
            }

            if (recordStore.GetValue("LastErrorDesc", out string? lastErrorDesc))
            {
                appData.LastResult.LastErrorDescription = lastErrorDesc;
            }

            // The second argument tells the status conversion whether the app is a dependency,
            // since it is passed as !isParentApp.
            appData.LastResult.LastStatus = this.UpdateDeploymentStatusFromStatus(actualContext.OperationStatus, !isParentApp);

            if (lastOperation != OperationType.UNKNOWN)
            {
                appData.LastResult.LastAction = lastOperation.ToHubApiAction();
            }

            // A known operation type on the live context overrides the LastOperation stored in the
            // record.
            if (context.OperationType != OperationType.UNKNOWN)
            {
                appData.LastResult.LastAction = context.OperationType.ToHubApiAction();
            }

            string? lastOperationId = null;
            string? runningOperationId = null;

            // While the plan is still running, the context's id is reported as the running
            // operation and the last id comes from the record. Once the plan is completed or
            // dropped, the context's id becomes the last id and no running id is reported.
            if (context.ExecutionState != ExecutionPlanState.EXEC_PLAN_COMPLETED
                && context.ExecutionState != ExecutionPlanState.EXEC_PLAN_DROPPED)
            {
                runningOperationId = context.OperationId.AsString();
                if (recordStore.GetValue("LastOperationId", out Guid lastOperationIdValue))
                {
                    lastOperationId = lastOperationIdValue.AsString();
                }
            }
            else
            {
                lastOperationId = context.OperationId.AsString();
                // This assignment is repeated below, where a dependency gets its product code
                // appended to the id.
                appData.LastResult.LastOperationId = lastOperationId;
            }

            // The Hub team is considering a capability of multiple
            // operations per app. For now, SFD only tracks one operation
            // per app, so this convention does not cause a collision.
            if (!string.IsNullOrEmpty(lastOperationId))
            {
                // Appending the product code gives each dependency its own id under the parent
                // operation. For example, operation "A" and product code "B" give "AB". This
                // matches the dependencyOperationId that SyncAppDataIfDirtyAsync uses for
                // AppOperations entries.
                if (!isParentApp)
                {
                    lastOperationId += appData.ProductCode;
                }

                appData.LastResult.LastOperationId = lastOperationId;
            }

            if (!string.IsNullOrEmpty(runningOperationId))
            {
                if (!isParentApp)
                {
                    runningOperationId += appData.ProductCode;
                }

                appData.RunningOperationId = runningOperationId;
            }

            // A dependency records the parent's manifest id. A parent lists only the dependencies
            // that its manifest marks AutoInstall.
            if (!isParentApp)
            {
                appData.LastResult.LastParentProductCode = context.ManifestId.AsString();
            }
            else
            {
                if (dm.GetDependencyCount() > 0)
                {
                    // Entries whose info cannot be read, or that are not AutoInstall, are skipped
                    // silently.
                    for (uint i = 0; i < dm.GetDependencyCount(); i++)
                    {
                        DeploymentManifestDependency dependencyInfo = default;
                        if (dm.GetDependencyInfo(i, ref dependencyInfo))
                        {
                            if (dependencyInfo.AutoInstall)
                            {
                                appData.Dependencies.Add(dependencyInfo.DeploymentManifestId);
                            }
                        }
                    }
                }
            }

            return true;
        }
        catch (Exception e)
        {
            // appData may already hold a partly filled object at this point, so callers must rely
            // on the return value and not only on appData being null.
            Logger.TraceSource.Error(e);
            return false;
        }
    }

    /// <summary>
    /// Sends the App updates to the Hub API.
    /// </summary>
    /// <returns>Boolean that indices it was successful.</returns>
    public async Task<bool> SyncDirtyAppsAsync(IOperationQueue operationQueue)
    {
        // Every path through this method returns true. A context whose sync fails simply keeps its
        // pending flags and is picked up on a later pass.
        if (!this.featureFlags.IsHubV1NotificationsEnabled)
        {
            Logger.TraceSource.Information("HubWS1NotificationFeatureFlag NOT enabled");
            return true;
        }

        // Failing to open the Queue store ends the pass before any operation context is read.
        if (!this.stateStore.OpenStore("Queue", true, out IStateRecord operationsStateRecord))
        {
            Logger.TraceSource.Warning("Open Operation store failed!");
            return true;
        }

        var operations = operationQueue.GetOperationContexts().ToList();

        // pending operations
        if (operations.Count > 1)
        {
            // Contexts are sorted by CreationTime, oldest first, so older operations reach the Hub
            // before newer ones.
            operations.Sort((OperationContext x, OperationContext y) => x.CreationTime.CompareTo(y.CreationTime));
        }

        foreach (OperationContext context in operations)
        {
            Logger.TraceSource.Information($"{context.ManifestId} - Syncing operationId = {context.OperationId}");
            // A false result, which includes the case where nothing is pending, leads to no save
            // and no delete; the context is only disposed.
            var success = await this.SyncAppDataIfDirtyAsync(context).SuppressContextFlow();

            // if the send was successful, remove the status
            if (success)
            {
                Logger.TraceSource.Information($"{context.ManifestId}  - Sync succeeded for operationId = {context.OperationId}, ExecutionState: {context.ExecutionState}");
                // Both pending flags are cleared and saved after a successful sync. Completed or
                // dropped contexts are then deleted on close, while in-progress ones stay queued
                // for later updates.
                context.OperationFlags &= ~OperationFlags.SyncAppDataPending;
                context.OperationFlags &= ~OperationFlags.SyncAppOperationPending;
                context.Save();

                if (context.ExecutionState == ExecutionPlanState.EXEC_PLAN_COMPLETED
                    || context.ExecutionState == ExecutionPlanState.EXEC_PLAN_DROPPED)
                {
                    context.DeleteOnClose();
                }
            }

            // Every context is disposed on each pass, whether or not its sync succeeded.
            context.Dispose();
        }

        return true;
    }

    /// <summary>
    /// Synchs both app info and operation info for operation contexts that are marked with SyncApp(Data/Operation)Pending.
    /// For dependency operation contexts, the status always synched.
    /// For parent operation contexts with pending context, status will always be synched.
    /// For parent operation contexts with pending app info when operation is subscribed to
    ///     synch is done even when the execution plan state is mid-way.
    ///     We have to do this for dependenceies with parent context in installing or rebooting state.
    ///     Otherwise it will take another operation to get the app info to the hub cache.
    /// </summary>
    /// <param name="context">The operation context for which to synch the status.</param>
    /// <returns>Task returning a bool indicating success of sync status operation.</returns>
    private async Task<bool> SyncAppDataIfDirtyAsync(OperationContext context)
    {
        var operationId = context.OperationId;
        var appId = context.ManifestId;

        // Returning false here makes the caller skip saving, so a context with nothing pending is
        // left untouched.
        if (!context.OperationFlags.HasFlag(OperationFlags.SyncAppDataPending) && !context.OperationFlags.HasFlag(OperationFlags.SyncAppOperationPending))
        {
            Logger.TraceSource.Verbose($"{appId} - Sync not pending for {appId} - operation {operationId}, move on");
            return false;
        }

        // Unknown or suspended plans are skipped with their flags intact, so they are retried once
        // the state changes.
        if (context.ExecutionState == ExecutionPlanState.EXEC_PLAN_UNKNOWN || context.ExecutionState == ExecutionPlanState.EXEC_PLAN_SUSPENDED)
        {
            Logger.TraceSource.Verbose($"{appId} {operationId} - Do not attempt to sync when the execution state is {context.ExecutionState}");
            return false;
        }

        // An empty user sid means the operation is tracked under the system sid.
        var userSid = context.UserSid;
        if (string.IsNullOrEmpty(userSid))
        {
            userSid = Sids.GetSystemSid();
        }

        // Returning true here makes the caller clear the pending flags, so the update is dropped
        // rather than retried.
        if (!this.stateStore.OpenRecord(
                userSid,
                appId.AsString(),
                true,
                out IStateRecord appStateStore))
        {
            Logger.TraceSource.Warning($"{appId} - Failed to open the state store {userSid}.");
            return true;
        }

        // Once the plan has started, only the operation stored as LastOperationId may sync. A
        // superseded operation returns true so its flags are cleared without sending anything. An
        // unstarted plan skips this check.
        if (context.ExecutionState != ExecutionPlanState.EXEC_PLAN_UNSTARTED)
        {
            if (!appStateStore.GetValue<Guid>("LastOperationId", out Guid lastOperationId))
            {
                Logger.TraceSource.Error($"{appId} -  Read LastOperationId failed.");
                return false;
            }

            if (lastOperationId != operationId)
            {
                Logger.TraceSource.Information($"{appId} - {operationId} is not the latest operation.");
                return true;
            }
        }
        else
        {
            Logger.TraceSource.Information($"{appId} - {operationId} EXEC_PLAN_UNSTARTED - ignore lastOperationId");
        }

        // getting this far, operation is latest and is to be synch'ed

        var updateSuccess = true;

        // On first operation context state will be 0 so we get current status from operation context.
        // On subsequent operation context states will be set to 1 and 2.
        OperationStatus currentStatus = context.State == 0 ? context.OperationStatus : context.GetStatusFromState();

        // One sequence id is shared by the parent and all dependency records sent in this pass.
        var sequenceId = this.GenerateNewSequenceId();
        // The flags are captured before any send because each Send method sets and clears these
        // same flags itself. Without the capture, a successful parent send would change the
        // decision for every dependency that follows.
        var appOperationPending = context.OperationFlags.HasFlag(OperationFlags.SyncAppOperationPending);
        var appDataPending = context.OperationFlags.HasFlag(OperationFlags.SyncAppDataPending);

        // Sends run one after another. A failure marks the pass as failed but does not stop the
        // remaining parent and dependency sends.
        if (appOperationPending
            && await this.SendOperationUpdateAsync(
                    appId,
                    context,
                    currentStatus,
                    operationId.AsString(),
                    sequenceId).SuppressContextFlow() == false)
        {
            Logger.TraceSource.Error($"{appId} - {operationId} SendOperationUpdateAsync Failed!");
            updateSuccess = false;
        }

        // parent operation context and pending app info and is subscribed -> always synch
        if (appDataPending
            && await this.SendAppsUpdateAsync(appId, context, sequenceId).ConfigureAwait(false) == false)
        {
            Logger.TraceSource.Error($"{appId} - {operationId} SendAppsUpdate Failed!");
            updateSuccess = false;
        }

        // foreach dependency synch operation and app info
        foreach (var manifestContext in context.DependenciesReadOnly)
        {
            // The dependency's external id is the parent operation id followed by the dependency
            // manifest id, the same form GetApp reports for dependencies.
            var dependencyOperationId = operationId.AsString() + manifestContext.ManifestId.AsString();

            if (appOperationPending
                && await this.SendOperationUpdateAsync(manifestContext.ManifestId, context, currentStatus, dependencyOperationId, sequenceId).SuppressContextFlow() == false)
            {
                Logger.TraceSource.Error($"{appId} - {operationId} Dependency {manifestContext.ManifestId} SendOperationUpdateAsync Failed!");
                updateSuccess = false;
            }

            if (appDataPending
                && await this.SendAppsUpdateAsync(manifestContext.ManifestId, context, sequenceId).SuppressContextFlow() == false)
            {
                Logger.TraceSource.Error($"{appId} - {operationId} Dependency {manifestContext.ManifestId} SendAppsUpdate Failed!");
                updateSuccess = false;
            }
        }

        // True only if every send that was attempted succeeded.
        return updateSuccess;
    }

    /// <summary>
    /// SyncAppDataIfDirtyAsync calls this once per pass and stamps the resulting ObjectId string on
    /// every record sent in that pass.
    /// </summary>
    public string GenerateNewSequenceId()
    {
        return ClientPlatform.CommonUtilities.ObjectId.GenerateNewId().ToString();
    }

    /// <summary>
    /// Stores GetApp's result in the Hub's "Apps" cache, keyed by product code. The data-pending
    /// flag is set first and cleared only at the very end. Any early false return, such as a failed
    /// GetApp, a connection that is not Connected, or an empty id from the cache, leaves the flag
    /// set for a retry.
    /// </summary>
    public async Task<bool> SendAppsUpdateAsync(Guid dmId, OperationContext context, string sequenceId)
    {
        if (!this.featureFlags.IsHubV1NotificationsEnabled)
        {
            Logger.TraceSource.Information("HubWS1NotificationFeatureFlag NOT enabled");
            return true;
        }

        // save context state first so that if there is an exception we update next time around
        context.OperationFlags |= OperationFlags.SyncAppDataPending;

        var succeeded = this.GetApp(context, dmId, out ApplicationData? appData);
        if (!succeeded || appData == null)
        {
            Logger.TraceSource.Error($"{dmId} - Failed to retrieve app data.");
            return false;
        }

        appData.SequenceId = sequenceId;

        var hubClient = await this.sfdHubClient.StartAsync().SuppressContextFlow();
        if (hubClient.ConnectionState != ClientPlatform.Api.HostConnectionState.Connected)
        {
            Logger.TraceSource.Warning($"{dmId} - Start failed. ConnectionState = {hubClient.ConnectionState}");
            return false;
        }

        Logger.TraceSource.Information($"{dmId} - Sending app to hub cache. operation: {context.OperationId}, name: {appData.Name}, sequenceId: {sequenceId}");

        var operationExternalId = await EvteTo.Hub.ClientPlatform.Client.ClientExtensionsDataCache.SetDataAsync(hubClient, "Apps", appData.ProductCode, appData).SuppressContextFlow();
        if (string.IsNullOrEmpty(operationExternalId))
        {
            Logger.TraceSource.Warning($"{dmId} - Problem setting app data");
            return false;
        }

        // Delete old operation id from hub cache if new operation id generated.
        if ((dmId == context.ManifestId)
            && !context.PreviousLastOperationId.IsEmpty()
            && context.PreviousLastOperationId != context.OperationId)
        {
            Logger.TraceSource.Information($"{dmId} - Deleting last operationId {context.PreviousLastOperationId} as we now have new operationId {context.OperationId}");
            var deleteFilter = context.PreviousLastOperationId.AsString();
            deleteFilter += "*";

            if (!await EvteTo.Hub.ClientPlatform.Client.ClientExtensionsDataCache.DeleteDataAsync(hubClient, "AppOperations", deleteFilter).SuppressContextFlow())
            {
                Logger.TraceSource.Warning($"{dmId} - Failed to drop: {deleteFilter}");
            }
        }

        Logger.TraceSource.Information($"{dmId} - Succeeded");

        context.OperationFlags &= ~OperationFlags.SyncAppDataPending;
        return true;
    }

    /// <summary>
    /// Convenience overload that discards the status string produced by ToDeploymentStatus.
    /// </summary>
    public DeploymentStatus UpdateDeploymentStatusFromStatus(OperationStatus status, bool isDependency)
    {
        return this.UpdateDeploymentStatusFromStatus(status, isDependency, out _);
    }

    /// <summary>
    /// Delegates to the ToDeploymentStatus extension. isDependency must be true for dependency
    /// apps, which is how GetApp and OperationContextToDeploymentOperation call it.
    /// </summary>
    public DeploymentStatus UpdateDeploymentStatusFromStatus(OperationStatus status, bool isDependency, out string statusString)
    {
        return status.ToDeploymentStatus(isDependency, out statusString);
    }

    /// <summary>
    /// Stores an operation record in "AppOperations" under operationExternalId, following the same
    /// flag pattern as SendAppsUpdateAsync. The operation-pending flag is set before work and
    /// cleared only on success. Exceptions are logged and return false with the flag still set.
    /// </summary>
    public async Task<bool> SendOperationUpdateAsync(
        Guid dmId,
        OperationContext context,
        OperationStatus currentStatus,
        string operationExternalId,
        string sequenceId)
    {
        try
        {
            if (!this.featureFlags.IsHubV1NotificationsEnabled)
            {
                Logger.TraceSource.Information("HubWS1NotificationFeatureFlag NOT enabled");
                return true;
            }

            // save context state first so that if there is an exception we update next time around
            context.OperationFlags |= OperationFlags.SyncAppOperationPending;

            // get operations information
            if (!this.OperationContextToDeploymentOperation(dmId, context, currentStatus, out DeploymentOperation operation, out string operationString))
            {
                Logger.TraceSource.Error($"{dmId} - OperationContextToDeploymentOperation failed!");
                return false;
            }

            operation.SequenceId = sequenceId;
            var hubClient = await this.sfdHubClient.StartAsync().SuppressContextFlow();
            if (hubClient.ConnectionState != ClientPlatform.Api.HostConnectionState.Connected)
            {
                Logger.TraceSource.Warning($" {dmId} - Start failed. ConnectionState = {hubClient.ConnectionState}");
                return false;
            }

            Logger.TraceSource.Information($" {dmId} - Sending operation to hub cache. operationExternalId: {operationExternalId}, status: {operationString}, sequenceId:{sequenceId}");
            var result = await EvteTo.Hub.ClientPlatform.Client.ClientExtensionsDataCache.SetDataAsync(hubClient, "AppOperations", operationExternalId, operation).SuppressContextFlow();
            if (string.IsNullOrEmpty(result))
            {
                Logger.TraceSource.Warning($" {dmId} - Problem setting app operation data");
                return false;
            }

            Logger.TraceSource.Information($"{dmId} - Succeeded");
            context.OperationFlags &= ~OperationFlags.SyncAppOperationPending;
            return true;
        }
        catch (Exception e)
        {
            Logger.TraceSource.Error(e);
            return false;
        }
    }

    /// <summary>
    /// Every path as written returns true. Flags start from the context, and for INSTALL operations
    /// they are OR-ed with the stored install-count flags, so a flag is never cleared here.
    /// operationString stays "UNKNOWN" unless a status conversion writes it.
    /// </summary>
    private bool OperationContextToDeploymentOperation(Guid dmId, OperationContext context, OperationStatus currentStatus, out DeploymentOperation operation, out string operationString)
    {
        operationString = "UNKNOWN";

        // create deployment operation
        operation = new DeploymentOperation()
        {
            Flags = new EvteTo.Hub.HubApi.Apps.OperationFlags(),
            Status = new DeploymentStatus(),
            State = context.ExecutionState.ToHubApiExecutionState(),
            StartTime = context.CreationTime.ToString("O"),
        };

        // UserId comes from the context's raw sid. An empty sid leaves it unset rather than
        // substituting the system sid.
        if (!string.IsNullOrEmpty(context.UserSid))
        {
            operation.UserId = context.UserSid;
        }

        var userSid = this.stateUtils.GetUserSid(context, dmId, out var isParentApp);

        // Operation Flags.
        if (context.OperationFlags.HasFlag(EvteTo.Hub.SfdAgent.Deployment.OperationFlags.AssumeManagement))
        {
            operation.Flags.AssumeManagement = true;
        }

        if (context.OperationFlags.HasFlag(EvteTo.Hub.SfdAgent.Deployment.OperationFlags.Required))
        {
            operation.Flags.Required = true;
        }

        if (context.OperationFlags.HasFlag(EvteTo.Hub.SfdAgent.Deployment.OperationFlags.IgnoreReboot))
        {
            operation.Flags.IgnoreReboots = true;
        }

        if (context.OperationFlags.HasFlag(EvteTo.Hub.SfdAgent.Deployment.OperationFlags.HideNotifications)
            || context.OperationFlags.HasFlag(EvteTo.Hub.SfdAgent.Deployment.OperationFlags.InstallerHideNotification))
        {
            operation.Flags.HideNotifications = true;
        }

        // If operation type is - install (AppCenter install calls msi with REINSTALL=ALL), check the Hub convention
        // for operation flags: This can occur only if the state is maintained till install operation Transacted call.
        // So, the AppCenter install flags will be kept pending till install operation is complete or resumed.
        // After operation is complete and AppData is synched, Hub will complete info from AppData. Until then we need to keep assuming, as opting out during install will make hub update assume to false.
        // Hub in some cases may not be able to get info about app (lockbox etc. - from MSI table)
        if (context.OperationType == OperationType.INSTALL)
        {
            // The record is looked up the same way GetApp does. A failed lookup is only logged,
            // and the flags then come solely from the context.
            if (!this.stateUtils.GetDeploymentRecord(userSid, dmId, out IStateRecord idRecord)
                && !this.stateUtils.GetDepenndencyAppRecord(dmId, userSid, isParentApp, out idRecord))
            {
                Logger.TraceSource.Warning($" {dmId} - Open App Record failed.");
            }

            // Only a record that is non-null and exists is read, so a missing record leaves the
            // context-derived flags unchanged.
            if (idRecord is not null && idRecord.Exists())
            {
                using (idRecord) // autoclose stateRecord incase this is a dependency
                {
                    if (idRecord.GetValue(
                        "InstallCount",
                        out uint installCount))
                    {
                        if (InstallCountFlags.IsAssumeManaged(installCount))
                        {
                            operation.Flags.AssumeManagement = true;
                        }

                        if (InstallCountFlags.IsRequired(installCount))
                        {
                            operation.Flags.Required = true;
                        }

                        if (InstallCountFlags.IsHideNotifications(installCount))
                        {
                            operation.Flags.HideNotifications = true;
                        }
                    }
                }
            }
        }

        // Parent path: ids, action and error details all come from the parent context. LastError
        // is cast to uint with its bits kept, and the failure counters are copied as they are.
        if (isParentApp)
        {
            // If app-level operation status is unknown, fallback to the context operation status.
            currentStatus = currentStatus != OperationStatus.OPER_UNKNOWN ? currentStatus : context.OperationStatus;
            operation.OperationId = context.OperationId.AsString();
            operation.ProductCode = context.ManifestId.AsString();
            operation.Action = context.OperationType.ToHubApiAction();
            operation.Status = this.UpdateDeploymentStatusFromStatus(currentStatus, false, out operationString);
            operation.LastError = (uint)context.LastError;
            if (!string.IsNullOrEmpty(context.LastErrorDesc))
            {
                operation.LastErrorDescription = context.LastErrorDesc;
            }

            operation.DownloadFailures = context.DownloadFailureCount;
            operation.ExecutionFailures = context.ExecFailureCount;
        }
        else
        {
            Logger.TraceSource.Information($"Finding dependency: {context.RelatedManifestId}, depedency count: {context.DependenciesReadOnly.Count()}");
            operation.ProductCode = dmId.AsString();
            DependencyContext? dependencyOperation;

            // look up the dependencyContext to confirm nested dependency state
            if (context.GetDependency(dmId, true, out dependencyOperation))
            {
                operation.OperationId = dmId.AsString();
                operation.ParentOperationId = context.OperationId.AsString();
                operation.ParentProductCode = dependencyOperation.ParentManifestId.AsString();
                operation.Action = dependencyOperation.OperationType.ToHubApiAction();

                // There are some cases where dependency context state is not same as parent context - it is fine to update just once finally
                if (dependencyOperation.OperationStatus != currentStatus)
                {
                    Logger.TraceSource.Information($"{dmId} - Status Difference. CurrentStatus: {currentStatus}, DepStatus: {dependencyOperation.OperationStatus}");
                }

                operation.Status = this.UpdateDeploymentStatusFromStatus(dependencyOperation.OperationStatus, true, out operationString);
                operation.LastError = (uint)dependencyOperation.LastError;
                if (!string.IsNullOrEmpty(dependencyOperation.LastErrorDesc))
                {
                    operation.LastErrorDescription = dependencyOperation.LastErrorDesc;
                }
            }
            else if (currentStatus == OperationStatus.OPER_UNKNOWN)
            {
                // mark all as UNKNOWN
                var s = dmId.AsString();
                operation.OperationId = s;
                operation.ProductCode = s;
                operation.Action = context.OperationType.ToHubApiAction();
                operation.ParentOperationId = context.OperationId.AsString();
                operation.ParentProductCode = context.ManifestId.AsString();
                operation.Status = this.UpdateDeploymentStatusFromStatus(OperationStatus.OPER_UNKNOWN, true, out operationString);
            }
            else
            {
                // In this case only ProductCode, Flags, State and StartTime are filled. Status
                // stays a fresh DeploymentStatus, and the record is still returned as a success
                // and sent.
                Logger.TraceSource.Information($"Dependency not found: {dmId}");
            }
        }

        return true;
    }
}
