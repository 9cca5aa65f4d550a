/*
 * Updates the reference count and flags that record whether an app or dependency is installed for
 * a deployment target user, as one step of an execution plan. Both entry points read their
 * switches from ExecutionRecord.Argument through RefCountEvalArguments and call the shared
 * ExecuteAsync overload. That overload opens a state record, changes the packed installCount value
 * through InstallCountFlags, and keeps the root manifest's ReferencedDependencies list in step
 * through HandleDependencyAction. PreviousInstallCount is saved on forward runs so that a rollback
 * run can restore the AssumeManaged, Permanent and Required flags. The result reports whether the
 * reference-count part of the value changed.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Security;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// An execution item whose forward and rollback steps both adjust the same stored InstallCount
    /// value. DeploymentManager and StateStore are set through properties rather than the
    /// constructor, so both must be assigned before ExecuteAsync or RollbackAsync runs.
    /// </summary>
    public class RefCountEvalExecItem : ExecutionItem
    {
        /// <summary>
        /// Gets or sets DeploymentManager.
        /// </summary>
        public DeploymentManager DeploymentManager { get; set; }

        /// <summary>
        /// Gets or sets StateStore.
        /// </summary>
        public IStateStore StateStore { get; set; }

        /// <summary>
        /// Only passes the plan and record to ExecutionItem; the state services come from the
        /// properties above.
        /// </summary>
        public RefCountEvalExecItem(ExecutionPlan executionPlan, ExecutionRecord executionRecord) : base(executionPlan, executionRecord)
        {
        }

        /// <summary>
        /// Decodes the flags packed in ExecutionRecord.Argument and forwards them to the worker
        /// overload. The cancellation token is not passed on.
        /// </summary>
        public override Task<(uint, uint, bool)> ExecuteAsync(CancellationToken cancellationToken)
        {
            bool installAction = RefCountEvalArguments.IsInstallAction(ExecutionRecord.Argument);
            bool allowUserInstall = RefCountEvalArguments.AllowUserInstall(ExecutionRecord.Argument);
            bool hasDependencies = RefCountEvalArguments.HasDependencies(ExecutionRecord.Argument);
            bool isDependencyCountingAllowed = RefCountEvalArguments.AllowDependencyCounting(ExecutionRecord.Argument);
            bool isRequiredApp = RefCountEvalArguments.IsRequiredApp(ExecutionRecord.Argument);
            bool hideNotifications = RefCountEvalArguments.HideNotifications(ExecutionRecord.Argument);

            // A record whose manifest differs from the root manifest of the plan is treated as a
            // dependency of that root app.
            bool isDependency = ExecutionRecord.ManifestId != ExecutionRecord.RootManifestId;
            // Only true for a dependency whose argument allows user install. It is passed in the
            // isRollback position of the worker, so such a run follows the rollback branches
            // below.
            bool needDepSentinel = isDependency && allowUserInstall;

            return ExecuteAsync(installAction,
                                allowUserInstall,
                                isRequiredApp,
                                hideNotifications,
                                isDependency,
                                hasDependencies,
                                isDependencyCountingAllowed,
                                needDepSentinel);
        }

        /// <summary>
        /// Undoes the forward step by running the worker with the install action inverted. Undoing
        /// an install therefore takes the uninstall path, and undoing an uninstall takes the
        /// install path.
        /// </summary>
        public override Task RollbackAsync()
        {
            bool installAction = RefCountEvalArguments.IsInstallAction(ExecutionRecord.Argument);
            bool allowUserInstall = RefCountEvalArguments.AllowUserInstall(ExecutionRecord.Argument);
            bool hasDependencies = RefCountEvalArguments.HasDependencies(ExecutionRecord.Argument);
            bool isDependencyCountingAllowed = RefCountEvalArguments.AllowDependencyCounting(ExecutionRecord.Argument);
            bool isRequiredApp = RefCountEvalArguments.IsRequiredApp(ExecutionRecord.Argument);
            bool hideNotifications = RefCountEvalArguments.HideNotifications(ExecutionRecord.Argument);
            bool isDependency = ExecutionRecord.ManifestId != ExecutionRecord.RootManifestId;
            // Fills the isRollback parameter, which skips the PreviousInstallCount write and
            // restores flags from that saved value instead.
            bool neededParentSentinel = true;

            return ExecuteAsync(!installAction,
                                allowUserInstall,
                                isRequiredApp,
                                hideNotifications,
                                isDependency,
                                hasDependencies,
                                isDependencyCountingAllowed,
                                neededParentSentinel);
        }

        /// <summary>
        /// Returns (status, second status value, reference count changed). Every failure returns
        /// the same failure status with false. Dependencies are counted in a record under the
        /// system SID. Root apps are counted in a record under the target user's SID.
        /// </summary>
        public async Task<(uint, uint, bool)> ExecuteAsync(
            bool installAction, bool allowUserInstall,
            bool isRequiredApp, bool hideNotifications,
            bool isDependency, bool hasDependencies,
            bool isDependencyCountingAllowed, bool isRollback)
        {
            // The base class resolves the target SID. When that fails, no record is opened or
            // written.
            if (!GetDeploymentUser(out SecurityIdentifier targetSid))
            {
                ExecutionLogger?.Log(StatusCode: 0, Message: "Failed to determine deployment sid.");
                return (0x80004005u, 0, false);
            }

            // Returns control to the caller before any state store work, so the rest runs as a
            // continuation.
            await Task.Yield();

            ExecutionLogger?.Log(StatusCode: 0, Message: $"{ExecutionRecord.ManifestId}: {(installAction ? "INSTALL" : "UNINSTALL")} {(isRollback ? " (ROLLBACK)" : "")}, Dependency: {isDependency}, Dependency Counting: {isDependencyCountingAllowed}");

            ExecutionLogger?.Log(StatusCode: 0, Message: $"{ExecutionRecord.ManifestId} - Target SID: {targetSid.Value}");

            // A preliminary read from the per-user record, returning 0 when that record cannot be
            // opened. Its only use is the zero test passed to OpenRecord for root apps.
            uint installCount = GetDeploymentInstallCount(targetSid, ExecutionRecord.ManifestId);


            IStateRecord deploymentRecord = null;
            // For a dependency, the structure upgrade must run before the open, because the
            // upgrade creates or reshapes the record that the following OpenRecord under the
            // system SID expects to find.
            if (isDependency)
            {
                // This will create a new dependency record for the dependency inside the user record or upgrade the structure of the current record
                DeploymentManager.UpgradeDependencyStructure(ExecutionPlan, ExecutionRecord.ManifestId, targetSid);

                // This will get the correct dependency record to update the counting 
                StateStore.OpenRecord(Sids.GetSystemSid(), ExecutionRecord.ManifestId.AsString(), false, out deploymentRecord);
            }
            else
            {
                // Opens the record under the user's own SID, passing as an extra flag whether the
                // preliminary count was zero.
                StateStore.OpenRecord(targetSid.Value, ExecutionRecord.ManifestId.AsString(), false, installCount == 0, out deploymentRecord);
            }

            // Any open failure ends the run here, before PreviousInstallCount or InstallCount can
            // be written.
            if (deploymentRecord == null)
            {
                ExecutionLogger?.Log(0, "%s: Failed to load deployment record");
                return (0x80004005u, 0, false);
            }

            using (deploymentRecord)
            {
                // Re-reads the value from the record that will actually be updated. For a
                // dependency this can differ from the per-user value read above.
                deploymentRecord.GetValue("InstallCount", out installCount);
                // Snapshot used at the end to decide whether the reference count moved. Flag-only
                // changes do not count as a change.
                uint installCountCopy = installCount;

                // Determine installed state.
                if (!deploymentRecord.GetValue("IsInstalled", out bool installed))
                {
                    // Records without an explicit IsInstalled value derive it from the count, so a
                    // count of 2 means installed and a count of 0 means not installed.
                    installed = InstallCountFlags.GetReferenceCount(installCount) > 0;
                }

                // From here on allowUserInstall is false for every dependency, so the
                // assume-management branches below can only fire for a root app.
                if (allowUserInstall && isDependency)
                {
                    allowUserInstall = false; // We don't allow something that is already assume managed, to enter the logic for assume management
                }

                ExecutionLogger?.Log(StatusCode: 0,
                                     Message: $"Original State --> Installed: {installed}, " +
                                              $"RefCount: {InstallCountFlags.GetReferenceCount(installCount)}, " +
                                              $"UserInstalled: {InstallCountFlags.IsPermanent(installCount)}, " +
                                              $"OverrideUserInstall: {InstallCountFlags.IsAssumeManaged(installCount)}");

                // Saves the unmodified value before any change. Rollback runs skip this step so
                // that they read back the value saved by the forward run.
                if (!isRollback && !deploymentRecord.SetValue("PreviousInstallCount", installCount))
                {
                    ExecutionLogger?.Log(StatusCode: 0,
                                         Message: $"Failed to write PreviousInstallCount ({installCount})");
                    return (0x80004005u, 0, false);
                }

                // A forward install that is not allowed to assume management drops any
                // AssumeManaged flag left by an earlier run.
                if (!allowUserInstall && installAction && !isRollback)
                {
                    // Not assuming management, clear the flag if we're about to set it
                    InstallCountFlags.ClearAssumeManaged(ref installCount);
                }

                // If the install is requested for an app, that might have been installed externally
                // and is now used for as a dependency, clear the IsPermanent flag
                if (installAction && InstallCountFlags.IsPermanent(installCount))
                {
                    // Permanent is dropped when the app is not installed, or when nothing counts
                    // it outside a rollback. Example: Permanent set, count 0, IsInstalled true,
                    // forward install clears Permanent here, then the block below sets it again.
                    if (!installed || (InstallCountFlags.GetReferenceCount(installCount) == 0 && !isRollback))
                        InstallCountFlags.ClearPermanent(ref installCount);
                }

                // False also when the root record cannot be opened. When this is false for a root
                // app that declares no dependencies, the list is reset before the install branch
                // or the uninstall branch counts.
                bool hasAvailableDependencies = HandleDependencyAction(targetSid.Value, DependencyAction.CheckAvailable);
                // Only dependencies test membership. The Check action runs only when a dependency
                // list exists at all.
                bool depExists = isDependency && hasAvailableDependencies && HandleDependencyAction(targetSid.Value, DependencyAction.Check);


                // Compute RefCount.
                if (installAction)
                {
                    // This is an Install action.
                    if (!isDependency && !hasAvailableDependencies && !hasDependencies && !isRollback)
                    {
                        // This app has none dependencies and havent ever had, delete the base file
                        HandleDependencyAction(targetSid.Value, DependencyAction.RemoveAll);
                    }
                    // An app that is already installed but has a count of 0 was installed outside
                    // this count, so it is marked Permanent.
                    if (installed && !isRollback)
                    {
                        ExecutionLogger?.Log(StatusCode: 0,
                                             Message: $"Trying to install an already installed app");
                        if (InstallCountFlags.GetReferenceCount(installCount) == 0)
                        {
                            InstallCountFlags.SetPermanent(ref installCount);
                        }

                        // Example for a root app with allowUserInstall, IsInstalled true and count
                        // 0: Permanent is set, then AssumeManaged is set, and the increment below
                        // raises the count to 1.
                        if (allowUserInstall &&                             // The user is allowed to perform the installation
                            InstallCountFlags.IsPermanent(installCount) &&  // it was installed external from ADC
                            installed)                                      // The app is still installed.
                        {
                            ExecutionLogger?.Log(StatusCode: 0,
                                                 Message: $"Assuming management of user installed application");

                            InstallCountFlags.SetAssumeManaged(ref installCount);
                        }
                        else
                        {
                            // The user is not allowed to perform install or it wasn't installed before. 
                            // It means IF this is a dependency, we allowed assumed management before we knew it was installed. 
                            // In that case, set allowUserInstall back to false. 
                            // Execution logic getting this far just means that our dependency just didn't turn out to be installed through an app, not a dependency.
                            allowUserInstall = false;
                        }
                    }
                    // Only logs the inconsistency. The count is left unchanged.
                    if (!installed && InstallCountFlags.GetReferenceCount(installCount) > 0)
                    {
                        // If this is "true", more likely it means that something have gone wrong.
                        ExecutionLogger?.Log(StatusCode: 0,
                                             Message: $"{(isDependency ? "Dependency" : "App")} should already be installed but wasn't detected.");
                    }

                    // Because && binds tighter than ||, isDependencyCountingAllowed gates only the
                    // dependency half. A root app at count 0 is incremented regardless. A
                    // dependency is incremented when counting is allowed and it is either
                    // unregistered in the root list or at count 0.
                    if ((!isDependency && InstallCountFlags.GetReferenceCount(installCount) == 0) || (isDependency && (!depExists || InstallCountFlags.GetReferenceCount(installCount) == 0)) && isDependencyCountingAllowed)
                    {
                        // Increments by at most one per run, so repeating an install of a root app
                        // that is already counted leaves the count unchanged.
                        InstallCountFlags.IncrementReferenceCount(ref installCount);
                        ExecutionLogger?.Log(StatusCode: 0,
                                             Message: $"Incremented InstallCount to {InstallCountFlags.GetReferenceCount(installCount)}.");
                        Logger.TraceSource.Verbose($"{ExecutionRecord.ManifestId}: Increment reference count to {InstallCountFlags.GetReferenceCount(installCount)} - {installCount}");
                    }

                    // Registers the dependency in the root app's list after counting, so a later
                    // uninstall of this root app sees depExists as true.
                    if (isDependency && !depExists)
                    {
                        HandleDependencyAction(targetSid.Value, DependencyAction.Add);
                    }
                }
                else
                {
                    // This is an UNINSTALL action.
                    if (!isDependencyCountingAllowed)
                    {
                        // With counting disabled, the uninstall only logs and may mark an
                        // installed, uncounted app Permanent. The count itself is never
                        // decremented on this path.
                        ExecutionLogger?.Log(StatusCode: 0,
                                             Message: $"Skipping reference counting of duplicate uninstall.");

                        // Setting the permanent flag to read as installed by user. If the uninstaller was allowed to modify the permanent flag.
                        if (InstallCountFlags.GetReferenceCount(installCount) == 0
                            && installed
                            && !isRollback)
                        {
                            // Same rule as the counted path: installed, count 0, forward run. This
                            // marks the app as user-installed instead of counted.
                            InstallCountFlags.SetPermanent(ref installCount);
                        }
                    }
                    else
                    {
                        // Mirrors the install branch: a root app with no registered or declared
                        // dependencies has its dependency list reset.
                        if (!isDependency && !hasAvailableDependencies && !hasDependencies && !isRollback)
                        {
                            //This app has none known dependencies, delete the base file
                            HandleDependencyAction(targetSid.Value, DependencyAction.RemoveAll);
                        }

                        // Setting the permanent flag to read as installed by user. If the uninstaller was allowed to modify the permanent flag.
                        if (InstallCountFlags.GetReferenceCount(installCount) == 0
                            && installed
                            && !isRollback)
                        {
                            // An installed app with count 0 reached uninstall, so it is treated as
                            // externally installed before any decrement.
                            ExecutionLogger?.Log(StatusCode: 0,
                                                 Message: $"Setting permanent flag on uninstall.");

                            InstallCountFlags.SetPermanent(ref installCount);

                            // Count as if the app was installed, all further checks should handle it the same way as if it was
                            // assume managed with an install count.
                            if (allowUserInstall)
                            {
                                // Only root apps reach this line, because allowUserInstall was
                                // cleared for dependencies. Raising the count to 1 with
                                // AssumeManaged lets the decrement below bring it back to 0, which
                                // reports a count change.
                                InstallCountFlags.IncrementReferenceCount(ref installCount);
                                InstallCountFlags.SetAssumeManaged(ref installCount);

                                Logger.TraceSource.Verbose($"{ExecutionRecord.ManifestId}: Increment reference count to {InstallCountFlags.GetReferenceCount(installCount)} - {installCount}");
                            }
                        }

                        // A count already at 0 is left alone, so a duplicate uninstall never
                        // underflows.
                        if (InstallCountFlags.GetReferenceCount(installCount) == 0)
                        {
                            // App is no longer registered as installed (uninstalled and already at 0. This is a duplicate uninstall)
                            ExecutionLogger?.Log(StatusCode: 0,
                                                 Message: $"{(isDependency ? "Dependency" : "App")} has already been removed.");
                        }
                        else
                        {
                            // Decrements unless a root app is Permanent without AssumeManaged.
                            // Example: root app at count 1 with only Permanent set stays at 1. The
                            // same app with AssumeManaged set drops to 0.
                            if (isDependency || // This is a check for Dependency instead of InstallCountFlags.IsAssumeManaged(installCount) to have apps following the old structure downgrade the dependency to 0.
                                InstallCountFlags.IsAssumeManaged(installCount) || // If user installed, we don't want to decrement the count when uninstalling, as that will downgrade this to 0 reference count and stop counting forever.
                                !InstallCountFlags.IsPermanent(installCount))
                            {
                                // Lowers the count by one. The flags are left as they are.
                                InstallCountFlags.DecrementRefrenceCount(ref installCount);

                                ExecutionLogger?.Log(StatusCode: 0,
                                                     Message: $"Decrementing InstallCount to {InstallCountFlags.GetReferenceCount(installCount)}.");

                                Logger.TraceSource.Verbose($"{ExecutionRecord.ManifestId}: Decrement reference count to {InstallCountFlags.GetReferenceCount(installCount)} - {installCount}");
                            }
                        }

                        // Unregisters the dependency from the root app's list only when it was
                        // found there. A dependency missing from the list is counted down without
                        // a list change.
                        if (isDependency && depExists)
                        {
                            HandleDependencyAction(targetSid.Value, DependencyAction.Remove);
                        }
                    }
                }

                // User installed user with administrative privileges. Do not touch the reference count.
                if (InstallCountFlags.IsPermanent(installCount))
                {
                    // Only logs. Neither branch changes installCount.
                    if (allowUserInstall)
                    {
                        ExecutionLogger?.Log(StatusCode: 0,
                                             Message: $"{(isDependency ? "Dependency" : "App")} was installed externally, but is marked for Assume Management.");
                    }
                    else
                    {
                        ExecutionLogger?.Log(StatusCode: 0,
                                             Message: $"{(isDependency ? "Dependency" : "App")} installed externally and will not be added/removed.");
                    }
                }

                // Rollback keeps the count computed above but takes AssumeManaged and Permanent
                // exactly from the value saved before the forward run.
                if (isRollback)
                {
                    // Reads the value the last forward run saved at the PreviousInstallCount step.
                    // If no forward run saved one, the flags are restored from whatever this read
                    // yields.
                    deploymentRecord.GetValue("PreviousInstallCount", out uint previousCount);
                    if (InstallCountFlags.IsAssumeManaged(previousCount))
                        InstallCountFlags.SetAssumeManaged(ref installCount);
                    else
                        InstallCountFlags.ClearAssumeManaged(ref installCount);

                    // Permanent is copied from the saved value, the same way as AssumeManaged.
                    if (InstallCountFlags.IsPermanent(previousCount))
                        InstallCountFlags.SetPermanent(ref installCount);
                    else
                        InstallCountFlags.ClearPermanent(ref installCount);

                    // When the saved value had Required, an install-direction pass clears Required
                    // and an uninstall-direction pass, the undo of an install, sets it. Without
                    // Required in the saved value, the flag is cleared.
                    if (InstallCountFlags.IsRequired(previousCount))
                    {
                        // During rollback installAction is already inverted, so this is the undo
                        // of an uninstall.
                        if (installAction)
                        {
                            InstallCountFlags.ClearRequired(ref installCount);
                        }
                        else
                        {
                            InstallCountFlags.SetRequired(ref installCount);
                        }
                    }
                    else
                    {
                        InstallCountFlags.ClearRequired(ref installCount);
                    }
                }
                else
                {
                    // Forward runs keep Required only for a required app being installed. Any
                    // uninstall clears it.
                    if (installAction && isRequiredApp)
                    {
                        InstallCountFlags.SetRequired(ref installCount);
                    }
                    else
                    {
                        InstallCountFlags.ClearRequired(ref installCount);
                    }

                    // HideNotifications is only changed on install. An uninstall keeps whatever
                    // the value had.
                    if (installAction)
                    {
                        if (hideNotifications)
                        {
                            InstallCountFlags.SetHideNotifications(ref installCount);
                        }
                        else
                        {
                            InstallCountFlags.ClearHideNotifications(ref installCount);
                        }
                    }
                }

                // Logs the effective allowUserInstall, which is false for every dependency, rather
                // than the AssumeManaged flag.
                ExecutionLogger?.Log(StatusCode: 0,
                                     Message: $"New State --> RefCount: {InstallCountFlags.GetReferenceCount(installCount)}, " +
                                              $"UserInstalled: {InstallCountFlags.IsPermanent(installCount)}, " +
                                              $"OverrideUserInstall: {allowUserInstall}");

                // The whole packed value, count and flags together, is written in one SetValue. A
                // failed write returns the failure status even though PreviousInstallCount may
                // already have been updated.
                if (!deploymentRecord.SetValue("InstallCount", installCount))
                {
                    ExecutionLogger?.Log(StatusCode: 0,
                                         Message: $"Failed to write InstallCount ({installCount})");
                    return (0x80004005u, 0, false);
                }

                // Compares only the reference-count parts. Example: 1 to 0 gives true; setting
                // only Permanent gives false.
                bool installCountChanged = InstallCountFlags.GetReferenceCount(installCount) != InstallCountFlags.GetReferenceCount(installCountCopy);

                // The named tuple elements are ignored by the caller's tuple type, which matches
                // by position.
                return (statusCode: 0, statusMessage: 0, installCountChanged);
            }
        }

        /// <summary>
        /// Returns the stored value from the per-user record, or 0 when there is no SID or the
        /// record cannot be opened. A missing record and a zero count look the same to the caller.
        /// </summary>
        private uint GetDeploymentInstallCount(SecurityIdentifier targetSid, Guid manifestId)
        {
            // Only logs and returns 0. Nothing is thrown.
            if (targetSid == null)
            {
                Logger.TraceSource.Error($"Argument NULL: {targetSid}");
                return 0;
            }

            // Opens with true as the third argument, unlike the writing paths, which pass false.
            if (StateStore.OpenRecord(targetSid.Value, manifestId.AsString(), true, out IStateRecord deploymentRecord))
            {
                using (deploymentRecord)
                {
                    deploymentRecord.GetValue("InstallCount", out uint installCount);
                    return installCount;
                }
            }
            // Falls through to 0 when the record does not exist or cannot be opened.
            return 0;
        }

        /// <summary>
        /// External handler for dependency counting and reading in the dependency record context. 
        /// </summary>
        /// <param name="action">Dependency record action</param>
        /// <returns> Returns false if the requested action and path failed in the require state. </returns>
        private bool HandleDependencyAction(string targetSid, DependencyAction action)
        {
            // The list lives in the root manifest's record under the given SID, not in the
            // dependency's own record.
            if (StateStore.OpenRecord(targetSid, ExecutionRecord.RootManifestId.AsString(), false, out IStateRecord depRecord))
            {
                Logger.TraceSource.Information($"OpenDeploymentRecord context: {ExecutionRecord.RootManifestId}");

                using (depRecord)
                {
                    // Dependency Check
                    bool haveRegisteredDependencies = depRecord.GetValue("ReferencedDependencies", out string manifestsGuids);
                    // A missing value becomes empty so that the string calls below do not need
                    // null checks.
                    manifestsGuids = manifestsGuids ?? "";
                    // The list is upper-cased before every search, and Add and Remove write back
                    // this upper-cased form.
                    manifestsGuids = manifestsGuids.ToUpper();

                    switch (action)
                    {
                        // Reports only whether the value exists. An empty but present list still
                        // returns true.
                        case DependencyAction.CheckAvailable:
                            return haveRegisteredDependencies;
                        // Membership is a substring search over the concatenated ids, returning
                        // false when the list is absent or the id is not found.
                        case DependencyAction.Check:
                            // Returns false when there is no list at all, even if the manifest
                            // would otherwise match.
                            if (!haveRegisteredDependencies || !manifestsGuids.Contains(ExecutionRecord.ManifestId.AsString()))
                            {
                                ExecutionLogger?.Log(StatusCode: 0,
                                         Message: $"Registered dependency not found: " + ExecutionRecord.ManifestId.AsString());
                                return false;
                            }
                            ExecutionLogger?.Log(StatusCode: 0,
                                         Message: $"Registered dependency found: {ExecutionRecord.ManifestId} ");
                            break;
                        // Adds the id only when it is absent, so calling Add twice leaves one
                        // entry. Ids are joined with no separator.
                        case DependencyAction.Add:
                            if (!haveRegisteredDependencies || !manifestsGuids.Contains(ExecutionRecord.ManifestId.AsString()))
                            {
                                if (!haveRegisteredDependencies)
                                {
                                    manifestsGuids = ExecutionRecord.ManifestId.AsString();
                                }
                                else
                                {
                                    // Appends directly after the previous id. Lookups therefore
                                    // depend on each id string having a fixed length.
                                    manifestsGuids += ExecutionRecord.ManifestId.AsString();
                                }
                                depRecord.SetValue("ReferencedDependencies", manifestsGuids);
                                ExecutionLogger?.Log(StatusCode: 0,
                                         Message: $"Added registered dependency: {ExecutionRecord.ManifestId}");
                            }
                            break;
                        case DependencyAction.Remove:
                            // Removing an id that is not listed changes nothing and still returns
                            // true.
                            if (haveRegisteredDependencies && manifestsGuids.Contains(ExecutionRecord.ManifestId.AsString()))
                            {
                                // Deletes every occurrence of the id string from the
                                // concatenation.
                                manifestsGuids = manifestsGuids.Replace(ExecutionRecord.ManifestId.AsString(), "");
                                depRecord.SetValue("ReferencedDependencies", manifestsGuids);
                                ExecutionLogger?.Log(StatusCode: 0,
                                         Message: $"Removed registered dependency: {ExecutionRecord.ManifestId}");
                            }
                            break;
                        // Writes an empty string rather than deleting the value, so CheckAvailable
                        // still returns true afterwards.
                        case DependencyAction.RemoveAll:
                            ExecutionLogger?.Log(StatusCode: 0,
                                         Message: $"Reset registered dependencies.");
                            // Unlike Add and Remove, RemoveAll reports whether the write
                            // succeeded.
                            return depRecord.SetValue("ReferencedDependencies", "");
                        // Any other enum value is rejected with false and nothing is written.
                        default:
                            Logger.TraceSource.Error($"Unrecognized action: {action}");
                            return false;
                    }
                }
            }
            else
            {
                // An unopened root record makes every action, CheckAvailable included, return
                // false.
                ExecutionLogger?.Log(StatusCode: 0,
                                     Message: $"Failed to load root deployment record {ExecutionRecord.RootManifestId} for targetSid {targetSid}");
                return false;
            }

            // Check-hit, Add and Remove reach this line and report true even when no write was
            // needed.
            return true;
        }
    }
}
