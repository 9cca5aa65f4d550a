/*
 * Drives detection for one deployment as a resumable state machine. Each call to
 * EvaluateStateAsync looks up the state record for a state id, advances it as far as it can, and
 * returns whenever it has queued work or must wait. Progress lives in the record's State,
 * DependencyIndex and DependencyState fields, so the steps always run in order across calls:
 * script download, the first installed query, checking its result, checking dependencies one index
 * at a time, and then a final completion.
 */
using System;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// A detection plan built on AppPlan. All of its behaviour is in the EvaluateStateAsync
    /// override, which works through the base class's state table, object cache and callback.
    /// </summary>
    public class DetectionPlan : AppPlan
    {
        /// <summary>
        /// Passes the fixed plan name "DetectionPlan" and the caller's manifest id, operation,
        /// services, callback and cache straight to AppPlan; no extra state is kept here.
        /// </summary>
        public DetectionPlan(Guid manifestId, 
                             OperationType operation,
                             IServiceProvider services, 
                             IExecutionPlanCallback executionPlanCallback,
                             IDeploymentObjectCache deploymentObjectCache)
            : base("DetectionPlan", 
                   manifestId,
                   operation,
                   services, 
                   executionPlanCallback,
                   deploymentObjectCache)
        {
        }


        /// <summary>
        /// Returns without completing the state when the plan is not running or the id is unknown,
        /// so those calls change nothing. Otherwise each pass either queues work and returns,
        /// waits, or ends by calling CompleteStateAsync. The success flag given there is not always
        /// the detection outcome: a not-installed result for the app or for a required dependency
        /// completes with true, and only the message differs.
        /// </summary>
        public override async Task EvaluateStateAsync(Guid stateId)
        {
            // A state has been completed so we get to resume evaluation.
            if (!IsRunning()) 
            {
                Logger.TraceSource.Error("Plan is NOT running. Exiting.");
                return;
            }

            // The record found here is changed in place, so its State and dependency fields carry
            // progress from one call to the next.
            if (!stateContexts.TryGetValue(stateId, out DeploymentStateObject current))
            {
                Logger.TraceSource.Error($"StateId {stateId} NOT Found!");
                return;
            }

            // Step 0: Open DM
            if (!deploymentObjectCache.GetDeploymentManifest(current.DeploymentId, out DeploymentManifest manifest))
            {
                Logger.TraceSource.Error($"Unable to open DMID {current.DeploymentId}");
                // A missing manifest ends the state as failed, unlike the two earlier checks,
                // which just return.
                await CompleteStateAsync(stateId, false, "Deployment Manifest not found").SuppressContextFlow();
                return;
            }

            Logger.TraceSource.Information($"Found Manifest for: {current.DeploymentId}");
            Logger.TraceSource.Information($"App: {current.DeploymentId}, Depend: {current.DependencyDeploymentId} ({current.DependencyIndex}), Parent: {current.RootDeploymentId}");
            DeploymentState.Detection.TraceStates(nameof(EvaluateStateAsync), current.State);

            // Step 1: Evaluate detection method
            if (!manifest.IsDetectionMethodCondition() && DeploymentState.QueryInstall.GetState(current.State) == State.Waiting)
            {
                Logger.TraceSource.Information("Script based detection, download the scripts first.");

                // Only manifests without a condition-based detection method download scripts, and
                // only before the first query starts; a true result ends this pass before the
                // query is started.
                if (await HandleDownloadAsync(current, stateId).SuppressContextFlow())
                {
                    return;
                }
            }

            if (DeploymentState.QueryInstall.GetState(current.State) == State.Waiting)
            {
                // Marking QueryInstall as Executing before queuing sends a re-entry during the
                // query to the waiting branch below, instead of starting a second query.
                current.SetState(stateId, DeploymentState.QueryInstall, State.Executing);
                // Event for querying prior to starting first detection.
                Logger.TraceSource.Information($"Calling OnEvent QUERY_IS_INSTALLED DMID {current.DeploymentId} before starting FirstDetection");
                // Comparing with true turns both a missing callback and a false answer into false.
                current.IsPreviouslyInstalled = GetCallback()?.OnQueryIsInstalled(this, current.DeploymentId) == true;
                Log(stateId, current.DeploymentId, $"Prior to FirstDetection - IsInstalled => {current.IsPreviouslyInstalled}");
                // Queues the detection execution with a context naming QueryInstall and returns;
                // when evaluation resumes, the next branch reads whatever finished state
                // QueryInstall has by then.
                EnqueueNextExecution(ExecutionGuids.DetectionExecution, stateId, current.DeploymentId, current.RootDeploymentId, 0, ExecutionRecordContextExtensions.CreateContext(DeploymentState.QueryInstall));
                return;
            }
            // Step 3: Evaluate detection result
            else if (DeploymentState.Init.GetState(current.State) == State.Waiting && DeploymentState.QueryInstall.IsDone(current.State))
            {
                // Only Complete counts as installed; any other finished QueryInstall state is
                // treated as not installed.
                var installed = DeploymentState.QueryInstall.GetState(current.State) == State.Complete;
                Log(stateId, current.DeploymentId, $"FirstDetection - IsInstalled => {(installed ? "true" : "false")}");
                // Detection Failed
                if (!installed)
                {
                    // Not installed ends the state here with the success flag set, so the
                    // dependency checks never run for it.
                    await CompleteStateAsync(stateId, true, "First detection failed.").SuppressContextFlow();
                    return;
                }
            }
            // Wait for QueryInstall to report "Already Installed".
            else if (DeploymentState.QueryInstall.GetState(current.State) == State.Executing)
            {
                // Wait
                Log(stateId, current.DeploymentId, "Waiting for FirstDetection to complete");
                return;
            }

            // Step 4: Handle dependency
            if (DeploymentState.Init.GetState(current.State) == State.Waiting)
            {
                // Init moves to Executing before dependency setup, so later passes skip this block
                // and go straight to the dependency loop.
                current.SetState(stateId, DeploymentState.Init, State.Executing);

                // Initialize dependency index
                await InitializeDependenciesAsync(current, manifest).ConfigureAwait(false);
            }

            // Process dependency queue until all dependencies are installed.
            if (DeploymentState.Init.GetState(current.State) == State.Executing)
            {
                // ushort.MaxValue marks that no dependency index has been picked yet;
                // NextDependency then picks the first index to check, with a fresh Waiting
                // dependency state.
                if (current.DependencyIndex == ushort.MaxValue)
                {
                    current.DependencyState = (uint)State.Waiting;
                    current.DependencyIndex = NextDependency(manifest, current.DependencyIndex);
                }

                // Loop through dependencies
                while (current.DependencyIndex < manifest.GetDependencyCount())
                {
                    // These defaults mean a dependency whose info cannot be read is treated as
                    // non-fatal and skipped below.
                    bool isDepFatal = false;
                    Guid depId = Guid.Empty;
                    DeploymentManifestDependency dependencyInfo = default;
                    if (manifest.GetDependencyInfo((uint)current.DependencyIndex, ref dependencyInfo))
                    {
                        isDepFatal = dependencyInfo.Fatal;
                        depId = dependencyInfo.DeploymentManifestId.FromString();
                    }

                    var deploymentState = DeploymentState.DependencyDetection;
                    Log(stateId, current.DeploymentId, $"DEPEND({current.DependencyIndex}): {depId} {deploymentState}: {deploymentState.GetState(current.DependencyState)}");

                    // Skip any non-required dependency
                    if (!isDepFatal)
                    {
                        Log(stateId, current.DeploymentId, $"DEPEND({current.DependencyIndex}): Ignoring non-fatal dependency");
                        
                        // Clearing the dependency fields before advancing gives the next index a
                        // fresh Waiting state.
                        current.DependencyDeploymentId = Guid.Empty;
                        current.DependencyState = (uint)State.Waiting;
                        current.DependencyIndex = NextDependency(manifest, current.DependencyIndex);
                        continue;
                    }

                    var isInstalled = true;
                    // The record holds one dependency state at a time, so each case either returns
                    // or breaks out to the shared reset that moves to the next index.
                    switch (deploymentState.GetState(current.DependencyState))
                    {
                        case State.Waiting:
                            // Set to Executing first, so a later pass for this index lands in the
                            // Executing case rather than starting a new check.
                            current.SetState(stateId, deploymentState, State.Executing, true);

                            // Event for querying last detection run
                            Log(stateId, current.DeploymentId, $"Calling OnEvent QUERY_LAST_DETECTION_TIME for DMID {depId} before starting Dependency Detection");
                            // A missing callback gives DateTime.MinValue, which puts the age far
                            // past an hour and forces a fresh detection run.
                            var lastDetectionRunTime = GetCallback()?.OnQueryLastDetectionTime(this, depId) ?? DateTime.MinValue;
                            // Example: a detection run 20 minutes ago reuses the stored installed
                            // answer, while one 2 hours ago calls HandleDependencyAsync and
                            // returns to wait.
                            if (DateTime.Now - lastDetectionRunTime < TimeSpan.FromHours(1))
                            {
                                // Event for querying IsDepenedencyInstalled.
                                Log(stateId, current.DeploymentId, $"Calling OnEvent QUERY_DEPENDENCY_IS_INSTALLED DMID {depId} before starting Dependency Detection");
                                // A missing callback counts as installed, so the dependency is
                                // passed.
                                isInstalled = GetCallback()?.OnQueryDependencyIsInstalled(this, depId) ?? true;
                                Log(stateId, current.DeploymentId, $"Prior to DependencyDetection - DependencyIsInstalled => {isInstalled}");
                                Log(stateId, current.DeploymentId, $"Dependency app {depId} is previously {(isInstalled ? "detected." : "not detected")}.");
                                if (isInstalled)
                                {
                                    // break leaves the switch, not the loop, so the shared reset
                                    // below advances to the next dependency.
                                    break;
                                }

                                // Updated Dependency Detection status to Started
                                Log(stateId, current.DeploymentId, $"Calling OnEvent EVENT_DEPENDENCY_DETECTION_STATE_UPDATED DMID {current.DeploymentId}");
                                GetCallback()?.OnDependencyDetectionStateUpdated(this, current.DeploymentId, false);
                                
                                // A stored not-installed answer fails Init and completes with the
                                // success flag set, without starting a new detection.
                                current.SetState(stateId, DeploymentState.Init, State.Failed);
                                await CompleteStateAsync(stateId, true, $"Required dependency failed detection.").ConfigureAwait(false);
                                return;
                            }
                            else
                            {
                                // Starts detection of the dependency and returns; the Executing
                                // state set above keeps later passes waiting until this
                                // dependency's state changes.
                                await HandleDependencyAsync(current, stateId, depId).ConfigureAwait(false);

                                DeploymentState.Detection.TraceStates(nameof(EvaluateStateAsync), current.State, stateId, current.DeploymentId, this);
                                return;
                            }
                        case State.Failed:
                            // A failed detection run, as opposed to a not-installed result,
                            // completes the state with false.
                            current.DependencyDeploymentId = Guid.Empty;
                            current.SetState(stateId, DeploymentState.Init, State.Failed);
                            Log(stateId, current.DeploymentId, $"Calling OnEvent EVENT_DEPENDENCY_DETECTION_COMPLETED DMID {current.DeploymentId} Dependency {depId}");
                            GetCallback()?.OnDependencyDetectionCompleted(this, depId, false);

                            // Something bad happened while checking dependency status
                            current.SetState(stateId, DeploymentState.Init, State.Failed);
                            await CompleteStateAsync(stateId, false, "Dependency detection operation failed.").SuppressContextFlow();
                            return;
                        case State.Complete:
                            Log(stateId, current.DeploymentId, $"DEPEND({current.DependencyIndex}): Dependency detection completed.");

                            // Event to query detection result.
                            Log(stateId, current.DeploymentId, $"Calling OnEvent QUERY_DEPENDENCY_IS_INSTALLED DMID {depId} after completing Dependency Detection.");
                            // Uses the same callback, with the same default of true, as the
                            // stored-answer path.
                            isInstalled = GetCallback()?.OnQueryDependencyIsInstalled(this, depId) ?? true;
                            Log(stateId, current.DeploymentId, $"Dependency app {depId} is {(isInstalled ? "detected." : "not detected.")}");

                            // Notify that we have completed dependency detection.
                            Log(stateId, current.DeploymentId, $"Calling OnEvent EVENT_DEPENDENCY_DETECTION_COMPLETED DMID {current.DeploymentId} Dependency {depId}");
                            GetCallback()?.OnDependencyDetectionCompleted(this, depId, isInstalled);

                            if (!isInstalled)
                            {
                                current.SetState(stateId, DeploymentState.Init, State.Failed);
                                await CompleteStateAsync(stateId, true, $"Required dependency {depId} failed detection.").SuppressContextFlow();
                                return;
                            }

                            current.DependencyDeploymentId = Guid.Empty;
                            break;
                        case State.Executing:
                            // Keep waiting
                            Log(stateId, current.DeploymentId, $"DEPEND({current.DependencyIndex}): Waiting for dependency detection to complete.");
                            return;
                    }

                    // Reached only through break; it resets the single dependency slot and
                    // advances, and the loop ends once the index reaches the dependency count.
                    current.DependencyDeploymentId = Guid.Empty;
                    current.DependencyState = (uint)State.Waiting;
                    current.DependencyIndex = NextDependency(manifest, current.DependencyIndex);
                }

                // Every fatal dependency was found installed or skipped, so Init becomes Complete.
                current.SetState(stateId, DeploymentState.Init, State.Complete);
                // The sync callback runs only for manifests that have dependencies; without a
                // callback, only a warning is logged and completion still goes ahead.
                if (manifest.GetDependencyCount() > 0)
                {
                    Logger.TraceSource.Information($"Calling OnEvent DMID {current.DeploymentId} after depends, {current.State}");
                    var cb = GetCallback();
                    if (cb == null)
                    {
                        Logger.TraceSource.Warning($"ExecutionPlanCallback is not set");
                    }
                    else
                    {
                        // Notify any interested parties about our deployment state.
                        await cb.OnSyncContextAsync(this, current.DeploymentId, current.State).SuppressContextFlow();
                    }
                }
            }

            // Step 5: Evaluate final result
            current.DependencyDeploymentId = Guid.Empty;
            // The dependency fields are cleared on every path that reaches here, including when
            // the dependency block did not run.
            current.DependencyState = (uint)State.Waiting;
            // If Init is neither Failed nor Complete at this point, no completion is reported on
            // this pass.
            if (DeploymentState.Init.GetState(current.State) == State.Failed)
            {
                await CompleteStateAsync(stateId, false, "Dependency detection failed.").SuppressContextFlow();
            }
            // Return overall success.
            else if (DeploymentState.Init.GetState(current.State) == State.Complete)
            {
                await CompleteStateAsync(stateId, true, "Dependency detection succeeded.").SuppressContextFlow();
            }
        }
    }
}
