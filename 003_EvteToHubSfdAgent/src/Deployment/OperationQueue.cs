/*
 * Keeps a persisted queue of deployment operations and hands them out one at a time as execution
 * plans. CreateOperationAsync validates a request, rejects duplicates of live entries, saves a new
 * OperationContext under the "Queue" store and signals a machine-wide named event. It can also
 * start the scheduled deployment-queue task. GetNextOperationAsync reloads the saved entries,
 * drops dead ones, sorts the rest and asks CreateExecPlan to resume or build a plan for the first
 * runnable entry. When nothing can run, it blocks on the quit event, the sync event or the
 * earliest wake-up hint. Subclasses supply RunAsync and the plan callbacks, and each plan receives
 * this queue as its callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using Microsoft.Win32.TaskScheduler;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;
using EvteTo.Hub.SfdAgent.Hub;
using EvteTo.Hub.SfdAgent.Net;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Tasks;
using EvteTo.Hub.SfdAgent.Utils;
using EvteTo.Hub.SfdAgent.WS1;
using Task = System.Threading.Tasks.Task;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public abstract class OperationQueue : IExecutionPlanCallback, IDisposable, IOperationQueue
    {
        /// <summary>
        /// Name of a named kernel event in the Global namespace. Every handle opened under this
        /// name refers to one event across sessions and processes, so setting it from any process
        /// wakes every waiter.
        /// </summary>
        private const string DM_SYNC_EVENT = @"Global\DMSYNCEVENT";

        /// <summary>
        /// Manual-reset event set by StopAsync. It sits at index 0 of the wait array in
        /// GetNextOperationAsync, so signalling it ends the wait loop.
        /// </summary>
        private readonly EventWaitHandle _quitEvent;
        /// <summary>
        /// Handle to the shared sync event. It is null if creating it threw, and it is still
        /// assigned if only the security call failed, so readers must allow for null.
        /// </summary>
        private readonly EventWaitHandle _syncEvent;

        /// <summary>
        /// Optional listener installed by Advise. GetNextOperationAsync asks it through CanWait
        /// whether the queue may block.
        /// </summary>
        private IDeploymentManagerEvents _eventSink;
        private readonly IExecutionFactory _executionFactory;
        private readonly IAccessControl accessControl;
        private readonly IWindowsIdentity windowsIdentity;
        private readonly ISys sys;
        // Injected components
        protected HubUtility hubUtility;
        protected IStateStore stateStore;
        protected IDeploymentObjectCache deploymentObjectCache;
        public SfdFlags SfdFlags { get; set; }
        public WS1NotificationCenter WS1NotificationCenter { get; set; }
        public TaskSchedulerService TaskSchedulerService { get; set; }

        public abstract Task<bool> RunAsync(CancellationToken cancellationToken);
        public abstract void OnInitializing(IExecutionPlan executionPlan);
        public abstract Task OnSyncContextAsync(IExecutionPlan executionPlan, Guid dmId, uint state);
        public abstract bool OnQueryDeploymentServices<T>(IExecutionPlan executionPlan, out T service) where T : class;
        public abstract void OnStartExecuting(IExecutionPlan executionPlan);
        public abstract Task OnStopExecutingAsync(IExecutionPlan executionPlan);
        public abstract void OnStartRollback(IExecutionPlan executionPlan);
        public abstract void OnStopRollback(IExecutionPlan executionPlan);
        public abstract void OnAfterRollback(IExecutionPlan executionPlan);
        public abstract Task OnAfterExecutionAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode);
        public abstract Task OnBeforeExecutionAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode);
        public abstract Task OnDeploymentFinalStateAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode);
        public abstract bool OnExecutionDeferral(IExecutionPlan executionPlan, Guid dmId);
        public abstract bool OnRebootRequired(IExecutionPlan executionPlan, Guid dmId, bool performReboot);
        public abstract void OnFatalError(IExecutionPlan executionPlan, Guid dmId, bool isDependency, int error, string errorDesc);
        public abstract bool OnQueryCanDownload(IExecutionPlan executionPlan);
        public abstract bool OnDownloadFailed(IExecutionPlan executionPlan, Guid dmId, Guid cmId, uint retryInterval, uint retryCount);
        public abstract bool OnQueryCanExecute(IExecutionPlan executionPlan, bool isDependency);
        public abstract PendingState OnQuerySuspendState(IExecutionPlan executionPlan);
        public abstract bool OnQueryAllowUserInstall(IExecutionPlan executionPlan);
        public abstract bool OnQueryIsRequiredApp(IExecutionPlan executionPlan);
        public abstract bool OnQueryHideNotifications(IExecutionPlan executionPlan);
        public abstract uint OnQueryInstallCount(IExecutionPlan executionPlan);
        public abstract uint OnQueryDependencyInstallCount(IExecutionPlan executionPlan, Guid dmId);
        public abstract bool OnQueryReferencedDependencies(IExecutionPlan executionPlan, out IEnumerable<Guid> dependencies);
        public abstract bool OnQueryAllowRollback(IExecutionPlan executionPlan);
        public abstract bool OnExecutionFailed(IExecutionPlan executionPlan, Guid dmId, uint retryInterval, uint retryCount, uint status);
        public abstract bool OnFirstDetectionFailed(IExecutionPlan executionPlan, Guid dmId);
        public abstract bool OnFirstDetectionSucceeded(IExecutionPlan executionPlan, Guid dmId, bool isDependency, bool isInstallOp);
        public abstract bool OnFinalDetectionSucceeded(IExecutionPlan executionPlan, Guid dmId);
        public abstract bool OnAssumeManaged(IExecutionPlan executionPlan, Guid dmId);
        public abstract bool OnQueryIsInstalled(IExecutionPlan executionPlan, Guid dmId);
        public abstract bool OnQueryDependencyIsInstalled(IExecutionPlan executionPlan, Guid dmId);
        public abstract DateTime OnQueryLastDetectionTime(IExecutionPlan executionPlan, Guid dmId);
        public abstract void OnDependencyDetectionStateUpdated(IExecutionPlan executionPlan, Guid dmId, bool isInstalled);
        public abstract void OnDependencyDetectionCompleted(IExecutionPlan executionPlan, Guid dmId, bool isInstalled);

        /// <summary>
        /// Stores the injected services, then creates the quit event and opens or creates the
        /// shared sync event. If opening the sync event fails, construction still completes with
        /// only an error logged.
        /// </summary>
        protected OperationQueue(IExecutionFactory executionFactory,
            TaskSchedulerService taskSchedulerService,
            WS1NotificationCenter wS1NotificationCenter,
            HubUtility hubUtility,
            IStateStore stateStore,
            SfdFlags sfdFlags,
            IDeploymentObjectCache deploymentObjectCache,
            IAccessControl accessControl,
            IWindowsIdentity windowsIdentity,
            ISys sys)
        {
            _executionFactory = executionFactory;
            TaskSchedulerService = taskSchedulerService;
            WS1NotificationCenter = wS1NotificationCenter;
            SfdFlags = sfdFlags;
            this.hubUtility = hubUtility;
            this.stateStore = stateStore;
            this.deploymentObjectCache = deploymentObjectCache;
            this.accessControl = accessControl;
            this.windowsIdentity = windowsIdentity;
            this.sys = sys;
            // The quit event starts unsignalled and stays set once StopAsync sets it, because
            // nothing in this class resets it.
            _quitEvent = new ManualResetEvent(initialState: false);
            // createdNew tells whether this process created the named event or opened one that
            // another process already owned.
            if (!CreateSyncEvent(out _syncEvent, out var createdNew))
            {
                Logger.TraceSource.Error($"CreateSyncEvent failed. Created New: {createdNew}");
                return;
            }

            Logger.TraceSource.Information($"CreateSyncEvent - Created New: {createdNew}");
        }

        protected EventWaitHandle GetQuitEvent() => _quitEvent;

        protected EventWaitHandle GetSyncEvent() => _syncEvent;

        /// <summary>
        /// Only signals the quit event. A pending GetNextOperationAsync wait then returns index 0
        /// and the method returns false. Always reports true.
        /// </summary>
        public virtual Task<bool> StopAsync()
        {
            _quitEvent?.Set();
            return Task.FromResult(result: true);
        }
        /// <summary>
        /// Returns true only when Advise has installed a sink; otherwise the out value is null.
        /// </summary>
        protected bool GetEventSink(out IDeploymentManagerEvents eventSink)
        {
            eventSink = _eventSink;
            return eventSink != null;
        }

        /// <summary>
        /// A second call replaces the previous sink after logging a warning. Passing null removes
        /// the sink, so GetNextOperationAsync stops consulting CanWait.
        /// </summary>
        protected void Advise(IDeploymentManagerEvents eventsCallback)
        {
            if (_eventSink != null)
            {
                Logger.TraceSource.Warning($"_eventSink already set! Current: {_eventSink?.GetHashCode()}, New: {eventsCallback?.GetHashCode()}");
            }

            _eventSink = eventsCallback;
        }

        /// <summary>
        /// Opens the "Queue" store record, creating it if needed, and reports whether it exists. On
        /// an open failure record is null and the result is false, so callers must check the result
        /// before using record.
        /// </summary>
        private bool GetOperationsRecord(out IStateRecord record, bool readOnly = false)
        {
            if (stateStore.OpenStore("Queue", readOnly, create: true, out record))
            {
                return record.Exists();
            }

            record = null;
            Logger.TraceSource.Error("Unable to open Queue entries.");
            return false;
        }

        /// <summary>
        /// Lazy iterator: the store is read only when the sequence is enumerated, so callers
        /// materialise it with ToList. Entries whose ManifestId is empty are skipped and never
        /// reach a caller.
        /// </summary>
        public IEnumerable<OperationContext> GetOperationContexts(bool readOnly = false)
        {
            if (GetOperationsRecord(out IStateRecord record, readOnly))
            {
                foreach (OperationContext context in record.GetRecords(readOnly).Select(OperationContext.FromRecord))
                {
                    if (!context.ManifestId.IsEmpty())
                    {
                        yield return context;
                    }
                }
            }
        }

        /// <summary>
        /// Opens or creates the named manual-reset sync event and applies access rules to it. On a
        /// security failure it returns false but still hands back the opened handle. Only an
        /// exception yields a null handle.
        /// </summary>
        private bool CreateSyncEvent(out EventWaitHandle eventWaitHandle, out bool created)
        {
            try
            {
                // Initial state false only applies when the event is created new. An existing
                // event keeps whatever state it already had.
                eventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset, DM_SYNC_EVENT, out created);
                if (!accessControl.SetEventSecurity(eventWaitHandle))
                {
                    Logger.TraceSource.Error($"SetEventSecurity failed! Created: {created}");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                eventWaitHandle = null;
                created = false;
                return false;
            }
        }

        /// <summary>
        /// Opens a short-lived second handle to the named event only to set it. The event object
        /// survives disposing this handle because the queue's own _syncEvent handle, and any other
        /// process's handle, keep it open.
        /// </summary>
        private void SetSyncEvent()
        {
            if (CreateSyncEvent(out EventWaitHandle eventWaitHandle, out _))
            {
                using (eventWaitHandle)
                {
                    if (!eventWaitHandle.Set())
                    {
                        Logger.TraceSource.Error("SetEvent for syncEvent failed.");
                    }
                }
            }
            else
            {
                Logger.TraceSource.Error("CreateSyncEvent failed.");
            }
        }

        /// <summary>
        /// Adds an operation and returns its OperationId, or Guid.Empty on any rejection or
        /// failure. The stateStore parameter shadows the field and is the store the new context is
        /// created with. immediate starts the deployment-queue task right away, and wait makes that
        /// run awaited.
        /// </summary>
        public async Task<Guid> CreateOperationAsync(
            Guid manifestId,
            string userSid,
            string mdmAccountId,
            OperationType type,
            IStateStore stateStore,
            OperationFlags flags,
            bool immediate,
            bool wait)
        {
            Logger.TraceSource.Information($"Called operation for {manifestId}: Type: {type}, Flags: {flags}, Immediate: {immediate}, Wait: {wait}");
            // An empty manifest id is rejected because GetOperationContexts filters such entries
            // out, so they could never be dequeued.
            if (manifestId.IsEmpty())
            {
                Logger.TraceSource.Error($"Invalid Args! {"manifestId"}: {manifestId}");
                return Guid.Empty;
            }

            // wait only affects the task run, so wait without immediate is rejected as a
            // contradictory request.
            if (immediate == false && wait == true)
            {
                Logger.TraceSource.Error($"Invalid Args! {"immediate"}: {false}, {"wait"}: {true}");
                return Guid.Empty;
            }

            // Reads the queue read-only and materialises it, so the store is not held open while
            // each entry is compared.
            List<OperationContext> operationContexts = GetOperationContexts(true).ToList();
            if (operationContexts.Count > 0)
            {
                Logger.TraceSource.Information($"New operation for {manifestId}: Type: {type}, Flags: {flags}");
                foreach (OperationContext context in operationContexts)
                {
                    if (context.ManifestId == manifestId)
                    {
                        Logger.TraceSource.Information($"Existing operation same manifestId: {manifestId}, Type: {context.OperationType}, Flags: {context.OperationFlags}, State: {context.ExecutionState}");
                    }

                    // An entry is a duplicate only if manifest, type and flags all match and its
                    // state is Waiting, Paused or Running. Example: an Install for the same
                    // manifest that is Completed does not block a new Install.
                    if (context.ManifestId == manifestId && context.OperationType == type && context.OperationFlags == flags && context.ExecutionState is ExecutionPlanState.Waiting or ExecutionPlanState.Paused or ExecutionPlanState.Running)
                    {
                        Logger.TraceSource.Error($"operation is already queued for manifest id {manifestId}");
                        return Guid.Empty;
                    }

                    // Each inspected context is disposed once it has been compared, since only the
                    // new context is kept.
                    context.Dispose();
                }
            }
            else
            {
                Logger.TraceSource.Information($"New operation for {manifestId}: Type: {type}, Flags: {flags}. Queue empty");
            }

            // The new context takes a new OperationId, which becomes the return value on success.
            OperationContext context2 = new OperationContext(manifestId, type, stateStore, flags);
            try
            {
                // Missing deferral settings are not fatal; the operation is queued without them.
                if (!PopulateInstallDeferralSettings(context2))
                {
                    Logger.TraceSource.Warning($"PopulateInstallDeferralSettings({context2.OperationId}) failed.");
                }

                if (!string.IsNullOrEmpty(mdmAccountId))
                {
                    context2.MdmAccountId = mdmAccountId;
                }

                // A SID that fails validation discards the new context through Close(delete: true)
                // before anything is saved or signalled.
                if (!string.IsNullOrEmpty(userSid))
                {
                    if (!Sids.IsValid(userSid))
                    {
                        Logger.TraceSource.Error($"{manifestId}: Type: {type}, Flags: {flags}. Failed to convert user SID.");
                        context2.Close(delete: true);
                        return Guid.Empty;
                    }

                    context2.UserSid = userSid;
                }

                // The queued notification is sent before Save, so an exception here also leaves
                // nothing saved.
                await WS1NotificationCenter.NotifyWs1EventAsync(context2, ExecutionPlanEventId.Queued, manifestId).ConfigureAwait(continueOnCapturedContext: false);
                // Saving must happen before SetSyncEvent. A waiter woken by the signal rereads the
                // store and has to find this entry there.
                context2.Save();
                SetSyncEvent();
                // Without immediate, the saved entry waits for a running consumer to pick it up
                // after the signal.
                if (!immediate)
                {
                    return context2.OperationId;
                }

                // A missing scheduled task is logged but not treated as failure: the entry stays
                // saved and its id is still returned.
                Microsoft.Win32.TaskScheduler.Task task = TaskSchedulerService.GetTask(SfdConstants.Tasks.DeploymentQueuePath);
                if (task == null)
                {
                    Logger.TraceSource.Error("Unable to get " + SfdConstants.Tasks.DeploymentQueuePath + " task.");
                    return context2.OperationId;
                }

                // An exception from running the task reaches the catch below and deletes the
                // already-saved entry, so the caller gets Guid.Empty.
                await task.RunAsync(wait).SuppressContextFlow();
                return context2.OperationId;
            }
            catch (Exception ex)
            {
                // Any failure after the context was created closes it with delete set, so a failed
                // request leaves no entry behind.
                Logger.TraceSource.Error($"Unable to run deployment queue task, err {ex}");
                context2.Close(delete: true);
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Age after which an Aborted, non-Immediate entry's store record is deleted during
        /// filtering: 24 hours measured from SuspendedTime.
        /// </summary>
        private static readonly TimeSpan AbortedOperationCleanupAge = new TimeSpan(24, 0, 0);

        /// <summary>
        /// Removes entries that cannot run from the in-memory list, after refreshing each Install
        /// entry's service window from the current policy. After every removal it restarts from the
        /// first entry, and it stops once a full pass removes nothing. Example: [A Completed, B
        /// Install, C Aborted] takes three passes: A is removed, then C, then B alone passes.
        /// </summary>
        private void UpdateAndFilterOperationQueue(List<OperationContext> queue)
        {
            // Starts true so the first pass runs at all; an empty list skips filtering.
            bool resetLoop = true;
            while (resetLoop && queue.Count > 0)
            {
                Logger.TraceSource.Information($"Queue size is: {queue.Count}");
                // Iterates a snapshot because entries are removed from queue while the pass runs.
                foreach (OperationContext context in queue.ToArray())
                {
                    // Cleared per entry, so the outer loop ends only when the pass reaches the
                    // last entry without removing anything.
                    resetLoop = false;

                    // get policy again in case of an update while operation was delayed for other reasons
                    PolicySchedule policySchedule = new PolicySchedule(context.ManifestId, stateStore);
                    // Only Install operations with an existing policy that includes Install get a
                    // recomputed window. Other entries keep their stored ExecutionStartTime and
                    // ExecutionEndTime.
                    if (context.OperationType == OperationType.Install && policySchedule.Exists && policySchedule.Context.Operations.HasFlag(PolicyOperations.Install) && policySchedule.ComputeNearestExecutionTimeWindow(out var serviceStart, out var serviceEnd))
                    {
                        context.ExecutionStartTime = serviceStart;
                        context.ExecutionEndTime = serviceEnd;
                    }

                    // Only Install, Uninstall and Detect operations are kept; any other type is
                    // dropped from the list but its record stays stored.
                    if (context.OperationType is not (OperationType.Install or OperationType.Uninstall or OperationType.Detect))
                    {
                        Logger.TraceSource.Warning($"Removing queued item due to invalid operation type. OperationId: {context.OperationId}, type: {context.OperationType}");
                        queue.Remove(context);
                        resetLoop = true;
                        break;
                    }

                    // Completed and Aborted entries always leave the list. Only some Aborted ones
                    // also lose their store record.
                    if (context.ExecutionState is ExecutionPlanState.Aborted or ExecutionPlanState.Completed)
                    {
                        // The record is deleted when no SuspendedTime was ever set or it is more
                        // than 24 hours old. CreateExecPlan sets SuspendedTime to
                        // DateTime.MaxValue, which makes the age negative, so such an entry keeps
                        // its record.
                        if (context.ExecutionState == ExecutionPlanState.Aborted && !context.OperationFlags.HasFlag(OperationFlags.Immediate) && (context.SuspendedTime.IsDefault() || DateTime.UtcNow - context.SuspendedTime > AbortedOperationCleanupAge))
                        {
                            var deleted = stateStore.DeleteRecord("Queue", context.OperationId.AsString(false));
                            Logger.TraceSource.Information($"Delete aborted record {context.OperationId} result: {deleted}");
                        }

                        Logger.TraceSource.Information($"Removing queued item due to completed state. OperationId: {context.OperationId}, state: {context.ExecutionState}");
                        queue.Remove(context);
                        // break restarts the foreach over a fresh snapshot; continuing the old
                        // snapshot would still see the removed entry.
                        resetLoop = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies deferral limits from the manifest's "Policy" record into a new context. Returns
        /// true only when an exit-code list longer than two characters is present; otherwise the
        /// context's deferral fields stay untouched.
        /// </summary>
        private bool PopulateInstallDeferralSettings(OperationContext context)
        {
            // On an open failure there is no record to dispose, so the method returns before the
            // using block.
            if (!stateStore.OpenRecord("Policy", context.ManifestId.AsString(false), readOnly: true, create: true, out var iPolicyRecord))
            {
                Logger.TraceSource.Information($"Could not find deferral options for {context.ManifestId}");
                return false;
            }

            using (iPolicyRecord)
            {
                // value?.Length is null for a null string, which compares as false, so a null
                // value counts like a short one.
                if (iPolicyRecord.GetValue<string>("AppDeferrals.ExitCodes", out var value) &&
                    value?.Length > 2)
                {
                    // The current deferral count always restarts at zero for a new operation.
                    // Limit and interval default to 0 when the keys are absent.
                    context.DeferralCurrentCount = 0u;
                    context.DeferralLimit = iPolicyRecord.GetValue<uint>("AppDeferrals.MaxDeferralCount", 0u);
                    context.DeferralInterval = iPolicyRecord.GetValue<uint>("AppDeferrals.Interval", 0u);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Synchronous wrapper that blocks the calling thread until GetNextOperationAsync
        /// completes, then splits its tuple into out parameters.
        /// </summary>
        public bool GetNextOperation(out IExecutionPlan executionPlan, out OperationContext context)
        {
            // ConfigureAwait(false) keeps the async continuations off the caller's synchronisation
            // context, which helps avoid a deadlock while this thread blocks on the result.
            var (result, iExecutionPlan, operationContext) = GetNextOperationAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            executionPlan = iExecutionPlan;
            context = operationContext;
            return result;
        }

        /// <summary>
        /// Loops until it can return a runnable plan (true) or must give up (false). Each pass
        /// reloads and filters the queue, tries entries in comparer order, then waits for the quit
        /// event, the sync event or the earliest wake hint. The returned context is the last one
        /// examined even when the result is false.
        /// </summary>
        public async Task<(bool, IExecutionPlan, OperationContext)> GetNextOperationAsync()
        {
            Logger.TraceSource.Information("Retrieving next operation.");
            OperationContext context = null;
            IExecutionPlan executionPlan = null;
            try
            {
                int wakeup;
                int nextWakeup;
                List<OperationContext> operationContexts;
                int result;
                do
                {
                    // Resetting before the queue is read means a signal from a save that happens
                    // after this read stays set and ends the coming wait at once, so the new entry
                    // is not missed.
                    GetSyncEvent()?.Reset();

                    // -1 means no timeout, so with no positive hint the wait lasts until an event
                    // is signalled.
                    wakeup = -1;
                    nextWakeup = -1;

                    // Read with write access and reloaded on every pass, so entries added or
                    // changed since the last pass are seen.
                    operationContexts = GetOperationContexts().ToList();
                    if (!operationContexts.IsNullOrEmpty())
                    {
                        // Filtering runs before sorting so that refreshed service windows take
                        // part in the order.
                        UpdateAndFilterOperationQueue(operationContexts);
                        if (!operationContexts.IsNullOrEmpty())
                        {
                            operationContexts.Sort(new OperationContextComparer());
                        }
                    }

                    Logger.TraceSource.Information($"Queue loaded. Size = {operationContexts.Count}");
                    // Tries entries in sorted order. Each skipped entry is removed and only
                    // contributes its wake hint.
                    while (!operationContexts.IsNullOrEmpty())
                    {
                        context = operationContexts.First();
                        // On success the plan is already attached to the context and saved, so it
                        // can be returned as is.
                        if (CreateExecPlan(context, out executionPlan, out wakeup, out var isOperationPending2))
                        {
                            operationContexts.Remove(context);
                            Logger.TraceSource.Information($"Returning next operation. Operation Id = {context.OperationId}, App = {context.ManifestId}");
                            return (true, executionPlan, context);
                        }

                        // Keeps the smallest positive hint. Example: hints 0, 5000 and 2000 give
                        // nextWakeup 2000; zero or negative hints are ignored.
                        if (wakeup > 0) nextWakeup = nextWakeup < 0 ? wakeup : Math.Min(wakeup, nextWakeup);
                        // A pending retry or deferral wait blocks every later entry for this pass,
                        // so the wait covers only hints gathered so far.
                        if (isOperationPending2)
                        {
                            Logger.TraceSource.Information($"Wait for suspended operation {context.OperationId} to complete before processing other operations. WaitTime = {wakeup} ms");
                            break;
                        }

                        Logger.TraceSource.Information($"Skip operation {context.OperationId} for app {context.ManifestId} that is currently {(context.IsSuspended ? "suspended" : "not ready to run")}.. Continue to next.  WaitTime = {wakeup}");
                        // Removing the head makes First() pick the next entry on the following
                        // iteration.
                        operationContexts.Remove(context);
                    }

                    // With no sink installed, the queue always waits.
                    if (_eventSink != null)
                    {
                        Logger.TraceSource.Information($"Checking CanWait. App = {context?.ManifestId}");
                        // The sink can refuse to wait for nextWakeup ms; the method then returns
                        // false with a null plan instead of blocking.
                        if (!_eventSink.CanWait(context, ExecutionPlanEventId.Wait, nextWakeup))
                        {
                            Logger.TraceSource.Information($"Returning FALSE, not waiting for {nextWakeup}ms. App = {context?.ManifestId}");
                            executionPlan = null;
                            return (false, executionPlan, context);
                        }
                    }

                    Logger.TraceSource.Information($"Waiting for sync event or until {nextWakeup}ms have elapsed. App = {context?.ManifestId}");
                    // Quit is always index 0. The sync event is left out when the
                    // DisableDeploymentQueue flag is set or the handle is null, so then only quit
                    // or a timeout can end the wait.
                    WaitHandle[] waitHandles =
                    [
                        GetQuitEvent(), SfdFlags.HasFlag("DisableDeploymentQueue") ? null : GetSyncEvent()
                    ];
                    // Nulls are removed before waiting, so a missing sync event never reaches the
                    // wait. nextWakeup -1 waits without limit.
                    result = await waitHandles.Where(
                            e => e != null)
                        .ToArray()
                        .WaitAnyAsync(nextWakeup)
                        .ConfigureAwait(false);

                    // A timeout or the sync event (index above 0) starts a new pass. Index 0, the
                    // quit event, ends the loop.
                    var resultMessage = result == WaitHandle.WaitTimeout ? "Timed out" : $"{result}";
                    Logger.TraceSource.Information("WaitForMultipleObjects returned: " + resultMessage);
                } while (result == WaitHandle.WaitTimeout || result > 0);
            }
            catch (Exception exc)
            {
                Logger.TraceSource.Error(exc);
            }

            // Reached when the quit event fires or an exception is caught, and both return false
            // with a null plan.
            Logger.TraceSource.Error("Failed");
            executionPlan = null;
            return (false, executionPlan, context);
        }

        /// <summary>
        /// Decides whether one queued entry may run now and, if so, builds or restores its plan. On
        /// false, wakeHintMs gives the milliseconds until it may be ready, or 0 for none. pending
        /// is true only for a retry or deferral wait that still has more than a second left.
        /// </summary>
        public bool CreateExecPlan(OperationContext context, out IExecutionPlan executionPlan, out int wakeHintMs, out bool pending)
        {
            executionPlan = null;
            wakeHintMs = 0;
            pending = false;
            if (context == null)
            {
                Logger.TraceSource.Error("Invalid Arg");
                return false;
            }

            Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId}");
            // Relies on the state enum ordering Aborted and every later value last, so all
            // finished states are rejected by one comparison.
            if (context.ExecutionState >= ExecutionPlanState.Aborted)
            {
                Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} Plan aborted");
                return false;
            }

            if (context.OperationType is not (OperationType.Install or OperationType.Uninstall or OperationType.Detect))
            {
                Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} Operation type {context.OperationType} not install/uninstall/detect");
                return false;
            }

            // Stays null unless GetUserOrProcessSid supplies a token for the requested user.
            SafeAccessTokenHandle accessToken = null;
            if (context.IsSuspended)
            {
                Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} is suspended, pendingState: {context.SuspendState}");
                DateTime now = DateTime.UtcNow;
                // A network wait gives no hint, so the entry is retried only when some other hint
                // or a signal wakes the loop.
                if (context.SuspendState == PendingState.NetworkWait)
                {
                    if (!Network.GetIsNetworkAvailable())
                    {
                        Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} waiting for network connectivity.");
                        return false;
                    }
                }
                else if (context.SuspendState == PendingState.AppRetryWait ||
                         context.SuspendState == PendingState.AppDeferralWait)
                {
                    // A retry or deferral wait with no wake time can never resume, so it is
                    // refused without a hint.
                    if (context.WakeTime.IsDefault())
                    {
                        Logger.TraceSource.Error($"App {context.ManifestId}, OperationId {context.OperationId} is suspended but does not have a wake time.");
                        return false;
                    }

                    // Waits of one second or less count as done, and the entry resumes now instead
                    // of scheduling a near-zero timer.
                    if (now < context.WakeTime)
                    {
                        TimeSpan waitTime = context.WakeTime - now;
                        if (waitTime.TotalSeconds > 1.0)
                        {
                            Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} is suspended and is not ready to resume.");
                            waitTime = context.WakeTime - now;
                            var milliseconds = waitTime.TotalMilliseconds;
                            // The hint is capped at one hour. Example: a wake time 90 minutes away
                            // gives 5,400,000 ms, cut to 3,600,000, so the queue rechecks after an
                            // hour.
                            wakeHintMs = milliseconds >= 3600000.0 ? 3600000 : (int)milliseconds;
                            Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} Wait time is {wakeHintMs}ms");
                            // Assigns pending = true, then evaluates to false; this is the only
                            // path that reports pending.
                            return (pending = true) && false;
                        }
                    }

                    Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} is ready to resume.");
                }
                else if (context.SuspendState == PendingState.RebootWait)
                {
                    // The entry stays blocked until the machine has booted after the moment it was
                    // suspended.
                    var lastReboot = sys.GetBootTime();
                    if (lastReboot < context.SuspendedTime)
                    {
                        Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} is suspended pending a reboot. Last reboot: {lastReboot}, suspend time: {context.SuspendedTime}");
                        return false;
                    }

                    Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} is ready to resume. Last reboot: {lastReboot}, suspend time: {context.SuspendedTime}");
                }
                else if (context.SuspendState == PendingState.ServicePolicyWait)
                {
                    // Compares local time with the service window, unlike the UTC times used for
                    // wake times. If the window has already passed, the hint is negative and
                    // GetNextOperationAsync ignores it.
                    var currentTime = DateTime.Now;
                    if (!(context.ExecutionStartTime <= currentTime && currentTime < context.ExecutionEndTime))
                    {
                        // Example: a window starting in 10 minutes gives a hint of 600,000 ms, so
                        // the loop wakes when the window opens.
                        var waitTime = context.ExecutionStartTime - currentTime;
                        var milliseconds = waitTime.TotalMilliseconds;
                        wakeHintMs = (int)milliseconds;
                        Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} is suspended due to service-hours policy. Wait duration is {wakeHintMs}ms");
                        return false;
                    }
                }
                else if (context.SuspendState == PendingState.DeferralCountWait && context.WakeTime > now)
                {
                    // Unlike a retry wait, this hint is uncapped and does not set pending, so
                    // later entries can still run meanwhile.
                    var waitTime = context.WakeTime - now;
                    var milliseconds = waitTime.TotalMilliseconds;
                    wakeHintMs = (int)milliseconds;
                    Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} is suspended due to app deferral policy. Wait duration is {wakeHintMs}ms");
                    return false;
                }
            }

            // Resolves the account the operation runs as from the stored UserSid; failure leaves
            // the entry queued but not runnable.
            SecurityIdentifier requestedUserSid = null;
            if (!windowsIdentity.GetUserOrProcessSid(context.UserSid, ref requestedUserSid, ref accessToken))
            {
                Logger.TraceSource.Error($"OperationId {context.OperationId} Unable to GetUserOrProcessSid({context.UserSid}).");
                return false;
            }

            // Deployment services are created before the plan, which receives the context and this
            // queue as its callback.
            context.CreateDeploymentServices(accessToken);
            // Detect operations get a DetectionPlan; Install and Uninstall get a DeploymentPlan.
            // Both share the same execution factory.
            AppPlan operationAppPlan = context.OperationType == OperationType.Detect
                ? new DetectionPlan(context.ManifestId, context.OperationType, context, this, deploymentObjectCache)
                {
                    ExecutionFactory = _executionFactory
                }
                :
                new DeploymentPlan(context.ManifestId, context.OperationType, context, this, deploymentObjectCache)
                {
                    ExecutionFactory = _executionFactory
                };

            // A saved plan means the operation ran before and is resumed from that state instead
            // of starting over.
            if (context.GetSerializedPlan(out var serializedData))
            {
                Logger.TraceSource.Information($"{context.ManifestId} Existing deployment or detection plan");
                if (!operationAppPlan.Deserialize(serializedData))
                {
                    Logger.TraceSource.Error($"{context.ManifestId} Deserialize failed.");
                    return false;
                }

                // A restored plan that already finished means the context's state is out of date.
                // Copying the plan's state and saving lets the next filtering pass remove the
                // entry.
                if (operationAppPlan.IsAborted() || operationAppPlan.IsCompleted())
                {
                    Logger.TraceSource.Error($"{context.ManifestId} ExecutionState {context.ExecutionState} not in sync with OperationContext {operationAppPlan.GetState()}.");
                    context.ExecutionState = operationAppPlan.GetState();
                    context.Save();
                    return false;
                }
            }
            else
            {
                Logger.TraceSource.Information($"{context.ManifestId} - type: {context.OperationType} Initialize new deployment plan");
            }

            Logger.TraceSource.Information($"App {context.ManifestId}, OperationId {context.OperationId} Creating DeploymentServices.");
            // Resuming clears every suspension marker on the context and its dependencies and
            // saves it, so a later reload does not treat the entry as suspended again.
            context.SetExecutionPlan(operationAppPlan);
            executionPlan = operationAppPlan;
            // Setting SuspendedTime and WakeTime to MaxValue means there is no pending timestamp.
            // It also keeps an aborted entry's record from meeting the 24-hour cleanup age.
            context.SuspendState = PendingState.None;
            context.SuspendedTime = DateTime.MaxValue;
            context.WakeTime = DateTime.MaxValue;
            foreach (var dependency in context.Dependencies)
            {
                dependency.SuspendState = PendingState.None;
            }
            // Only this success path and the state-sync path above save the context, so refreshed
            // service windows on entries that cannot run are kept in memory only.
            context.Save();
            return true;
        }

        /// <summary>
        /// No-op by default; subclasses override it to receive progress reports.
        /// </summary>
        public virtual void OnDownloadProgress(IExecutionPlan executionPlan, Guid contentId, long bytesTransferred, long bytesTotal, global::EvteTo.Hub.HubApi.Apps.SourceType sourceType, string sourceUrl)
        {
        }

        /// <summary>
        /// Set once by Dispose(bool); repeated Dispose calls do nothing.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Standard dispose pattern; only the quit event is released here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    _quitEvent?.Dispose();
                }

                IsDisposed = true;
            }
        }

        /// <summary>
        /// Runs the managed-disposal path of Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
