/*
 * Turns deployment execution-plan events into Hub notifications. The public NotifyWs1EventAsync
 * overloads all pass into one private method. That method filters by operation type and event,
 * reads the state code to choose the event to report and the target manifest, and then calls
 * SendHubNotificationAsync. SendHubNotificationAsync fans each event out into apps updates,
 * operation updates and download progress through HubUtility and SfdHubClient, and every message
 * from one call shares a single sequence id. NotifyHubAsync is a separate entry point that starts
 * the client and sends one apps update, using a new context built from StateStore. Both
 * SendHubNotificationAsync and NotifyHubAsync return true without sending anything when the HubV1
 * notifications flag is off.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.ClientPlatform.Api;
using EvteTo.Hub.ClientPlatform.Client;
using EvteTo.Hub.ClientPlatform.Client.Core;
using EvteTo.Hub.HubApi.Apps;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Hub;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.WS1
{
    public class WS1NotificationCenter : IDisposable
    {
        /// <summary>
        /// Cancelled only by Dispose(true) and read only by IsExiting; none of the send methods
        /// shown here take its token.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;
        private readonly HubUtility hubUtility;
        private readonly FeatureFlags featureFlags;
        private readonly SfdHubClient sfdHubClient;
        /// <summary>
        /// Looked up by manifest id to find a manifest's dependency list on ContextLoaded, and its
        /// content id when download progress has no item status.
        /// </summary>
        private readonly IDeploymentObjectCache deploymentObjectCache;

        public WS1NotificationCenter(
            HubUtility hubUtility,
            FeatureFlags featureFlags,
            SfdHubClient sfdHubClient,
            IStateStore stateStore,
            IDeploymentObjectCache deploymentObjectCache)
        {
            this.hubUtility = hubUtility;
            this.featureFlags = featureFlags;
            this.sfdHubClient = sfdHubClient;
            // StateStore has a public setter, and NotifyHubAsync reads it at call time, so
            // replacing it changes the store used by later calls.
            this.StateStore = stateStore;
            this.deploymentObjectCache = deploymentObjectCache;
            // Created here and owned by this instance; Dispose cancels it, which is what makes
            // IsExiting return true.
            this.cancellationTokenSource = new CancellationTokenSource();
        }

        public IStateStore StateStore { get; set; }

        public bool IsExiting() =>
            this.cancellationTokenSource.IsCancellationRequested;

        #region IDisposable

        public bool IsDisposed
        {
            get; private set;
        }

        /// <summary>
        /// The IsDisposed check makes repeated calls do nothing. A call with disposing false only
        /// sets the flag and leaves the token source alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Dispose managed state (managed objects).
                    this.cancellationTokenSource.Cancel();
                }

                IsDisposed = true;
            }
        }

        //
        // Summary:
        //     Releases all resources used by this WS1.WS1NotificationCenter
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposable

        /// <summary>
        /// Send notification to Hub.
        /// </summary>
        public async Task<bool> SendHubNotificationAsync(
            Guid dmId,
            OperationContext context,
            OperationStatus currentStatus,
            ExecutionPlanEventId eventId,
            ItemStatusInfo itemInfo)
        {
            // A dmId equal to the context's own manifest id is the parent app; any other id is
            // treated as a dependency, which changes the external operation id and the
            // ContextLoaded path.
            var isParent = dmId == context.ManifestId;

            // Returning true when the flag is off lets callers treat the skipped send as success.
            if (!this.featureFlags.IsHubV1NotificationsEnabled)
            {
                Logger.TraceSource.Information($"HubWS1NotificationFeatureFlag NOT enabled");
                return true;
            }

            // Cases that send their own operation updates set this to true; every other event,
            // including the download-progress events and ContextLoaded, also gets the generic
            // operation update after the switch.
            var handled = false;
            var operationId = context.OperationId.AsString();
            // A dependency's id is the two strings joined: operation id "X" and dependency id "Y"
            // give "XY", while the parent simply uses "X".
            var operationExternalId = isParent ? operationId : operationId + dmId.AsString();
            // One sequence id is generated per call and reused by every message this call sends.
            var sequenceId = this.hubUtility.GenerateNewSequenceId();

            Logger.TraceSource.Information($"{dmId} - Handling {eventId} event for {(isParent ? "parent" : "dependency")} app");
            switch (eventId)
            {
                case ExecutionPlanEventId.ItemStarted:
                case ExecutionPlanEventId.OperationPrepared:
                case ExecutionPlanEventId.OperationSucceeded:
                case ExecutionPlanEventId.OperationProgressed:
                    // The bool result is ignored, so a failed or rejected progress publish still
                    // ends with the operation update and a true return.
                    await SendDownloadProgressAsync(dmId, context, eventId, itemInfo, operationExternalId, sequenceId)
                        .SuppressContextFlow();

                    break;

                // Sending order is: the dependency's own apps update (only when dmId is not the
                // parent), the parent's apps update, one apps update per auto-install dependency,
                // then the operation update for dmId.
                case ExecutionPlanEventId.ContextLoaded:
                    //Set initial parent then set dependency in loop
                    if (!this.deploymentObjectCache.GetDeploymentManifest(dmId, out DeploymentManifest deploymentManifest))
                    {
                        Logger.TraceSource.Error($"{dmId} - GetDeploymentManifest failed.");
                        // This is the only path on which the method returns false once the flag is
                        // on, and it returns before any message is sent.
                        return false;
                    }

                    if (!isParent)
                    {
                        //Record the "Operation Notification" to the dependency manifestId since Hub requires this
                        if (!await this.hubUtility
                            .SendAppsUpdateAsync(dmId, context, sequenceId)
                            .SuppressContextFlow())
                        {
                            Logger.TraceSource.Warning($"{dmId} - SendAppsUpdateAsync failed.");
                        }
                    }

                    //Record the "Operation Notification" to the parent manifestId
                    var handledAppsUpdateStatus = await this.hubUtility
                        .SendAppsUpdateAsync(context.ManifestId, context, sequenceId)
                        .SuppressContextFlow();
                    if (!handledAppsUpdateStatus)
                    {
                        Logger.TraceSource.Warning($"{dmId} - SendAppsUpdateAsync failed.");
                    }

                    //Initialize the "Operation Notification" to the dependency manifestIds and list with the parent
                    Logger.TraceSource.Information($"{dmId} - Initializing {deploymentManifest.Dependencies?.Length ?? 0} dependency apps");
                    // The null-conditional comparison is false both for a null array and for an
                    // empty one, so either case skips the loop.
                    if (deploymentManifest.Dependencies?.Length > 0)
                    {
                        // Only dependencies marked AutoInstall are announced; their ids are
                        // strings and are parsed to Guids before sending.
                        foreach (var dependencyGuidStr in deploymentManifest.Dependencies
                            .Where(d => d.AutoInstall)
                            .Select(d => d.DeploymentManifestId))
                        {
                            var handledDependentStatus = await this.hubUtility
                                .SendAppsUpdateAsync(GuidExtensions.FromString(dependencyGuidStr), context, sequenceId)
                                .SuppressContextFlow();
                            if (!handledDependentStatus)
                            {
                                Logger.TraceSource.Warning($"{dmId} - SendAppsUpdateAsync failed for dependency.");
                            }
                        }
                    }

                    //Send the operation notification for the parent.
                    await this.hubUtility
                        .SendOperationUpdateAsync(dmId, context, currentStatus, operationExternalId, sequenceId)
                        .SuppressContextFlow();

                    // handled stays false here, so a second operation update for dmId, with the
                    // same external id and sequence id, is sent after the switch.
                    break;

                // Each dependency in the context gets an operation update and then an apps update.
                // After the loop, dmId gets an operation update and the parent manifest gets an
                // apps update. A failed send is only logged, and the loop carries on.
                case ExecutionPlanEventId.DependencyProgressed:
                    foreach (var dependency in context.DependenciesReadOnly)
                    {
                        var dependId = dependency.ManifestId;
                        // Built the same way as the dependency id at the top of the method, so a
                        // dependency's external id matches across both paths.
                        var dependOperationExternalId = operationId + dependId.AsString();

                        var handledOperationDependentStatus = await this.hubUtility
                            .SendOperationUpdateAsync(dependId, context, currentStatus, dependOperationExternalId, sequenceId)
                            .SuppressContextFlow();

                        if (!handledOperationDependentStatus)
                        {
                            Logger.TraceSource.Warning($"{dmId} - SendOperationUpdateAsync failed for dependency.");
                        }

                        var handledDependentStatus = await this.hubUtility
                            .SendAppsUpdateAsync(dependId, context, sequenceId)
                            .SuppressContextFlow();

                        if (!handledDependentStatus)
                        {
                            Logger.TraceSource.Warning($"SendAppsUpdateAsync {dependId} failed.");
                        }
                    }

                    // operationExternalId was derived from dmId, so it equals the plain operation
                    // id only when dmId is the parent.
                    var handledParentStatus = await this.hubUtility
                        .SendOperationUpdateAsync(dmId, context, currentStatus, operationExternalId, sequenceId)
                        .SuppressContextFlow();

                    if (!handledParentStatus)
                    {
                        Logger.TraceSource.Warning($"SendOperationUpdateAsync {dmId} {operationExternalId} failed.");
                    }

                    var handledAppsUpdateParentStatus = await this.hubUtility
                        .SendAppsUpdateAsync(context.ManifestId, context, sequenceId)
                        .SuppressContextFlow();

                    if (!handledAppsUpdateParentStatus)
                    {
                        Logger.TraceSource.Warning($"SendAppsUpdateAsync {context.ManifestId} failed.");
                    }

                    handled = true;

                    break;

                // These events only refresh the parent's apps entry; setting handled stops any
                // operation update from being sent.
                case ExecutionPlanEventId.ContextInProgressChanged:
                case ExecutionPlanEventId.ContextExecutionStateChanged:
                    var handledAppsUpdateCCStatus = await this.hubUtility
                        .SendAppsUpdateAsync(context.ManifestId, context, sequenceId)
                        .SuppressContextFlow();

                    if (!handledAppsUpdateCCStatus)
                    {
                        Logger.TraceSource.Warning($"SendAppsUpdateAsync {context.ManifestId} failed.");
                    }

                    handled = true;

                    break;
                // Any other event, such as Cancellable, ItemQueued or ContextCreated, falls
                // through to the generic operation update below.
                default:
                    break;
            }

            if (!handled)
            {
                Logger.TraceSource.Information($"{dmId} - Handling {eventId}");

                await this.hubUtility
                    .SendOperationUpdateAsync(dmId, context, currentStatus, operationExternalId, sequenceId)
                    .SuppressContextFlow();
            }

            // Send failures are only logged here. Exceptions from HubUtility or the client are not
            // caught and reach the caller.
            return true;
        }

        /// <summary>
        /// Any exception is logged and turned into false. A disabled flag returns true, and a
        /// client that fails to connect returns false.
        /// </summary>
        public async Task<bool> NotifyHubAsync(Guid appId, string userId)
        {
            try
            {
                if (!this.featureFlags.IsHubV1NotificationsEnabled)
                {
                    Logger.TraceSource.Information("HubV1Notifications Not Enabled");

                    return true;
                }

                var client = await this.sfdHubClient
                    .StartAsync()
                    .SuppressContextFlow();

                // The null-conditional also covers a null client: null compared with Connected is
                // unequal, so it counts as a failed start.
                if (client?.ConnectionState != HostConnectionState.Connected)
                {
                    Logger.TraceSource.Warning("SfdHubClient Start failed");

                    return false;
                }

                var context = new OperationContext(this.StateStore, true);
                // UserSid is left at whatever the new context sets when userId is null or empty.
                if (!string.IsNullOrEmpty(userId))
                {
                    context.UserSid = userId;
                }

                // Unlike SendHubNotificationAsync, this returns the apps-update result directly.
                return await hubUtility.SendAppsUpdateAsync(appId, context, hubUtility.GenerateNewSequenceId())
                    .SuppressContextFlow();
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds one DownloadProgress message and publishes it as an "AppDownload" event. The
        /// feature flag is not checked here, so the callers that invoke it are the ones that gate
        /// it.
        /// </summary>
        public async Task<bool> SendDownloadProgressAsync(
            Guid dmId,
            OperationContext context,
            ExecutionPlanEventId eventId,
            ItemStatusInfo itemStatus,
            string operationExternalId,
            string sequenceId)
        {

            // Only OperationProgressed needs item status, because it carries byte counts. The
            // other events fall back to the manifest's content id below.
            if (eventId == ExecutionPlanEventId.OperationProgressed && (itemStatus == null))
            {
                Logger.TraceSource.Error($"{dmId} - Invalid Arg");
                return false;
            }

            Logger.TraceSource.Information($"{dmId} - Sending download event with sequenceId: {sequenceId}");
            var progress = new DownloadProgress
            {
                OperationId = operationExternalId,
                ProductCode = dmId.AsString(),
                SequenceId = sequenceId
            };

            if (!string.IsNullOrEmpty(context.UserSid))
            {
                progress.UserId = context.UserSid;
            }

            // The download state is derived from the event id alone; the failure count and source
            // come from the context.
            progress.State = eventId.ToDownloadState();
            progress.DownloadFailures = context.DownloadFailureCount;

            // The source is attached only when the context has a non-empty URL, paired with the
            // context's source type.
            if (!string.IsNullOrEmpty(context.SourceUrl))
            {
                progress.Source = new ContentSource
                {
                    Type = context.DownloadSourceType,
                    Url = context.SourceUrl
                };
            }

            // With item status, the content id and byte counts come from its download record, and
            // the counts are cast to ulong for the message.
            if (itemStatus != null)
            {
                progress.ContentId = itemStatus.Download.ContentId.AsString();
                progress.BytesTransferred = (ulong)itemStatus.Download.BytesTransferred;
                progress.BytesTotal = (ulong)itemStatus.Download.BytesTotal;
            }
            else
            {
                //handle dependency content manifest id in order to show it in progress.
                if (!this.deploymentObjectCache.GetDeploymentManifest(dmId, out DeploymentManifest deploymentManifest))
                {
                    Logger.TraceSource.Error("GetDeploymentManifest failed");
                    return false;
                }

                // The manifest stores its content id as a string; it is parsed and formatted again
                // so it has the same form as the Guid-based ids.
                var contentId = GuidExtensions.FromString(deploymentManifest.ContentManifest.Id);
                progress.ContentId = contentId.AsString();
            }

            // The client is started on every publish; any state other than Connected returns false
            // without publishing.
            var client = await this.sfdHubClient.StartAsync().SuppressContextFlow();
            if (client.ConnectionState != HostConnectionState.Connected)
            {
                Logger.TraceSource.Warning($"Start failed. ConnectionState = {client.ConnectionState}");

                return false;
            }

            if (!await client.PublishEventAsync("AppDownload", progress)
                .ConfigureAwait(continueOnCapturedContext: false))
            {
                Logger.TraceSource.Warning($"Problem publishing download status event");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The three public overloads fill in the missing arguments with stateCode 0 and/or a null
        /// item status and share the private implementation.
        /// </summary>
        public Task<bool> NotifyWs1EventAsync(
            OperationContext context,
            ExecutionPlanEventId eventId,
            Guid manifestId)
        {
            var result = this.NotifyWs1EventAsync(context, eventId, manifestId, 0, null);
            return result;
        }

        public Task<bool> NotifyWs1EventAsync(
            OperationContext context,
            ExecutionPlanEventId eventId,
            Guid manifestId,
            ItemStatusInfo itemInfo)
        {
            var result = this.NotifyWs1EventAsync(context, eventId, manifestId, 0, itemInfo);
            return result;
        }

        public Task<bool> NotifyWs1EventAsync(
            OperationContext context,
            ExecutionPlanEventId eventId,
            Guid manifestId,
            uint stateCode)
        {
            var result = this.NotifyWs1EventAsync(context, eventId, manifestId, stateCode, null);
            return result;
        }

        /// <summary>
        /// Returns true only when a notification was attempted. Rejected input, filtered events and
        /// events that map to nothing all return false.
        /// </summary>
        private async Task<bool> NotifyWs1EventAsync(
            OperationContext context,
            ExecutionPlanEventId eventId,
            Guid manifestId,
            uint stateCode,
            ItemStatusInfo itemInfo)
        {
            if (context is null)
            {
                Logger.TraceSource.Error("Invalid Args.");
                return false;
            }

            // Operation types other than install, update and uninstall are rejected before the
            // event is looked at.
            if (context.OperationType != OperationType.Install
                && context.OperationType != OperationType.Update
                && context.OperationType != OperationType.Uninstall)
            {
                Logger.TraceSource.Warning($"OperationType: {context.OperationType}.");
                return false;
            }

            // These item, download, catalog and cancel events are refused outright with false.
            if (eventId == ExecutionPlanEventId.ItemSucceeded
                || eventId == ExecutionPlanEventId.ItemFailed
                || eventId == ExecutionPlanEventId.ItemSkipped
                || eventId == ExecutionPlanEventId.ItemCanceled
                || eventId == ExecutionPlanEventId.DownloadSucceeded
                || eventId == ExecutionPlanEventId.DownloadFailed
                || eventId == ExecutionPlanEventId.DownloadCanceled
                || eventId == ExecutionPlanEventId.CatalogChanged
                || eventId == ExecutionPlanEventId.CatalogFailed
                || eventId == ExecutionPlanEventId.CatalogLoaded
                || eventId == ExecutionPlanEventId.Canceled)
            {
                Logger.TraceSource.Warning($"Event {eventId} not supported.");
                return false;
            }

            // The related id falls back to the context's own manifest id. Every case that notifies
            // overwrites the target with manifestId, so this value only appears in the not-sending
            // log line.
            var relatedManifestId = context.RelatedManifestId.IsEmpty()
                ? context.ManifestId
                : context.RelatedManifestId;

            var notifyEventId = eventId;
            var targetManifestId = relatedManifestId;
            // Stays None unless the case computes it from the state code, and is passed on
            // unchanged as the operation status.
            var currentStatus = OperationStatus.None;
            var shouldNotify = false;

            switch (eventId)
            {
                // A completed context is reported as succeeded if OperationUnlocked is Successful
                // in the state code, otherwise as canceled if OperationCanceled is Successful. If
                // neither holds, nothing is sent.
                case ExecutionPlanEventId.ContextCompleted:
                    targetManifestId = manifestId;

                    if (StateExtensions.GetState(DeploymentState.OperationUnlocked, stateCode) == State.Successful)
                    {
                        notifyEventId = ExecutionPlanEventId.OperationSucceeded;
                        shouldNotify = true;
                    }
                    else if (StateExtensions.GetState(DeploymentState.OperationCanceled, stateCode) == State.Successful)
                    {
                        notifyEventId = ExecutionPlanEventId.OperationCanceled;
                        shouldNotify = true;
                    }

                    currentStatus = OperationStatusExtensions.ToStatus(context.OperationType, stateCode, context.ExecutionState, context.SuspendState);

                    break;

                // When canceled and completed are both Processing, the event becomes Cancellable,
                // which SendHubNotificationAsync handles with the generic operation update. When
                // unlocked is Processing while prepared and canceled are NotDone, it becomes
                // OperationPrepared, which also publishes download progress.
                case ExecutionPlanEventId.ContextStateChanged:
                    targetManifestId = manifestId;

                    if (StateExtensions.GetState(DeploymentState.OperationCanceled, stateCode) == State.Processing
                    && StateExtensions.GetState(DeploymentState.OperationCompleted, stateCode) == State.Processing)
                    {
                        notifyEventId = ExecutionPlanEventId.Cancellable;
                        shouldNotify = true;
                    }
                    else if (StateExtensions.GetState(DeploymentState.OperationUnlocked, stateCode) == State.Processing
                     && StateExtensions.GetState(DeploymentState.OperationPrepared, stateCode) == State.NotDone
                      && StateExtensions.GetState(DeploymentState.OperationCanceled, stateCode) == State.NotDone)
                    {
                        notifyEventId = ExecutionPlanEventId.OperationPrepared;
                        shouldNotify = true;
                    }

                    currentStatus = OperationStatusExtensions.ToStatus(context.OperationType, stateCode, context.ExecutionState, context.SuspendState);

                    break;

                // No status is computed. Without item status, the download publish downstream logs
                // an invalid argument and returns false, and that result is ignored.
                case ExecutionPlanEventId.OperationProgressed:
                    targetManifestId = manifestId;

                    shouldNotify = true;
                    break;

                // ContextLoaded is passed through for the manifest and dependency fan-out. The
                // other three events reach SendHubNotificationAsync with status None.
                case ExecutionPlanEventId.ContextCreated:
                case ExecutionPlanEventId.ContextLoaded:
                case ExecutionPlanEventId.ItemStarted:
                case ExecutionPlanEventId.ItemQueued:
                    targetManifestId = manifestId;
                    shouldNotify = true;

                    break;

                // The status is computed from the state code so that the operation update for the
                // dependency reflects the item's state.
                case ExecutionPlanEventId.ItemProgressed:
                case ExecutionPlanEventId.DependencyProgressed:
                    //Based on item.State, dependency' operation state should be changed.
                    targetManifestId = manifestId;
                    currentStatus = OperationStatusExtensions.ToStatus(context.OperationType, stateCode, context.ExecutionState, context.SuspendState);
                    shouldNotify = true;

                    break;

                case ExecutionPlanEventId.ContextSuspendStateChanged:
                    targetManifestId = manifestId;
                    shouldNotify = true;
                    currentStatus = OperationStatusExtensions.ToStatus(context.OperationType, stateCode, context.ExecutionState, context.SuspendState);

                    break;

                case ExecutionPlanEventId.ContextInProgressChanged:
                case ExecutionPlanEventId.ContextExecutionStateChanged:
                    targetManifestId = manifestId;
                    shouldNotify = true;

                    break;

                default:
                    break;
            }

            // Both branches test the same flag; the else branch returns false, so the second check
            // below is always true.
            if (shouldNotify)
            {
                Logger.TraceSource.Information($"Sending notification eventId: {notifyEventId}, " +
                    $"appId: {context.ManifestId}, relatedId: {context.RelatedManifestId}, targetAppId {targetManifestId}, " +
                    $"operationId: {context.OperationId}, op status: {context.OperationStatus}, current status: {currentStatus}");
            }
            else
            {
                Logger.TraceSource.Information($"Done. NOT sending notification eventId: {eventId}, appId: {targetManifestId}, " +
                    $"operationId: {context.OperationId}, op status: {context.OperationStatus}, current status: {currentStatus}");
                return false;
            }

            if (shouldNotify)
            {
                // An empty target manifest id is rejected before anything is sent.
                if (targetManifestId.IsEmpty())
                {
                    Logger.TraceSource.Error($"Invalid arg. Invalid AppManifstId! Event: {eventId}");
                    return false;
                }

                // A false result here (the ContextLoaded manifest lookup failing) is only logged,
                // and the method still returns true.
                if (!await SendHubNotificationAsync(targetManifestId, context, currentStatus, notifyEventId, itemInfo)
                    .SuppressContextFlow())
                {
                    Logger.TraceSource.Warning($"SendHubNotification failed or ignored! appId: {targetManifestId}, operationId: {context.OperationId}, EventId: {eventId}");
                }
            }

            Logger.TraceSource.Information($"Done.");

            return true;
        }
    }
}
