/*
 * Drives one deployment manifest and any dependencies it pulls in through a phased state machine,
 * keeping one DeploymentStateObject per state id in a concurrent dictionary. Subclasses implement
 * EvaluateStateAsync, which calls helpers such as HandleDownloadAsync: each helper marks a phase
 * Required, enqueues an execution item and returns true to mean work is pending. When an execution
 * ends, OnAfterExecutionAsync writes Done or Aborted into that phase, informs the callback and
 * calls EvaluateStateAsync again, so control alternates between evaluation and execution until
 * CompleteStateAsync finishes the state. A dependency is a child entry whose ParentStateId points
 * at its parent, and finishing it re-evaluates the parent. Serialize and Deserialize persist the
 * target state and every entry, resetting in-flight phases so ResumeAsync re-queues them.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Interop.Windows;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment;

/// <summary>
/// Base class for consumption plans.
/// </summary>
public abstract class AppPlan : ExecutionPlan
{
   /// <summary>
   /// Owning class name for debug & logging.
   /// </summary>
   protected readonly string           className;
   /// <summary>
   /// Logging interface.
   /// </summary>
   protected readonly IDeploymentLogger logger;
   /// <summary>
   /// A thread-safe deployment state dictionary for all deployments in this application.
   /// </summary>
   protected readonly ConcurrentDictionary<Guid, DeploymentStateObject> stateContexts;
   /// <summary>
   /// The state being driven towards by this plan.
   /// </summary>
   protected State targetDeployState;
   /// <summary>
   /// The object cache for downloaded manifests
   /// </summary>
   protected readonly IDeploymentObjectCache deploymentObjectCache;

   /// <summary>
   /// consume an event.
   /// </summary>
   /// <param name="stateId">State ID</param>
   public abstract Task EvaluateStateAsync(Guid stateId);
   /// <summary>
   /// A consumption plan by definition is an execution pipeline that lasts until completion.
   /// </summary>
   /// <param name="className">Owning class name for debug & logging</param>
   /// <param name="manifestId">DM ID Associated with this task.</param>
   /// <param name="operation">Deployment operation type</param>
   /// <param name="services">Service collection in this process.</param>
   /// <param name="executionPlanCallback">Callback interface.</param>
   /// <param name="deploymentObjectCache">Deployment object cache</param>
   public AppPlan(string                 className,
                  Guid                   manifestId,
                  OperationType          operation,
                  IServiceProvider       services,
                  IExecutionPlanCallback executionPlanCallback,
                  IDeploymentObjectCache deploymentObjectCache) : base(manifestId, services, executionPlanCallback)
   {
      this.className = className;
      Logger.TraceSource.Information($"DeploymentManifestId: {manifestId}");
      // Install drives toward Done and every other operation drives toward Aborted;
      // IsDeploymentNeeded picks its rule from this value.
      targetDeployState = operation == OperationType.Install ? State.Done : State.Aborted;
      stateContexts = new ConcurrentDictionary<Guid, DeploymentStateObject>();
      this.deploymentObjectCache = deploymentObjectCache;

      // When services is null or the lookup fails, logger stays null: Log guards it with ?., and
      // the state objects are built with the null logger.
      if (services == null || !services.GetService<IDeploymentLogger>(out logger))
      {
         Logger.TraceSource.Error("GetService<ILogger> failed.");
      }

      // Seeds the root entry under a fresh random key, not under manifestId. ResumeAsync
      // recognises it as a root because RootDeploymentId equals DeploymentId. State 0u starts
      // every packed phase at its zero value. DependencyIndex ushort.MaxValue means no dependency
      // is in progress, and NextDependency reads it as "before the first".
      stateContexts.TryAdd(
            Guid.NewGuid(),
            new DeploymentStateObject(logger)
            {
                  DeploymentId              = manifestId,
                  IsDependencyCountingAllowed = true,
                  RootDeploymentId          = manifestId,
                  State                     = 0u,
                  DependencyIndex           = ushort.MaxValue,
                  DependencyDeploymentId    = Guid.Empty
            });
   }

   /// <summary>
   /// Evaluate requirements
   /// </summary>
   protected async Task<bool> HandleRequirementsEvaluationAsync(DeploymentStateObject stateContext, Guid stateId)
   {
      // Returns true when this phase has taken over, by queuing work, waiting on it or failing the
      // state, so the caller must stop evaluating. Returns false once requirements are Done or in
      // any other state, so evaluation goes on to later phases. All phase helpers here follow the
      // same RetrieveRequired, Required, Aborted ladder.
      if (StateExtensions.GetState(DeploymentState.Requirements, stateContext.State) == State.RetrieveRequired)
      {
         // Required is set before enqueueing, so an evaluation that arrives before the execution
         // ends takes the waiting branch and does not enqueue a second execution.
         stateContext.SetState(stateId, DeploymentState.Requirements, State.Required, false);

         // The context carries the phase. OnAfterExecutionAsync reads it back through GetState()
         // to know which phase receives Done or Aborted.
         EnqueueNextExecution(
               ExecutionGuids.ConditionEvalExecution,
               stateId,
               stateContext.DeploymentId,
               stateContext.RootDeploymentId,
               0u,
               ExecutionRecordContextExtensions.CreateContext(DeploymentState.Requirements));

         return true;
      }

      if (StateExtensions.GetState(DeploymentState.Requirements, stateContext.State) == State.Required)
      {
         Log(stateId, stateContext.DeploymentId, "Waiting for RequirementsEvaluation to complete");
         return true;
      }

      if (StateExtensions.GetState(DeploymentState.Requirements, stateContext.State) == State.Aborted)
      {
         // A failed requirements check ends this state with failure. For a dependency,
         // CompleteStateAsync hands that result to the parent instead of aborting the plan.
         await CompleteStateAsync(stateId, false, "Requirements evaluation was not successful.")
               .SuppressContextFlow();
         return true;
      }

      return false;
   }

   private async Task<bool> HandlePreDownloadAsync(DeploymentStateObject state, Guid stateId)
   {
       // This is the only pre-download step, so its true or false passes straight to
       // HandleDownloadAsync.
       return await HandleRequirementsEvaluationAsync(state, stateId).SuppressContextFlow();
   }

   private async Task<bool> HandlePostDownloadAsync(DeploymentStateObject stateContext, Guid stateId)
   {
      // A state with a parent id is a dependency. Its install count comes from the per-manifest
      // dependency query, not from the plan-wide one.
      bool isDependency = !stateContext.ParentStateId.IsEmpty();
      uint installCount = GetInstallCount(stateContext.DeploymentId, isDependency);

      // When no deployment is needed, the transform is skipped and false lets the caller go on,
      // with PostDownload left untouched.
      if (!IsDeploymentNeeded(stateContext.State, installCount))
      {
         Log(stateId, stateContext.DeploymentId, "TransformCache not needed");
         return false;
      }

      // Same ladder as requirements: start TransformCache, wait while it is Required, and fail the
      // state when it is Aborted.
      if (StateExtensions.GetState(DeploymentState.PostDownload, stateContext.State) == State.RetrieveRequired)
      {
         stateContext.SetState(stateId, DeploymentState.PostDownload, State.Required, false);

         EnqueueNextExecution(
               ExecutionGuids.TransformCacheExecution,
               stateId,
               stateContext.DeploymentId,
               stateContext.RootDeploymentId,
               0u,
               ExecutionRecordContextExtensions.CreateContext(DeploymentState.PostDownload));

         return true;
      }

      if (StateExtensions.GetState(DeploymentState.PostDownload, stateContext.State) == State.Required)
      {
         Log(stateId, stateContext.DeploymentId, "Waiting for TransformCache to complete");
         return true;
      }

      if (StateExtensions.GetState(DeploymentState.PostDownload, stateContext.State) == State.Aborted)
      {
         await CompleteStateAsync(stateId, false, "Failed to transform contents.").SuppressContextFlow();
         return true;
      }

      return false;
   }

   /// <summary>
   /// Handle the download phase of deployment execution
   /// </summary>
   /// <param name="stateContext">Deployment state object</param>
   /// <param name="stateId">State ID</param>
   /// <returns>Task</returns>
   protected async Task<bool> HandleDownloadAsync(DeploymentStateObject stateContext, Guid stateId)
   {
      // Requirements must settle before any cache or download logic runs. True means they queued
      // work, are waiting, or already completed the state.
      if (await HandlePreDownloadAsync(stateContext, stateId).SuppressContextFlow())
      {
         return true;
      }

      // Outstanding and failed phases are checked first, so the start conditions below only run
      // when no execution is in flight.
      if (StateExtensions.GetState(DeploymentState.SanitizeCache, stateContext.State) == State.Required)
      {
         Log(stateId, stateContext.DeploymentId, "Waiting for SanitizeCache to complete");
         return true;
      }

      if (StateExtensions.GetState(DeploymentState.SanitizeCache, stateContext.State) == State.Aborted)
      {
         await CompleteStateAsync(stateId, false, "Failed to sanitize the cache directory.").SuppressContextFlow();
         return true;
      }

      if (StateExtensions.GetState(DeploymentState.CacheConsistency, stateContext.State) == State.Required)
      {
         Log(stateId, stateContext.DeploymentId, "Waiting for CacheConsistency to complete");
         return true;
      }

      if (StateExtensions.GetState(DeploymentState.DownloadContent, stateContext.State) == State.Required)
      {
         Log(stateId, stateContext.DeploymentId, "Waiting for DownloadContent to complete");
         return true;
      }

      if (StateExtensions.GetState(DeploymentState.DownloadContent, stateContext.State) == State.Aborted)
      {
         await CompleteStateAsync(stateId, false, "Failed to download contents.").SuppressContextFlow();
         return true;
      }

      // Fresh start: nothing has been downloaded, sanitised or checked yet.
      bool triggerCacheConsistencyCheck =
            StateExtensions.GetState(DeploymentState.DownloadContent, stateContext.State)  == State.RetrieveRequired &&
            StateExtensions.GetState(DeploymentState.SanitizeCache, stateContext.State)    == State.RetrieveRequired &&
            StateExtensions.GetState(DeploymentState.CacheConsistency, stateContext.State) == State.RetrieveRequired;

      // Right after a download: content is Done, and the download branch has reset SanitizeCache
      // to RetrieveRequired, so the cache is sanitised and checked again.
      bool sanityCheckPassed =
            StateExtensions.GetState(DeploymentState.DownloadContent, stateContext.State) == State.Done &&
            StateExtensions.GetState(DeploymentState.SanitizeCache, stateContext.State)   == State.RetrieveRequired;

      // Only before PostDownload starts. CacheConsistency is reset to RetrieveRequired so the
      // check runs again after this sanitise. Trace: all RetrieveRequired, then sanitise; sanitise
      // Done, then check; check Aborted with nothing downloaded, then download; download Done,
      // then sanitise and check again.
      if (StateExtensions.GetState(DeploymentState.PostDownload, stateContext.State) == State.RetrieveRequired &&
          (triggerCacheConsistencyCheck || sanityCheckPassed))
      {
         stateContext.SetState(stateId, DeploymentState.SanitizeCache, State.Required, false);
         stateContext.SetState(stateId, DeploymentState.CacheConsistency, State.RetrieveRequired, false);

         EnqueueNextExecution(
               ExecutionGuids.SanitizeCacheExecution,
               stateId,
               stateContext.DeploymentId,
               stateContext.RootDeploymentId,
               0u,
               ExecutionRecordContextExtensions.CreateContext(DeploymentState.SanitizeCache));

         return true;
      }

      // Sanitise has finished and the check has not started, so the consistency check is queued
      // next.
      if (StateExtensions.GetState(DeploymentState.SanitizeCache, stateContext.State)    == State.Done &&
          StateExtensions.GetState(DeploymentState.CacheConsistency, stateContext.State) == State.RetrieveRequired)
      {
         stateContext.SetState(stateId, DeploymentState.CacheConsistency, State.Required, false);

         EnqueueNextExecution(
               ExecutionGuids.CacheConsistencyExecution,
               stateId,
               stateContext.DeploymentId,
               stateContext.RootDeploymentId,
               0u,
               ExecutionRecordContextExtensions.CreateContext(DeploymentState.CacheConsistency));

         return true;
      }

      // Every outcome of the consistency check returns here except Done. Done goes on to
      // post-download.
      switch (StateExtensions.GetState(DeploymentState.CacheConsistency, stateContext.State))
      {
            case State.Required:
            {
               Log(stateId, stateContext.DeploymentId, "Waiting for CacheConsistency to complete");
               return true;
            }

            case State.Aborted:
            {
               // The cache mismatched and nothing has been downloaded yet, so a download is tried
               // if the callback allows it.
               if (StateExtensions.GetState(DeploymentState.DownloadContent, stateContext.State) == State.RetrieveRequired)
               {
                  if (IsDownloadAllowed(stateContext.DeploymentId))
                  {
                     stateContext.SetState(stateId, DeploymentState.DownloadContent, State.Required, false);
                     // SanitizeCache is reset so that, once the download is Done, the
                     // sanityCheckPassed path sanitises and checks again.
                     stateContext.SetState(stateId, DeploymentState.SanitizeCache, State.RetrieveRequired, false);

                     EnqueueNextExecution(
                           ExecutionGuids.DownloadExecution,
                           stateId,
                           stateContext.DeploymentId,
                           stateContext.RootDeploymentId,
                           0u,
                           ExecutionRecordContextExtensions.CreateContext(DeploymentState.DownloadContent));

                     return true;
                  }

                  // Download is refused but the plan is suspended, so the state is left unchanged
                  // and waits. It does not fail.
                  if (IsSuspended())
                  {
                     Log(stateId, stateContext.DeploymentId, "Deployment suspended. Network down.");
                     return true;
                  }

                  Log(stateId, stateContext.DeploymentId, "Network down.");
               }

               // With DownloadContent Done, freshly downloaded content still failed the check.
               // Otherwise the cache mismatched and no download replaced it, for example because
               // downloading was refused and the plan was not suspended.
               if (StateExtensions.GetState(DeploymentState.DownloadContent, stateContext.State) == State.Done)
               {
                  await CompleteStateAsync(
                        stateId,
                        false,
                        "Downloaded content differs from Content Manifest.").SuppressContextFlow();
               }
               else
               {
                  await CompleteStateAsync(stateId, false, "Cached content differs from Content Manifest.").SuppressContextFlow();
               }

               return true;
            }

            // Any other value, such as RetrieveRequired when neither start condition applied
            // (PostDownload already past RetrieveRequired), ends the state as a failure.
            default:
            {
               await CompleteStateAsync(stateId, false, "Unexpected CacheConsistency state").SuppressContextFlow();
               return true;
            }

            case State.Done:
            {
               // When post-download has nothing to do, the break reaches return false and the
               // caller continues with later phases.
               if (await HandlePostDownloadAsync(stateContext, stateId).SuppressContextFlow())
               {
                  return true;
               }
            } break;
      }

      return false;
   }

   /// <summary>
   /// Returns true when the Deployment phase has started yet no phase from Deployment up to, but
   /// not including, Timeout is Required, so no execution is pending to wake the state. This relies
   /// on the numeric order of DeploymentState values.
   /// </summary>
   protected bool IsDeploymentStuck(DeploymentStateObject stateContext)
   {
      if (StateExtensions.GetState(DeploymentState.Deployment, stateContext.State) == State.RetrieveRequired)
      {
         return false;
      }

      for (DeploymentState state = DeploymentState.Deployment;
                           state < DeploymentState.Timeout;
                           state++)
      {
         if (StateExtensions.GetState(state, stateContext.State) == State.Required)
         {
            return false;
         }
      }

      return true;
   }

   /// <summary>
   /// Runs once per state: IsComplete turns any later call into a no-op, and an unknown stateId
   /// only logs. The final state reaches the callback first. A dependency then writes Done or
   /// Aborted into the parent's DependencyDeployment slot and re-evaluates the parent. A root
   /// either raises the error and aborts the plan, or completes it.
   /// </summary>
   protected async Task CompleteStateAsync(Guid stateId, bool success, string reason = null)
   {
      if (!stateContexts.TryGetValue(stateId, out var state))
      {
         Logger.TraceSource.Error($"{stateId} not found!");
         return;
      }

      if (state.IsComplete)
      {
         return;
      }

      state.IsComplete = true;
      Logger.TraceSource.Information($"appId: {state.DeploymentId}, stateId: {stateId}, state: {state.State}");
      var callback = GetCallback();

      if (callback != null)
      {
         await callback.OnDeploymentFinalStateAsync(this, state.DeploymentId, state.State).SuppressContextFlow();
      }

      if (!state.ParentStateId.IsEmpty())
      {
         if (!stateContexts.TryGetValue(state.ParentStateId, out var parentState))
         {
            Logger.TraceSource.Warning($"No parent state {state.ParentStateId} found for state {stateId}!");
            // When the parent entry is missing, the callback has already run but the parent is
            // never resumed.
            return;
         }

         parentState.SetState(
               stateId,
               DeploymentState.DependencyDeployment,
               success ? State.Done : State.Aborted,
               true);

         if (!success)
         {
            // For a dependency the error is raised with true and the plan is not aborted here. The
            // parent's evaluation sees Aborted in its dependency slot.
            RaiseError(state.DeploymentId, true, reason);
         }

         Logger.TraceSource.Information($"appId: {state.DeploymentId}, Calling EvaluateState on parent");

         await EvaluateStateAsync(state.ParentStateId).SuppressContextFlow();
      }
      else if (!success)
      {
         RaiseError(state.DeploymentId, false, reason);
         Abort();
      }
      else
      {
         Complete();
      }
   }

   /// <summary>
   /// Records dmId as the dependency in progress, then reuses an existing child for the same
   /// manifest and parent, so repeated evaluations or a resume create no duplicates. FirstOrDefault
   /// yields Guid.Empty when no child exists, and IsEmpty detects it.
   /// </summary>
   protected async Task HandleDependencyAsync(DeploymentStateObject state,
                                              Guid                  stateId,
                                              Guid                  dmId)
   {
      state.DependencyDeploymentId = dmId;
      var matchingDependencyStateId = stateContexts.Where((kv) => kv.Value.DeploymentId == dmId && kv.Value.ParentStateId == stateId).Select((kv) => kv.Key).FirstOrDefault();

      if (matchingDependencyStateId.IsEmpty())
      {
         matchingDependencyStateId = Guid.NewGuid();

         // The new child inherits the root id and the counting flag from its parent. Its
         // ParentStateId lets CompleteStateAsync report back to the parent.
         var stateObject = new DeploymentStateObject(logger)
         {
               DeploymentId              = dmId,
               RootDeploymentId          = state.RootDeploymentId,
               IsDependencyCountingAllowed = state.IsDependencyCountingAllowed,
               DependencyIndex           = ushort.MaxValue,
               ParentStateId             = stateId
         };

         // The Deployment phase starts as RetrieveRequired, so the child counts as not started,
         // for example in IsDeploymentStuck.
         stateObject.SetState(matchingDependencyStateId, DeploymentState.Deployment, State.RetrieveRequired, false);
         stateContexts.TryAdd(matchingDependencyStateId, stateObject);
      }

      await EvaluateStateAsync(matchingDependencyStateId).SuppressContextFlow();
   }

   public static ushort NextDependency(DeploymentManifest dm, ushort dependencyIndex)
   {
      // ushort.MaxValue means "before the first", so the search starts at 0; any other index moves
      // past the current one. With no dependency array, the raw incremented index is returned.
      dependencyIndex = (ushort)(dependencyIndex == ushort.MaxValue ? 0 : dependencyIndex + 1);

      if (dm.Dependencies == null)
      {
         return dependencyIndex;
      }

      // Only dependencies that are AutoInstall or Fatal are counted. When one is found at or after
      // the index, the method returns the index of that match.
      int index = Array.FindIndex(
            dm.Dependencies,
            dependencyIndex,
            (d) => d.AutoInstall || d.Fatal);

      // When nothing further matches, GetDependencyCount() is returned, and callers treat it as
      // the end. Example: [A plain, B AutoInstall, C Fatal]; from MaxValue it finds 1, from 1 it
      // finds 2, and from 2 the search fails and the count is returned.
      if (index == -1)
      {
         return (ushort)dm.GetDependencyCount();
      }

      Logger.TraceSource.Information($"Iterating to next dependency index {index}");
      return (ushort)index;
   }

   private bool OnDownloadFailure(Guid dmId, uint status) {
      // Retry interval and retry count are unpacked from the status. The boolean returned is
      // whether the download may be retried, and it is false when no callback is set.
      deploymentObjectCache.GetContentManifestId(dmId, out Guid contentManifestId);
      return GetCallback()?.OnDownloadFailed(
                  this,
                  dmId,
                  contentManifestId,
                  RetryStatus.GetRetryInterval(status),
                  RetryStatus.GetRetryCount(status)) ?? false;
   }

   /// <summary>
   /// Same retry unpacking as downloads, with the raw status also passed on. No callback means no
   /// retry.
   /// </summary>
   private bool OnExecutionFailure(Guid dmId, uint status) {
      return GetCallback()?.OnExecutionFailed(this,
                                  dmId,
                                  RetryStatus.GetRetryInterval(status),
                                  RetryStatus.GetRetryCount(status),
                                  status) ?? false;
   }

   private bool OnExecutionDeferral(Guid dmId) {
      return GetCallback()?.OnExecutionDeferral(this, dmId) ?? false;
   }

   private bool OnRebootRequired(Guid dmId, bool performReboot) {
      return GetCallback()?.OnRebootRequired(this, dmId, performReboot) ?? false;
   }

   /// <summary>
   /// Every query wrapper below answers false, or zero, when no callback is set, so a plan without
   /// a callback never downloads or retries.
   /// </summary>
   private bool IsDownloadAllowed(Guid dmId) {
      return GetCallback()?.OnQueryCanDownload(this) ?? false;
   }

   protected bool IsUserInstallAllowed(Guid dmId) {
      return GetCallback()?.OnQueryAllowUserInstall(this) ?? false;
   }

   protected bool IsRequiredApp(Guid dmId) {
      return GetCallback()?.OnQueryIsRequiredApp(this) ?? false;
   }

   protected bool IsHideNotifications(Guid dmId)
   {
      return GetCallback()?.OnQueryHideNotifications(this) ?? false;
   }

   /// <summary>
   /// A zero count, whether returned or the default when there is no callback, means zero
   /// references in IsDeploymentNeeded.
   /// </summary>
   protected uint GetInstallCount(Guid dmId, bool isDependency)
   {
      if (isDependency)
      {
         return GetCallback()?.OnQueryDependencyInstallCount(this, dmId) ?? 0u;
      }

      return GetCallback()?.OnQueryInstallCount(this) ?? 0u;
   }

   /// <summary>
   /// Returns true while the Target phase is not done. With a Done target, work is needed only when
   /// Deployment is not Done and the reference count is nonzero: Deployment Done gives false; not
   /// Done with count 1 gives true; count 0 gives false.
   /// </summary>
   protected bool IsDeploymentNeeded(uint state, uint installCount)
   {
      if (!StateExtensions.IsDone(DeploymentState.Target, state))
      {
         return true;
      }

      bool isComplete = StateExtensions.GetState(DeploymentState.Deployment, state) == State.Done;

      if (targetDeployState == State.Done)
      {
         return !isComplete && InstallCountFlags.GetReferenceCount(installCount) != 0u;
      }

      // With an Aborted target, work is needed only when Target and Deployment are both Done and
      // nothing references the deployment. It must also either not be permanent or be flagged
      // assume-managed.
      return StateExtensions.GetState(DeploymentState.Target, state) == State.Done &&
             isComplete &&
             InstallCountFlags.GetReferenceCount(installCount) == 0u &&
             (!InstallCountFlags.IsPermanent(installCount) || InstallCountFlags.IsAssumeManaged(installCount));
   }

   /// <summary>
   /// The caller-info attributes fill method and lineNumber at each call site, so log lines point
   /// at the caller and not at this helper.
   /// </summary>
   public void Log(Guid      stateId,
                   Guid      deploymentId,
                   string    message,
                   [CallerMemberName] string method     = "",
                   [CallerLineNumber] int    lineNumber = 0)
   {
      Logger.TraceSource.Information($"StateId: {stateId}, DeploymentId: {deploymentId}, {message}", className, method, lineNumber);
      // Goes to the trace source always, and to the deployment logger only when the constructor
      // obtained one.
      logger?.Log(LogLevel.Trace, $"{deploymentId}: {message}", className, method, lineNumber);
   }

   /// <summary>
   /// Counts parent hops from stateId to the root. Example: grandchild G, child C, root R; G
   /// reaches C (depth 1), C reaches R (depth 2), R has no parent, so the result is 2. A missing
   /// entry stops the walk at the current depth.
   /// </summary>
   private int GetDepth(Guid stateId)
   {
      int depth = 0;

      while (true)
      {
         if (!stateContexts.TryGetValue(stateId, out var state))
         {
            return depth;
         }

         stateId = state.ParentStateId;

         if (stateId.IsEmpty())
         {
            return depth;
         }

         // Caps the walk at the number of entries, so parent links that form a cycle cannot loop
         // forever.
         if (depth == stateContexts.Count)
         {
            Logger.TraceSource.Warning("{depth} equals _stateContexts.Count!");
            return depth;
         }

         depth++;
      }
   }

   /// <summary>
   /// Initiate or resume processing of this execution plan from the current state.
   /// </summary>
   public override async Task ResumeAsync()
   {
      // The callback is told first, then the base resume runs before any state is evaluated.
      GetCallback()?.OnInitializing(this);

      await base.ResumeAsync().SuppressContextFlow();

      // Enumerating a ConcurrentDictionary tolerates entries that evaluation adds during the loop.
      foreach (var state in stateContexts)
      {
         Logger.TraceSource.Information($"StateId: {state.Key} => DeploymentManifestId: {state.Value.DeploymentId}");

         // Dependencies are skipped here because their parents reach them through
         // HandleDependencyAsync.
         if (state.Value.RootDeploymentId != state.Value.DeploymentId)
         {
            Logger.TraceSource.Information($"StateId: {state.Key} => DeploymentManifestId: {state.Value.DeploymentId} is a dependency. Skip it.");
            continue;
         }

         await EvaluateStateAsync(state.Key).SuppressContextFlow();
      }
   }

   /// <summary>
   /// Execution plan pre-execution callback.
   /// </summary>
   /// <param name="execution">Execution item to be executed.</param>
   public override async Task OnBeforeExecutionAsync(IExecutionItem execution)
   {
      Logger.TraceSource.Verbose($"{Id}: {execution?.GetType().Name}");
      // The base hook runs even for a null execution, before the argument is checked.
      await base.OnBeforeExecutionAsync(execution).SuppressContextFlow();

      if (execution == null)
      {
         Logger.TraceSource.Error("argument: execution");
         return;
      }

      var executionRecord = execution.ExecutionRecord;

      if (!stateContexts.TryGetValue(executionRecord.StateId, out var stateContext))
      {
         Logger.TraceSource.Error($"Unable to find State Id {executionRecord.StateId} in state contexts.");
         return;
      }

      var callback = GetCallback();

      if (callback == null)
      {
         Logger.TraceSource.Warning($"ExecutionPlanCallback is not set");
         return;
      }

      // The callback gets the owning deployment id and its whole packed state before the item
      // runs.
      await callback.OnBeforeExecutionAsync(this, stateContext.DeploymentId, stateContext.State).SuppressContextFlow();
   }

   /// <summary>
   /// Execution plan post-execution callback.
   /// </summary>
   /// <param name="execution">Execution item to be executed.</param>
   /// <param name="allowRollback">Allow rollback of in-process deploy.</param>
   public override async Task OnAfterExecutionAsync(IExecutionItem execution, bool allowRollback = true)
   {
      Logger.TraceSource.Verbose($"{Id}: {execution?.GetType().Name}");

      var callback = GetCallback();

      if (callback == null)
      {
         Logger.TraceSource.Warning($"ExecutionPlanCallback is not set");
      }
      else
      {
         // The callback's answer overrides the caller's allowRollback. Without a callback, the
         // passed value is kept.
         allowRollback = callback.OnQueryAllowRollback(this);
      }

      await base.OnAfterExecutionAsync(execution, allowRollback).SuppressContextFlow();

      if (execution == null)
      {
         Logger.TraceSource.Error("argument: execution");
         return;
      }

      var executionRecord = execution.ExecutionRecord;

      if (!stateContexts.TryGetValue(executionRecord.StateId, out var stateContext))
      {
         Logger.TraceSource.Error($"Unable to find stateId {executionRecord.StateId} in state contexts.");
         return;
      }

      // The record gives the phase and the dependency sub-phase. GetAsyncStatus gives a result
      // code, where nonzero means the run itself failed, along with status flags and success.
      var state = executionRecord.GetState();
      var dependencyState= executionRecord.GetDependencyState();
      uint result = execution.GetAsyncStatus(out uint status, out bool success);

      Logger.TraceSource.Information($"HR: {result}, AppId: {stateContext.DeploymentId}, State: {state}, " +
                    $"DependAppId: {stateContext.DependencyDeploymentId}, DependState: {stateContext.DependencyState}, Complete: {stateContext.IsComplete}");

      // Dependency executions write their sub-phase into the dependency slot, which the trailing
      // true selects. Every other execution updates the main phase.
      if (state == DeploymentState.Dependency)
      {
         stateContext.SetState(
               executionRecord.StateId,
               dependencyState,
               success ? State.Done : State.Aborted,
               true);
      }
      else
      {
         stateContext.SetState(
               executionRecord.StateId,
               state,
               success ? State.Done : State.Aborted);
      }

      // An already completed state gets only a notification and one more evaluation. No retry or
      // failure handling applies.
      if (stateContext.IsComplete)
      {
         if (callback != null)
         {
            await callback.OnAfterExecutionAsync(this, stateContext.DeploymentId, stateContext.State).SuppressContextFlow();
         }

         await EvaluateStateAsync(executionRecord.StateId).SuppressContextFlow();
         return;
      }

      // On cancellation the phase goes back to RetrieveRequired, so the next evaluation
      // re-enqueues it. Nothing is evaluated here, so the phase stays idle until
      // EvaluateStateAsync is called again.
      if (result == Kernel32.ERROR_OPERATION_ABORTED)
      {
         Logger.TraceSource.Information($"State {executionRecord.StateId} resetting state {state} due to cancellaion request.");
         stateContext.SetState(executionRecord.StateId, state, State.RetrieveRequired);

         if (callback != null)
         {
            await callback.OnAfterExecutionAsync(this, stateContext.DeploymentId, stateContext.State).SuppressContextFlow();
         }

         return;
      }

      // While a dependency is in progress, the callback also hears about that dependency's
      // manifest and dependency state.
      if (stateContext.DependencyDeploymentId != Guid.Empty && callback != null)
      {
         await callback.OnAfterExecutionAsync(this, stateContext.DependencyDeploymentId, stateContext.DependencyState).SuppressContextFlow();
      }

      // A nonzero result fails the whole state, with the Win32 message text for that code as the
      // reason.
      if (result != 0)
      {
         if (callback != null)
         {
            await callback.OnAfterExecutionAsync(this, stateContext.DeploymentId, stateContext.State).SuppressContextFlow();
         }

         await CompleteStateAsync(
                     executionRecord.StateId,
                     false,
                     $"{state} failure: {Kernel32.GetWin32ErrorMessage((int)result)}").SuppressContextFlow();
         return;
      }

      // A failure with a zero result can be retried for downloads and executions. RetrieveRequired
      // makes the next evaluation re-enqueue the phase, and Aborted makes the phase helpers fail
      // the state.
      if (!success)
      {
         if (state == DeploymentState.DownloadContent)
         {
            bool allowRetry = OnDownloadFailure(stateContext.DeploymentId, status);
            stateContext.SetState(
                  executionRecord.StateId,
                  state,
                  allowRetry ? State.RetrieveRequired : State.Aborted);

            if (callback != null)
            {
               await callback.OnAfterExecutionAsync(this, stateContext.DeploymentId, stateContext.State).SuppressContextFlow();
            }

            await EvaluateStateAsync(executionRecord.StateId).SuppressContextFlow();
            return;
         }

         if (state == DeploymentState.Execution)
         {
            // A deferred execution asks the deferral callback; any other failure asks the failure
            // callback with retry data. In both cases the answer decides whether a retry is
            // allowed.
            bool allowRetry = ExecutionStatusExtensions.IsIn(ExecutionStatus.Deferred, status)
                             ? OnExecutionDeferral(stateContext.DeploymentId)
                             : OnExecutionFailure(stateContext.DeploymentId, status);

            stateContext.SetState(
                  executionRecord.StateId,
                  state,
                  allowRetry ? State.RetrieveRequired : State.Aborted);

            if (callback != null)
            {
               await callback.OnAfterExecutionAsync(this, stateContext.DeploymentId, stateContext.State).SuppressContextFlow();
            }

            await EvaluateStateAsync(executionRecord.StateId).SuppressContextFlow();
            return;
         }
      }

      // A failure in any other phase falls through with the Aborted already written above, and
      // evaluation then fails the state.
      if (callback != null)
      {
         await callback.OnAfterExecutionAsync(this, stateContext.DeploymentId, stateContext.State).SuppressContextFlow();
      }

      // A successful execution that reports a reboot asks the callback. InGroupAction decides
      // whether the reboot is performed.
      if (success &&
          state == DeploymentState.Execution &&
          ExecutionStatusExtensions.IsIn(ExecutionStatus.RebootSuccess, status))
      {
         bool performReboot = ExecutionStatusExtensions.IsIn(ExecutionStatus.InGroupAction, status);

         // When the callback accepts the reboot, the method returns without evaluating further, so
         // the state stays where it is.
         if (OnRebootRequired(stateContext.DeploymentId, performReboot))
         {
            Logger.TraceSource.Verbose($"OnRebootRequired {stateContext.DeploymentId}");
            return;
         }
      }

      await EvaluateStateAsync(executionRecord.StateId).SuppressContextFlow();
   }

   /// <summary>
   /// Execution rollback callback.
   /// </summary>
   /// <param name="execution">Execution item for rollback.</param>
   public override void OnAfterRollback(IExecutionItem execution)
   {
      // The base rollback finishes before the callback is notified.
      base.OnAfterRollback(execution);
      GetCallback()?.OnAfterRollback(this);
   }

   /// <summary>
   /// Get execution record.
   /// </summary>
   /// <param name="executionRecord">Execution record</param>
   /// <returns>executionItem.</returns>
   public override IExecutionItem GetExecution(ExecutionRecord executionRecord)
   {
      if (executionRecord != null)
      {
         // The factory turns the persisted record back into a runnable item bound to this plan.
         return ExecutionFactory.GetExecution(this, executionRecord);
      }

      Logger.TraceSource.Error("Null execution record!");
      return null;
   }

   /// <summary>
   /// Deserializing function for deserialization of execution plan.
   /// </summary>
   /// <param name="stream">serialized plan.</param>
   /// <returns>true if successful, otherwise false.</returns>
   public override bool Deserialize(Stream stream)
   {
      // Reads back what Serialize writes: the base data, then 4 bytes of target state, an 8-byte
      // entry count, and for each entry a 16-byte key followed by the state object's own data.
      if (stream == null)
      {
         Logger.TraceSource.Error("stream is null");
         return false;
      }

      if (!base.Deserialize(stream))
      {
         Logger.TraceSource.Error("base Deserialize Failed!");
         return false;
      }

      // One pooled buffer is reused for every fixed-size field, and the finally block returns it
      // to the pool on every path.
      byte[] bytes = ArrayPool<byte>.Shared.Rent(16);

      try
      {
         stream.Read(bytes, 0, 4);
         targetDeployState = (State)BitConverter.ToUInt32(bytes, 0);

         // Clearing replaces the root entry seeded by the constructor with the persisted entries.
         stateContexts.Clear();
         stream.Read(bytes, 0, 8);
         var size = BitConverter.ToUInt64(bytes, 0);

         for (ulong n = 0; n < size; n++)
         {
            stream.Read(bytes, 0, 16);
            Guid stateId = new Guid(bytes);
            DeploymentStateObject stateObject = new DeploymentStateObject(logger);

            if (!stateObject.Deserialize(stream))
            {
               Logger.TraceSource.Error("DeployStateContext Deserialize Failed!");
               return false;
            }

            // A phase that was Required when saved had an execution in flight. Resetting it to
            // RetrieveRequired lets evaluation re-enqueue it. Unlike IsDeploymentStuck, this loop
            // includes Timeout.
            for (DeploymentState s = DeploymentState.Deployment; s <= DeploymentState.Timeout; s++)
            {
               if (StateExtensions.GetState(s, stateObject.State) == State.Required)
               {
                  stateObject.SetState(stateId, s, State.RetrieveRequired);
               }
            }

            // The same reset applies to the two dependency sub-phases, which sit in the dependency
            // slot.
            if (StateExtensions.GetState(DeploymentState.DependencyDeployment, stateObject.DependencyState) == State.Required)
            {
               stateObject.SetState(stateId, DeploymentState.DependencyDeployment, State.RetrieveRequired, true);
            }

            if (StateExtensions.GetState(DeploymentState.DependencyExecution, stateObject.DependencyState) == State.Required)
            {
               stateObject.SetState(stateId, DeploymentState.DependencyExecution, State.RetrieveRequired, true);
            }

            // Clearing the flag lets CompleteStateAsync finish restored entries again.
            stateObject.IsComplete = false;
            stateContexts.TryAdd(stateId, stateObject);
         }

         return true;
      }
      catch (Exception e)
      {
         Logger.TraceSource.Error(e);
         return false;
      }
      finally
      {
         ArrayPool<byte>.Shared.Return(bytes);
      }
   }

   /// <summary>
   /// Serializing function to serialize execution plan for persistence.
   /// </summary>
   /// <param name="stream">Stream to where plan will be serializes.</param>
   /// <returns>true if successful, otherwise false.</returns>
   protected override bool Serialize(System.IO.Stream stream)
   {
      // The base plan is written first, matching the read order in Deserialize.
      if (stream == null)
      {
         Logger.TraceSource.Error("stream is null.");
         return false;
      }

      if (!base.Serialize(stream))
      {
         Logger.TraceSource.Error("base Serialize Failed!");
         return false;
      }

      try
      {
         // Both sides use BitConverter, so fields are stored in the machine's byte order.
         stream.Write(System.BitConverter.GetBytes((uint)targetDeployState), 0, 4);
         stream.Write(System.BitConverter.GetBytes((ulong)stateContexts.Count), 0, 8);

         foreach (var state in stateContexts)
         {
            // ToByteArray gives the 16 bytes that Deserialize rebuilds through new Guid(bytes).
            stream.Write(state.Key.ToByteArray(), 0, 16);
            state.Value.Serialize(stream);
         }

         return true;
      }
      catch (Exception e)
      {
         Logger.TraceSource.Error(e);
         return false;
      }
   }

   /// <summary>
   /// Uses the state's own DependencyIndex as the loop cursor. The callback syncs the parent, then
   /// each dependency that NextDependency selects, with a zero state. Example: [A plain, B
   /// AutoInstall] with a count of 2 syncs only B, and the cursor goes MaxValue, then 1, then 2,
   /// which stops the loop.
   /// </summary>
   protected async Task InitializeDependenciesAsync(DeploymentStateObject stateContext, DeploymentManifest dm)
   {
      DeploymentManifestDependency dependencyInfo = default;

      if (dm.GetDependencyCount() > 0)
      {
         Logger.TraceSource.Information($"Calling OnEvent DMID {stateContext.DeploymentId} after depends, {stateContext.State}");

         var callback = GetCallback();
         if (callback == null)
         {
            Logger.TraceSource.Warning($"ExecutionPlanCallback is not set");
         }
         else
         {
            await callback.OnSyncContextAsync(this, stateContext.DeploymentId, stateContext.State).ConfigureAwait(false);
         }

         // The dependency slot is cleared before each dependency, so no sub-phase from an earlier
         // one carries over.
         stateContext.DependencyState = 0u;

         stateContext.DependencyIndex = NextDependency(dm, ushort.MaxValue);

         while (stateContext.DependencyIndex < dm.GetDependencyCount())
         {
            Guid dependencyDeploymentId = Guid.Empty;

            // When the info lookup fails, the id stays Guid.Empty and the callback is still synced
            // with that value.
            if (dm.GetDependencyInfo(stateContext.DependencyIndex, ref dependencyInfo))
            {
               dependencyDeploymentId = GuidExtensions.FromString(dependencyInfo.DeploymentManifestId);
            }

            // The index is zero-based, so one is added for a 1-based position in the log.
            Logger.TraceSource.Information($"DMID {stateContext.DeploymentId} - Initializing dependency {stateContext.DependencyIndex + 1} of {dm.GetDependencyCount()}: {dependencyDeploymentId}");

            if (callback != null) {
               await callback.OnSyncContextAsync(this, dependencyDeploymentId, 0u).ConfigureAwait(false);
            }

            stateContext.DependencyState = 0u;
            stateContext.DependencyIndex = NextDependency(dm, stateContext.DependencyIndex);
         }

         // Restores the "no dependency in progress" markers that the constructor and
         // HandleDependencyAsync rely on.
         stateContext.DependencyIndex = ushort.MaxValue;
         stateContext.DependencyDeploymentId = Guid.Empty;
      }
   }
}
