/*
 * Drives a single app install or uninstall as a re-entrant state machine over a packed state word.
 * The plan keeps that word on a DeploymentStateObject in stateContexts. EvaluateStateAsync is
 * written to be called repeatedly for the same state id. Each call reads the sub-states already
 * recorded and moves through the steps whose inputs are ready: first detection, reference
 * counting, requirements, dependencies, download, deployment and final detection. It stops when a
 * step needs a queued execution, is still waiting, or the state completes. Dependencies are
 * visited one per call, with the position kept in DependencyIndex and DependencyState between
 * calls. For uninstalls, dependencies are walked only after final detection, and a failed
 * dependency removal starts a separate rollback state for that dependency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Install and uninstall share this one class. The targetDeployState value set in the
    /// constructor decides which branches of EvaluateStateAsync run and which detection result
    /// counts as success.
    /// </summary>
    public class DeploymentPlan : AppPlan
    {
        public DeploymentPlan(
            Guid manifestId, 
            OperationType operation, 
            IServiceProvider services, 
            IExecutionPlanCallback executionPlanCallback, 
            IDeploymentObjectCache deploymentObjectCache)
            : base(nameof(DeploymentPlan), manifestId, operation, services, executionPlanCallback, deploymentObjectCache)
        {
            // Any operation other than INSTALL is treated as an uninstall. Detection results are
            // later compared directly against this value.
            this.targetDeployState = operation == OperationType.INSTALL ? State.INSTALLED : State.NOT_INSTALLED;
        }

        /// <summary>
        /// Worked example: on the first call for a fresh state every sub-state is IDLE, so READY
        /// goes ACTIVE (after a script download if one is needed), a detection is queued and the
        /// call returns. On a later call, once READY holds INSTALLED or NOT_INSTALLED, the
        /// first-detection callbacks fire and reference counting is queued in that same call.
        /// </summary>
        public override async Task EvaluateStateAsync(Guid stateId)
        {
            if (!IsRunning())
            {
                Logger.TraceSource.Error("Plan is NOT running.  Exiting.");
                return;
            }

            DeploymentStateObject state;
            // Get State, I should not be running if the state is not available!
            if (!stateContexts.TryGetValue(stateId, out state))
            {
                Logger.TraceSource.Error($"StateId {stateId} NOT Found!");
                return;
            }

            DeploymentManifest dm;
            // A missing manifest fails the state through CompleteStateAsync, whereas the two
            // earlier guards only log and leave the state untouched.
            if (!deploymentObjectCache.GetDeploymentManifest(state.DeploymentId, out dm))
            {
                Logger.TraceSource.Error($"Unable to open DMID {state.DeploymentId}");
                await CompleteStateAsync(stateId, false /* failed */, "Deployment Manifest not found").SuppressContextFlow();
                return;
            }
            else
            {
                Logger.TraceSource.Information($"Found Manifest for: {state.DeploymentId}");
            }

            // A non-empty ParentStateId marks this state as a dependency of another state. Such
            // states pass false for the user-install, has-dependencies and required-app
            // reference-count arguments, and never run the dangling-dependency walk.
            bool isDependent = !state.ParentStateId.IsEmpty();
            Logger.TraceSource.Information(
                $"App: {state.DeploymentId}, Depend: {state.DependencyDeploymentId} ({state.DependencyIndex}), Parent: {state.RootDeploymentId}");
            SfdStateExtensions.TraceStates(DeploymentState.FINAL_DETECTION, nameof(EvaluateStateAsync), state.State);

            // Evaluate State
            if (!dm.IsDetectionMethodCondition() && StateExtensions.GetState(DeploymentState.READY, state.State) == State.IDLE)
            {
                Logger.TraceSource.Information("Script based detection, download the scripts first.");
                // Script-based detection needs its scripts before the READY detection can run. A
                // true result from HandleDownloadAsync ends this call with READY still IDLE, so
                // the check is made again on the next call.
                if (await HandleDownloadAsync(state, stateId).SuppressContextFlow())
                    return;
            }

            if (StateExtensions.GetState(DeploymentState.READY, state.State) == State.IDLE)
            {
                state.SetState(stateId, DeploymentState.READY, State.ACTIVE);
                // The fourth argument is 1 when installing and 0 when uninstalling. The context
                // names READY as the step this execution belongs to.
                EnqueueNextExecution(
                    ExecutionGuids.DetectionExecution,
                    stateId,
                    state.DeploymentId,
                    state.RootDeploymentId,
                    (uint)(targetDeployState == State.INSTALLED ? 1 : 0),
                    ExecutionRecordContextExtensions.CreateContext(DeploymentState.READY));
                return;
            }
            else if (StateExtensions.GetState(DeploymentState.REFERENCE_COUNT /* next state */, state.State) == State.IDLE &&
                     StateExtensions.IsDone(DeploymentState.READY, state.State))
            {
                // This branch fires only in the window where READY is done but REFERENCE_COUNT has
                // not started. The block below moves REFERENCE_COUNT to ACTIVE in the same call,
                // so the first-detection callbacks are raised once per state.
                bool isInstalled = StateExtensions.GetState(DeploymentState.READY, state.State) == State.INSTALLED;
                Log(stateId, state.DeploymentId, "FirstDetection - IsInstalled => " + (isInstalled ? "true" : "false"));
                if (!isInstalled)
                    GetCallback()?.OnFirstDetectionFailed(this, state.DeploymentId);
                else
                    GetCallback()?.OnFirstDetectionSucceeded(this, state.DeploymentId, isDependent,
                                                             targetDeployState == State.INSTALLED);
            }

            // Evaluate State
            if (StateExtensions.GetState(DeploymentState.READY, state.State) == State.ACTIVE)
            {
                // Reached when a later call arrives before first detection has produced a result.
                Log(stateId, state.DeploymentId, "Waiting for FirstDetection to complete");
                return;
            }
            
            if (StateExtensions.GetState(DeploymentState.REFERENCE_COUNT, state.State) == State.IDLE)
            {
                state.SetState(stateId, DeploymentState.REFERENCE_COUNT, State.ACTIVE);
                // Stored on the state so that states created later for dependencies, such as the
                // rollback state in HandleDependencyUninstallRollbackAsync, can copy it.
                state.IsDependencyCountingAllowed = IsDependencyCountingAllowed(state, dm);
                // Worked example: a root install with two dependencies passes install=true and
                // has-dependencies=true. The same app evaluated as a dependency passes false for
                // user-install, has-dependencies and required-app, whatever its manifest says.
                EnqueueNextExecution(
                    ExecutionGuids.RefCountEvalExecution,
                    stateId,
                    state.DeploymentId,
                    state.RootDeploymentId,
                    RefCountEvalArguments.GetArgument(
                        targetDeployState == State.INSTALLED,
                        !isDependent && IsUserInstallAllowed(state.DeploymentId),
                        !isDependent && dm.GetDependencyCount() != 0,
                        state.IsDependencyCountingAllowed,
                        !isDependent && IsRequiredApp(state.DeploymentId),
                        IsHideNotifications(state.DeploymentId)),
                    ExecutionRecordContextExtensions.CreateContext(DeploymentState.REFERENCE_COUNT));
                return;
            }

            if (StateExtensions.GetState(DeploymentState.REFERENCE_COUNT, state.State) == State.ACTIVE)
            {
                Log(stateId, state.DeploymentId, "Waiting for CheckReferenceCount to complete");
                return;
            }

            // These two values are computed only once REFERENCE_COUNT is neither IDLE nor ACTIVE,
            // because every earlier path has already returned.
            var installCount = GetInstallCount(state.DeploymentId, isDependent);
            var requiresDeployment = IsDeploymentNeeded(state.State, installCount);

            if (StateExtensions.GetState(DeploymentState.REQUIREMENTS_EVAL, state.State) == State.IDLE)
            {
                // Requirements are evaluated only for an install that still needs deployment.
                // Otherwise the step is marked COMPLETED so it does not stay IDLE. For example, an
                // uninstall, or an install already satisfied by its install count, goes straight
                // past requirements.
                if (targetDeployState == State.NOT_INSTALLED || !requiresDeployment)
                {
                    Log(stateId, state.DeploymentId, "Skipping RequirementsEvaluation");
                    state.SetState(stateId, DeploymentState.REQUIREMENTS_EVAL, State.COMPLETED);
                }
            }

            // Requirements
            if (await HandleRequirementsEvaluationAsync(state, stateId).SuppressContextFlow())
                return;


            // Installs walk their dependencies before downloading and deploying. Uninstalls leave
            // DEPENDENCIES IDLE here and start it only after final detection, at the end of this
            // method.
            if (StateExtensions.GetState(DeploymentState.DEPENDENCIES, state.State) == State.IDLE &&
                targetDeployState == State.INSTALLED)
            {
                state.SetState(stateId, DeploymentState.DEPENDENCIES, State.ACTIVE);
                await InitializeDependenciesAsync(state, dm).ConfigureAwait(false);
            }
            
            if (StateExtensions.GetState(DeploymentState.DEPENDENCIES, state.State) == State.ACTIVE)
            {
                // ushort.MaxValue is the not-started marker for DependencyIndex. The first visit
                // clears DependencyState and lets NextDependency choose the first index to visit.
                if (state.DependencyIndex == ushort.MaxValue)
                {
                    state.DependencyState = (uint)State.IDLE;
                    state.DependencyIndex = NextDependency(dm, state.DependencyIndex);
                }

                // Moving to next dependency
                while (state.DependencyIndex < dm.GetDependencyCount())
                {
                    // Each pass handles one dependency index. A pass either returns (work started,
                    // waiting, or failure) or resets the per-dependency fields and advances, so at
                    // most one dependency is started per call.
                    DeploymentManifestDependency dependency = default;
                    bool isAutoInstall = false;
                    bool isFatal = false;
                    var dependencyDmid = Guid.Empty;
                    
                    // If GetDependencyInfo fails, the defaults leave the entry non-auto, non-fatal
                    // and with an empty id. The check below then treats it as ignorable.
                    if ( dm.GetDependencyInfo( state.DependencyIndex, ref dependency ) )
                    {
                        isAutoInstall = dependency.AutoInstall;
                        isFatal = dependency.Fatal;
                        dependencyDmid = dependency.DeploymentManifestId.FromString();
                    }

                    // Auto-install and non-auto dependencies record their progress under different
                    // sub-state keys within DependencyState.
                    DeploymentState dependencyState = isAutoInstall ?
                        DeploymentState.DEPEND_AUTO : DeploymentState.DEPEND_NON_AUTO;

                    Log(stateId, state.DeploymentId, $"DEPEND({state.DependencyIndex}): {dependencyDmid} {dependencyState}: {StateExtensions.GetState(dependencyState, state.DependencyState)}");

                    // Non-auto dependencies are acted on only when installing and marked fatal;
                    // they are then checked by detection, not installed. Worked example: a
                    // non-auto, non-fatal dependency during an install, or any non-auto dependency
                    // during an uninstall, is logged and skipped.
                    if (!isAutoInstall && (targetDeployState == State.NOT_INSTALLED || !isFatal))
                    {
                        Log(stateId, state.DeploymentId, $"DEPEND({state.DependencyIndex}): Ignoring non-auto dependency");
                    }
                    else
                    {
                        switch (StateExtensions.GetState(dependencyState, state.DependencyState))
                        {
                            case State.IDLE:
                                // Moving the sub-state to ACTIVE before starting the work means a
                                // call that arrives before the work finishes hits the ACTIVE case
                                // and waits.
                                state.SetState(stateId, dependencyState, State.ACTIVE, true);

                                // Handle Dependency
                                if (isAutoInstall)
                                {
                                    await HandleDependencyAsync(state, stateId, dependencyDmid).ConfigureAwait(false);
                                }
                                else
                                {
                                    // Check for dependency existence
                                    var dependantDm = Guid.Empty;
                                    // The dependency info is read again to get the manifest id for
                                    // the presence check.
                                    if ( dm.GetDependencyInfo( state.DependencyIndex, ref dependency ) )
                                    {
                                        dependantDm = dependency.DeploymentManifestId.FromString();
                                    }

                                    DeploymentManifest dependantManifest;
                                    // A non-auto dependency whose manifest is not in the cache
                                    // fails this whole state at once, without running any
                                    // detection.
                                    if (!deploymentObjectCache.GetDeploymentManifest(dependantDm, out dependantManifest))
                                    {
                                        await CompleteStateAsync(stateId, false /* failed */, "Unable to open dependent deployment manifest.").SuppressContextFlow();
                                        return;
                                    }
                                    else
                                    {
                                        // 'Non-auto' dependencies will have 'our' RootDeploymentId
                                        // Otherwise, we will be sending events that this App is complete
                                        EnqueueNextExecution(
                                            ExecutionGuids.DetectionExecution,
                                            stateId,
                                            dependantDm,
                                            state.RootDeploymentId,
                                            (uint)(targetDeployState == State.INSTALLED ? 1 : 0),
                                            ExecutionRecordContextExtensions.CreateContext(DeploymentState.DEPENDENCIES, DeploymentState.DEPEND_NON_AUTO,
                                                                                           state.DependencyIndex));
                                    }
                                }

                                SfdStateExtensions.TraceStates(DeploymentState.FINAL_DETECTION, nameof(EvaluateStateAsync), state.State,
                                           stateId, state.DeploymentId, this);
                                // Returning after starting one dependency leaves DependencyIndex
                                // on that entry. The next call therefore resumes at the same index
                                // and reads its outcome from DependencyState.
                                return;

                            case State.FAILED:
                                // The only way we can get here is for dependency callback to get called ALWAYS for automatic
                                // dependency.
                                if (targetDeployState == State.NOT_INSTALLED)
                                {
                                    Log(stateId, state.DeploymentId, $"DEPEND({state.DependencyIndex}): " +
                                        $"Dependency uninstall failed. Ignoring failure. Re-adding dependency reference {dependency.DeploymentManifestId}");
                                    // During an uninstall, a failed dependency removal never fails
                                    // this state. A separate rollback state is started for the
                                    // dependency and this call ends.
                                    await HandleDependencyUninstallRollbackAsync(state, stateId, dependencyDmid).SuppressContextFlow();
                                    state.DependencyDeploymentId = Guid.Empty;
                                    return;
                                }

                                state.DependencyDeploymentId = Guid.Empty;
                                // Worked example: a fatal auto-install dependency that failed
                                // gives "Required dependency failed to install.", and a fatal
                                // non-auto one gives the not-detected message. A non-fatal one is
                                // logged and the loop moves on.
                                if (isFatal)
                                {
                                    // A fatal dependency did not complete so consider this DM failed
                                    state.SetState(stateId, DeploymentState.DEPENDENCIES, State.FAILED);
                                    await CompleteStateAsync(stateId, false, isAutoInstall
                                        ? "Required dependency failed to install."
                                        : "Dependency not set to auto install not detected.").SuppressContextFlow();
                                    return;
                                }

                                Log(stateId, state.DeploymentId, $"DEPEND({state.DependencyIndex}): Dependency failed, but is marked as optional. Ignoring: {dependency.DeploymentManifestId}");
                                break;
                            case State.COMPLETED:
                                Log(stateId, state.DeploymentId, $"DEPEND({state.DependencyIndex}): Dependency {(isAutoInstall? "completed":"detected")} successfully.");
                                state.DependencyDeploymentId = Guid.Empty;
                                break;
                            case State.ACTIVE:
                                Log(stateId, state.DeploymentId, $"DEPEND({state.DependencyIndex}): Waiting for dependency to complete.");
                                return; // Waiting for Dependency to finish
                            // Any other sub-state value is treated like a finished dependency, and
                            // the loop advances.
                            default:
                                break;
                        }
                    }

                    // Clearing these before advancing keeps the next dependency from reading the
                    // previous one's sub-state.
                    state.DependencyDeploymentId = Guid.Empty;
                    state.DependencyState = (uint)State.IDLE;
                    state.DependencyIndex = NextDependency(dm, state.DependencyIndex);
                }
                
                // HACK for FirstDetection failing, need to handle dangling dependencies
                IEnumerable<Guid> referencedDependencies = null;
                // The dangling walk runs only for a root uninstall. It starts when the callback
                // reports referenced dependencies. It also runs when the index is past the end of
                // the dependency list and the DEPEND_AUTO sub-state is not IDLE, which lets a walk
                // that already began continue on later calls.
                if (!isDependent 
                        && targetDeployState == State.NOT_INSTALLED
                        && ((GetReferencedDependencies(state.RootDeploymentId, out referencedDependencies)
                                && referencedDependencies != null && referencedDependencies.Any())
                            || (state.DependencyIndex != ushort.MaxValue &&
                                state.DependencyIndex >= dm.GetDependencyCount() &&
                                StateExtensions.GetState(DeploymentState.DEPEND_AUTO, state.DependencyState) != State.IDLE)))
                {
                    // Dependency detection has failed and we need to decrement the reference counts by removing dependencies that are no longer referenced.
                    bool hasDanglingDependency = true;
                    // referencedDependencies can be null when only the second condition held,
                    // hence the empty fallback used for logging.
                    Log(stateId, state.DeploymentId, "Dangling dependencies: " + string.Join(",", referencedDependencies ?? Enumerable.Empty<Guid>()));

                    // The walk position is kept on the state object under the dependency count, so
                    // it survives between calls. ushort.MaxValue means no walk has started.
                    var danglingIndex = state.GetDependencyIndex((ushort)dm.GetDependencyCount());
                    Guid dependencyDmId = Guid.Empty;
                    // Return State
                    if (danglingIndex == ushort.MaxValue)
                    {
                        // Starting a walk clears the DEPEND_AUTO sub-state and looks up the first
                        // referenced dependency that this manifest does not list.
                        state.SetState(stateId, DeploymentState.DEPEND_AUTO, State.IDLE, true);
                        hasDanglingDependency = 
                            NextDanglingDependency(dm, referencedDependencies, danglingIndex, out danglingIndex, out dependencyDmId);
                    }
                    else
                    {
                        // When a walk resumes, the id of the dependency in progress is taken from
                        // DependencyDeploymentId instead of being searched for again.
                        dependencyDmId = state.DependencyDeploymentId;
                    }

                    while (hasDanglingDependency)
                    {
                        // The position is saved at the top of every pass, so a return from any
                        // case leaves it on the dependency being handled.
                        state.SetDependencyIndex((ushort)dm.GetDependencyCount(), danglingIndex);
                        switch (StateExtensions.GetState(DeploymentState.DEPEND_AUTO, state.DependencyState))
                        {
                            case State.IDLE:
                                Log(stateId, state.DeploymentId, $"DANGLING DEPEND({danglingIndex}): Handling dependency: {dependencyDmId}");
                                hasDanglingDependency = true;
                                // A dangling dependency is removed through the same
                                // HandleDependencyAsync path used for auto-install dependencies,
                                // and only one is started per call.
                                state.SetState(stateId, DeploymentState.DEPEND_AUTO, State.ACTIVE, true);
                                await HandleDependencyAsync(state, stateId, dependencyDmId).ConfigureAwait(false);
                                return; // stop processing - State machine will call us again

                            case State.FAILED:
                                Log(stateId, state.DeploymentId, $"DANGLING DEPEND({danglingIndex}): Dependency removal failed. " +
                                        $"Ignoring. Re-adding dependency reference {dependencyDmId}");
                                // As in the main loop, a failed removal during an uninstall starts
                                // a rollback state instead of failing this state.
                                await HandleDependencyUninstallRollbackAsync(state, stateId, dependencyDmId).SuppressContextFlow();
                                state.DependencyDeploymentId = Guid.Empty;
                                return; // Still continue

                            case State.COMPLETED:
                                // No failure reports need to be sent, just continue
                                Log(stateId, state.DeploymentId, $"DANGLING DEPEND({danglingIndex}): Dependency removal succeeded.");
                                break;

                            case State.ACTIVE:
                                Log(stateId, state.DeploymentId, $"DANGLING DEPEND({danglingIndex}): Waiting for dependency to complete : {dependencyDmId}");
                                return; // Waiting for Dependency to finish

                            default:
                                break;
                        }

                        state.DependencyDeploymentId = Guid.Empty;
                        state.DependencyState = (uint)State.IDLE;
                        // NextDanglingDependency returns false once the referenced list is
                        // exhausted, which ends the walk.
                        hasDanglingDependency =
                            NextDanglingDependency(dm, referencedDependencies, danglingIndex, out danglingIndex, out dependencyDmId);
                    }
                }

                // All dependencies are done being processed
                state.SetState(stateId, DeploymentState.DEPENDENCIES, State.COMPLETED);

                // we need to execute for one-click, validating uninstall
                if (targetDeployState == State.NOT_INSTALLED)
                {
                    // In this class an uninstall sets DEPENDENCIES to ACTIVE only after final
                    // detection. Finishing the dependencies therefore finishes the whole
                    // uninstall.
                    await CompleteStateAsync(stateId, success: true).SuppressContextFlow();
                    return;
                }

                // Dependencies are done, exec
                if (dm.GetDependencyCount() > 0)
                {
                    Logger.TraceSource.Information($"Calling OnEvent DMID {state.DeploymentId} after depends, {state.State}");
                    // After an install's dependencies are done, the callback receives the
                    // deployment id and the current state word. When no callback is set, this step
                    // only logs a warning.
                    var callback = GetCallback();
                    if (callback == null)
                    {
                        Logger.TraceSource.Warning("ExecutionPlanCallback is not set");
                    }
                    else
                    {
                        await callback.OnSyncContextAsync(
                                this,
                                state.DeploymentId,
                                state.State).SuppressContextFlow();
                    }
                }
            }


            // Deployment Evaluation
            // Reset Dependency state for the final state machine
            state.DependencyDeploymentId = Guid.Empty;
            // Cleared so that the steps below start with no leftover dependency sub-state from the
            // loop.
            state.DependencyState = (uint)State.IDLE;

            if (StateExtensions.GetState(DeploymentState.DEPENDENCIES, state.State) == State.FAILED)
            {
                await CompleteStateAsync(stateId, false /* failed */, "Dependency evaluation failed.").SuppressContextFlow();
                return;
            }

            // Worked example: an install that needs no deployment, whose install count is
            // permanent and not assume-managed, skips the download and completes successfully
            // here. The same app with assume-managed set goes on to the download below.
            if (!requiresDeployment && !IsSanitizeCacheNeeded(state.State, installCount))
            {
                if (targetDeployState == State.NOT_INSTALLED &&
                    StateExtensions.GetState(DeploymentState.READY, state.State) == State.NOT_INSTALLED)
                {
                    Log(stateId, state.DeploymentId, "Deployment and SanitizeCache not needed. App has already been removed or failure is being intentionally ignored.");
                }
                else
                {
                    // Only an install whose first detection found the app already installed raises
                    // the dependency-detection update before completing.
                    if (targetDeployState == State.INSTALLED &&
                        StateExtensions.GetState(DeploymentState.READY, state.State) == State.INSTALLED)
                    {
                        Logger.TraceSource.Information($"Calling OnEvent EVENT_DEPENDENCY_DETECTION_STATE_UPDATED DMID {state.DeploymentId}");
                        GetCallback()?.OnDependencyDetectionStateUpdated(this, state.DeploymentId, true);
                    }
                    Log(stateId, state.DeploymentId, $"Deployment and SanitizeCache not needed. App is user installed " +
                        $"{(targetDeployState == State.INSTALLED ? "" : " and will not be removed.")}");
                }
                await CompleteStateAsync(stateId, true).SuppressContextFlow();
                return;
            }

            // Download
            if (await HandleDownloadAsync(state, stateId).SuppressContextFlow())
                return;

            // Reached only when the cache step was still needed. The download above has finished,
            // and the state completes successfully without running a deployment.
            if (!requiresDeployment)
            {
                // Deployment or detection said we don't need to do anything;
                Log(stateId, state.DeploymentId, "Deployment not needed. Already " + (targetDeployState == State.INSTALLED ? "installed" : "uninstalled"));

                // Fire check again for dependency counting!
                if (targetDeployState == State.INSTALLED &&
                   StateExtensions.GetState(DeploymentState.READY, state.State) == State.INSTALLED)
                {
                    Log(stateId, state.DeploymentId, $"Calling OnEvent EVENT_DEPENDENCY_DETECTION_STATE_UPDATED DMID {state.DeploymentId}");
                    GetCallback()?.OnDependencyDetectionStateUpdated(this, state.DeploymentId, true);
                    if (InstallCountFlags.IsAssumeManaged(installCount))
                    {
                        GetCallback()?.OnAssumeManaged(this, state.DeploymentId);
                    }
                }

                await CompleteStateAsync(stateId, true).SuppressContextFlow();
                return;
            }

            // Exec Deployment
            if (StateExtensions.GetState(DeploymentState.DOWNLOAD, state.State) == State.COMPLETED &&
                StateExtensions.GetState(DeploymentState.EXEC_DEPLOYMENT, state.State) == State.IDLE)
            {
                // When execution is not allowed, the sub-states are left as they are.
                // EXEC_DEPLOYMENT stays IDLE and the same check is repeated on the next call; a
                // missing callback counts as not allowed.
                if (IsExecutionAllowed(state.DeploymentId, isDependent))
                {
                    state.SetState(stateId, DeploymentState.EXEC_DEPLOYMENT, State.ACTIVE);
                    Log(stateId, state.DeploymentId, $"Executing now. Time: {DateTime.UtcNow}");
                    // This flag is the reverse of the detection argument: 0 for install and 1 for
                    // uninstall.
                    var uninstallFlag = (uint)(targetDeployState == State.INSTALLED ? 0 : 1);
                    EnqueueNextExecution(ExecutionGuids.DeployExecution, stateId, state.DeploymentId, state.RootDeploymentId, uninstallFlag,
                                        ExecutionRecordContextExtensions.CreateContext(DeploymentState.EXEC_DEPLOYMENT));
                    return;
                }
                else
                {
                    var suspendState = GetSuspendState(state.DeploymentId);
                    Log(stateId, state.DeploymentId, $"Execution suspended: {suspendState}");
                    return;
                }
            }

            if (StateExtensions.GetState(DeploymentState.EXEC_DEPLOYMENT, state.State) == State.ACTIVE)
            {
                Log(stateId, state.DeploymentId, "Waiting for ExecDeployment to complete");
                return;
            }

            if (StateExtensions.GetState(DeploymentState.EXEC_DEPLOYMENT, state.State) == State.FAILED)
            {
                await CompleteStateAsync(stateId, false /* failed */, "Deployment execution failed.").SuppressContextFlow();
                return;
            }

            if (StateExtensions.GetState(DeploymentState.EXEC_DEPLOYMENT, state.State) == State.COMPLETED &&
                StateExtensions.GetState(DeploymentState.FINAL_DETECTION, state.State) == State.IDLE)
            {
                // Final detection reuses DetectionExecution with the same install or uninstall
                // argument as first detection, but is recorded under FINAL_DETECTION.
                state.SetState(stateId, DeploymentState.FINAL_DETECTION, State.ACTIVE);
                EnqueueNextExecution(
                    ExecutionGuids.DetectionExecution,
                    stateId,
                    state.DeploymentId,
                    state.RootDeploymentId,
                    (uint)(targetDeployState == State.INSTALLED ? 1 : 0),
                    ExecutionRecordContextExtensions.CreateContext(DeploymentState.FINAL_DETECTION));
                return;
            }

            if (StateExtensions.GetState(DeploymentState.FINAL_DETECTION, state.State) == State.ACTIVE)
            {
                Log(stateId, state.DeploymentId, "Waiting for FinalDetection to complete");
                return;
            }

            // A done FINAL_DETECTION sub-state holds the detected result, which must equal
            // targetDeployState. Worked example: an install that detects INSTALLED completes
            // successfully. An uninstall that detects NOT_INSTALLED raises
            // OnFinalDetectionSucceeded and falls through to dependency processing, and any
            // mismatch fails the state.
            if (((StateExtensions.GetState(DeploymentState.DEPENDENCIES, state.State) == State.COMPLETED || (StateExtensions.GetState(DeploymentState.DEPENDENCIES, state.State) == State.IDLE)) &&
                StateExtensions.IsDone(DeploymentState.FINAL_DETECTION, state.State)))
            {
                var isInstalled = StateExtensions.GetState(DeploymentState.FINAL_DETECTION, state.State) == State.INSTALLED;
                Log(stateId, state.DeploymentId, $"FinalDetection - IsInstalled => {isInstalled}");
                if (StateExtensions.GetState(DeploymentState.FINAL_DETECTION, state.State) == targetDeployState)
                {
                    GetCallback()?.OnFinalDetectionSucceeded(this, state.DeploymentId);
                    if (targetDeployState == State.INSTALLED)
                    {
                        await CompleteStateAsync(stateId, success: true).SuppressContextFlow();
                        return;
                    }
                }
                else
                {
                    await CompleteStateAsync(stateId, success: false, "Final detection failed for deployment.").SuppressContextFlow();
                    return;
                }
            }

            // Process dependencies after the final detection
            if (StateExtensions.IsDone(DeploymentState.FINAL_DETECTION, state.State) &&
                StateExtensions.GetState(DeploymentState.DEPENDENCIES, state.State) == State.IDLE)
            {
                // Installs set DEPENDENCIES to ACTIVE before the download, so only uninstalls
                // arrive here with it still IDLE. The recursive call runs the dependency loop at
                // once, and that loop ends in CompleteStateAsync or a wait.
                state.SetState(stateId, DeploymentState.DEPENDENCIES, State.ACTIVE);
                await EvaluateStateAsync(stateId).SuppressContextFlow();
            }
        }

        /// <summary>
        /// This result decides whether EvaluateStateAsync may finish without a download. When
        /// nothing is deployed, an assume-managed or non-permanent install count still requires the
        /// cache step. Worked example: an uninstall whose first detection found NOT_INSTALLED, with
        /// no deployment needed, returns false.
        /// </summary>
        protected bool IsSanitizeCacheNeeded(uint state, uint installCount)
        {
            // Always need to sanitize on a download/install
            if (IsDeploymentNeeded(state, installCount))
                return true;

            // Deployment not needed, we are uninstalling and the app was
            // already detected as not installed, so don't need to sanitize
            if (targetDeployState == State.NOT_INSTALLED &&
                StateExtensions.GetState(DeploymentState.READY, state) == State.NOT_INSTALLED)
                return false;

            // Assume managed or cached
            return InstallCountFlags.IsAssumeManaged(installCount) || !InstallCountFlags.IsPermanent(installCount);
        }

        /// <summary>
        /// Builds a separate state for the failed dependency with detection, requirements and
        /// dependencies already settled, so only the reference-count execution remains for it. Its
        /// ParentStateId makes it a dependent state, and its DependencyIndex starts at the
        /// not-started marker. When the dependency's manifest is in the cache, the immediate
        /// EvaluateStateAsync on the new id stops at the REFERENCE_COUNT wait.
        /// </summary>
        async Task HandleDependencyUninstallRollbackAsync(DeploymentStateObject state, Guid stateId, Guid dmId)
        {
            // Dependency uninstall failure will call the dependency callback, we need to serialize processing of this.
            var newStateId = Guid.NewGuid();
            var newStateContext = new DeploymentStateObject(logger)
                                  {
                                      DeploymentId = dmId,
                                      RootDeploymentId = state.RootDeploymentId,
                                      IsDependencyCountingAllowed = state.IsDependencyCountingAllowed,
                                      DependencyIndex = ushort.MaxValue,
                                      ParentStateId = stateId,
                                  };

            newStateContext.SetState(newStateId, DeploymentState.READY, State.NOT_INSTALLED);
            newStateContext.SetState(newStateId, DeploymentState.REQUIREMENTS_EVAL, State.COMPLETED);
            newStateContext.SetState(newStateId, DeploymentState.DEPENDENCIES, State.COMPLETED);
            newStateContext.SetState(newStateId, DeploymentState.REFERENCE_COUNT, State.ACTIVE);

            // The new state is registered before its execution is queued and evaluated, because
            // EvaluateStateAsync looks states up in stateContexts by id.
            stateContexts.TryAdd(newStateId, newStateContext);

            state.DependencyState = (uint) State.IDLE;

            // Screw it, lets start a new process. Only difference for refcounts is to never do anything
            // ie., uninstall, count deps, or attempt deployment.
            EnqueueNextExecution(ExecutionGuids.RefCountEvalExecution, newStateId,
                                 newStateContext.DeploymentId, state.RootDeploymentId, 
                                 RefCountEvalArguments.GetDependencyRollbackArgument(IsHideNotifications(newStateContext.DeploymentId)), 
                                 ExecutionRecordContextExtensions.CreateContext(DeploymentState.REFERENCE_COUNT));

            await EvaluateStateAsync(newStateId).SuppressContextFlow();
        }

        /// <summary>
        /// Worked example: if dm lists dependencies A and B, id A is not dangling and id C is. A
        /// manifest with a null Dependencies array treats every id as dangling.
        /// </summary>
        public static bool IsDependencyDangling(DeploymentManifest dm, Guid dependencyDmId)
        {
            // Check to see if a non-auto install fatal dependency manifest id is "dangling".
            // A dangling dependency is one that is not referenced by any of this manifests dependencies.
            return !(dm.Dependencies?.Any(d => d.DeploymentManifestId.FromString() == dependencyDmId) ?? false);
        }

        /// <summary>
        /// Dependent states take the flag inherited from the root state. Root states decide from
        /// the callback and the root's reference count. Worked example: a root uninstall with
        /// reference count 2, not referenced and three dependencies returns false; with count 1 it
        /// returns true.
        /// </summary>
        bool IsDependencyCountingAllowed(DeploymentStateObject state, DeploymentManifest dm)
        {
            // Returns true if dependency counting is allowed for this deployment state.
            // For dependency deployment states, this will be passed from the root deployment state.
            // For root deployment states, this value will be determined by querying the callback to determine if the app is
            // referenced by another app. If it is, then we can have decrement the reference counts of the dependencies.
            if (!state.ParentStateId.IsEmpty())
            {
                // Reducing ref counts is not allowed if the root deployment is not allowed to do dependency counting:
                if (!state.IsDependencyCountingAllowed)
                {
                    // When we are uninstalling, we will still attempt to uninstall dependencies since the only effect of dependency
                    // operations for uninstallation are decrementing the reference count. If the reference count is 0, we want
                    // uninstall the app.
                    // When installing, this object is marked as InstalledByDependency, so we do not want to uninstall it.
                    if (targetDeployState == State.NOT_INSTALLED)
                    {
                        return IsDependencyDangling(dm, state.DeploymentId);
                    }

                    return false;
                }

                return true;
            }

            // Query the callback to determine if the app is referenced by another app. This means that when one app
            // is being uninstalled, at least one other app that has it as a non-auto install dependency is installed.
            // If that is true, we must not uninstall the app being deployed here since they would become broken. Instead,
            // we simply need to decrement the reference count of the dependency apps and continue.
            var isReferenced = GetReferencedDependencies(state.RootDeploymentId, out var referencedDependencies);

            // The reference count comes from the root deployment's install count, read as a
            // non-dependent.
            var refCount = InstallCountFlags.GetReferenceCount(GetInstallCount(state.RootDeploymentId, false));

            return (targetDeployState == State.INSTALLED && refCount == 0) ||
                   (targetDeployState != State.INSTALLED && refCount == 1) ||
                   isReferenced || (dm.Dependencies?.Length ?? 0) == 0;
        }

        /// <summary>
        /// Worked example: with referenced ids [A, B, C] and a manifest listing only A, a call from
        /// ushort.MaxValue checks index 0 (A, listed) and returns true at index 1 with B. A call
        /// from index 1 resumes at 2 and returns C. An empty or null list returns false with the
        /// index unchanged and an empty id.
        /// </summary>
        public static bool NextDanglingDependency(DeploymentManifest dm, IEnumerable<Guid> referencedDependencies, ushort dependencyIndex, out ushort danglingIndex, out Guid dependencyDmId)
        {
            dependencyDmId = Guid.Empty;
            danglingIndex = dependencyIndex;
            // Get next dependency in the list.
            if (referencedDependencies is null || !referencedDependencies.Any()) return false;

            // ushort.MaxValue stands for a walk that has not started, so the scan begins at 0.
            // Otherwise it resumes just after the previous position.
            danglingIndex = (ushort) (dependencyIndex == ushort.MaxValue ? 0 : (dependencyIndex + 1));
            // The walk stops at the end of the referenced list. Entries that are not dangling
            // are skipped.
            while (danglingIndex < referencedDependencies.Count())
            {
                dependencyDmId = referencedDependencies.ElementAt(danglingIndex);
                if (IsDependencyDangling(dm, dependencyDmId)) return true;
                danglingIndex++;
            }

            dependencyDmId = Guid.Empty;
            return false;
        }

        bool IsExecutionAllowed(Guid dmId, bool isDependency)
        {
            // With no callback set, execution is refused, so the deployment step stays IDLE.
            return GetCallback()?.OnQueryCanExecute(this, isDependency) ?? false;
        }
        
        PendingState GetSuspendState(Guid dmId)
        {
            // With no callback set, the suspend state reported in the log is NONE.
            return GetCallback()?.OnQuerySuspendState(this) ?? PendingState.NONE;
        }

        bool GetReferencedDependencies(Guid rootDeploymentId, out IEnumerable<Guid> referencedDependencies)
        {
            referencedDependencies = null;
            // With no callback set, this returns false and leaves the list null.
            // EvaluateStateAsync then relies only on its second condition to start a dangling
            // walk.
            return GetCallback()?.OnQueryReferencedDependencies(this, out referencedDependencies) ?? false;
        }
    }
}
