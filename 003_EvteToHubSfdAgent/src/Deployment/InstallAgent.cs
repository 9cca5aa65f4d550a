/*
 * Decides on each run whether the agent should uninstall itself or just keep its scheduled tasks
 * in place. If a persisted uninstall flag is present, it runs a staged uninstall; otherwise it
 * makes sure the tasks exist. The staged uninstall reads the flag's timestamp and the retry and
 * timeout overrides from the state store. It waits while queued operations are unfinished, or
 * while a one-interval grace delay runs. Then it unregisters the COM dll with regsvr32 and deletes
 * binaries, the executable folder, the scheduled tasks, the data folder and the registry data.
 * Retries happen by rescheduling the install validation task, not by looping in process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.TaskScheduler;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Common.Utils;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Tasks;
using EvteTo.Hub.SfdAgent.Utils;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public class InstallAgent
    {
        /// <summary>
        /// System directory path, used to locate the registered dll and to decide whether the
        /// legacy folder and system32 are the same place.
        /// </summary>
        private readonly string system32Path = Environment.GetFolderPath(Environment.SpecialFolder.System);
        private readonly TaskSchedulerService taskSchedulerService;
        private readonly IStateStore stateStore;
        /// <summary>
        /// Set only by SaveLanvaRenMDMDll and read by DeleteLegacyBinaries. While it is null or
        /// empty, legacy cleanup only targets the system32 copies.
        /// </summary>
        private string lastLanvaRenMdmDllPath;
        public InstallAgent(TaskSchedulerService taskSchedulerService,
                            IStateStore stateStore)
        {
            this.taskSchedulerService = taskSchedulerService;
            this.stateStore = stateStore;
        }

        /// <summary>
        /// Default seconds between uninstall attempts; the common store value
        /// "UninstallRetrySeconds" overrides it.
        /// </summary>
        private const int UninstallRetrySecondsDefault = 30;
        /// <summary>
        /// Default age in seconds of the uninstall flag after which the queue check is ignored; the
        /// common store value "UninstallTimeoutSeconds" overrides it.
        /// </summary>
        private const int UninstallTimeoutSecondsDefault = 14400; // 4 hours

        /// <summary>
        /// Returns false for a null store. With the uninstall flag set, it returns the negation of
        /// the uninstall's completed value. Without the flag, it returns EnsureTasks' result.
        /// </summary>
        public async Task<bool> RunAsync(CancellationToken cancellationToken)
        {
            if (stateStore == null)
            {
                Logger.TraceSource.Error("State store is NULL!");
                return false;
            }

            // Using the uninstall flag, skip this logic if the service was uninstalled
            var uninstallFlag = stateStore.GetFlag("UninstallFlag", out var uninstallFlagTimestamp);
            Logger.TraceSource.Information($"UninstallFlag: {uninstallFlag}, uninstallFlagTimestamp: {uninstallFlagTimestamp}");

            if (uninstallFlag)
            {
                // completed is false when the validation task was missing or an unregister or
                // DeleteSelf step failed, so RunAsync returns true then. A blocked, rescheduled
                // pass, an exception and a successful pass all report completed true, so RunAsync
                // returns false.
                return !(await TryUninstallAsync().SuppressContextFlow()).completed;
            }

            return taskSchedulerService.EnsureTasks();
        }

        /// <summary>
        ///     Checks for the uninstall flag and calls <see cref="DeleteSelf" /> when it's found. If
        ///     it fails to self-delete, it reschedules the task after the uninstall retry interval.
        /// </summary>
        /// <returns>Object indicating whether uninstall is complete, task is running, or an error occurred</returns>
        public async Task<(bool completed, bool taskInNormalState, bool continueRunning)> TryUninstallAsync()
        {
            // A missing store reports completed with continueRunning false, the same shape as the
            // exception path.
            if (stateStore == null)
            {
                Logger.TraceSource.Error("State store is NULL!");
                return (true, false, false);
            }

            try
            {
                // The install validation task doubles as the vehicle for uninstall retries: it is
                // rescheduled below instead of waiting in process. The using statement disposes it
                // on every exit path.
                using var task = TaskService.Instance.GetTask(SfdConstants.Tasks.InstallValidationPath);

                // With no task there is nothing to reschedule, so self-deletion runs at once
                // without the queue check or grace delay. SaveLanvaRenMDMDll is not called here,
                // so unless an earlier call on this instance stored the dll path, only the
                // system32 binaries are targeted.
                if (task == null)
                {
                    Logger.TraceSource.Information("Uninstall task is null. Calling DeleteSelf and exiting.");
                    DeleteSelf();
                    return (false, true, false);
                }

                // An override is logged only when it differs from the default, so the normal case
                // stays quiet.
                var UninstallRetrySeconds = stateStore.GetCommonStoreValue("UninstallRetrySeconds", UninstallRetrySecondsDefault);
                if (UninstallRetrySeconds != UninstallRetrySecondsDefault)
                {
                    Logger.TraceSource.Information($"Uninstall retry seconds override: {UninstallRetrySeconds}");
                }

                var UninstallTimeoutSeconds = stateStore.GetCommonStoreValue("UninstallTimeoutSeconds", UninstallTimeoutSecondsDefault);
                if (UninstallTimeoutSeconds != UninstallTimeoutSecondsDefault)
                {
                    Logger.TraceSource.Information($"Uninstall timeout seconds override: {UninstallTimeoutSeconds}");
                }

                Logger.TraceSource.Information($"uninstallRetrySeconds={UninstallRetrySeconds}, uninstallTimeoutSeconds={UninstallTimeoutSeconds}");

                // Replace all triggers and the time we schedule next by deleting current time trigger, if any
                task?.ClearTriggers(TaskTriggerType.Time);

                // Only the flag's age can raise this to true below; a forced uninstall bypasses
                // both the queue block and the grace delay.
                var forceUninstall = task == null;
                // One timestamp is captured so the flag age and the last-attempt age are measured
                // against the same instant.
                var utcNow = DateTime.UtcNow;

                // When the uninstall flag is set, check if the timeout has been exceeded if so, force the uninstall to continue
                var uninstallFlag = stateStore.GetFlag("UninstallFlag", out var timestamp);
                if (uninstallFlag)
                {
                    var secondsSince = utcNow.Subtract(timestamp).TotalSeconds;
                    Logger.TraceSource.Information($"Seconds since created: {secondsSince}, UNINSTALL_TIMEOUT_SECONDS={UninstallTimeoutSeconds}");
                    // With the default 14400 s, a flag set 14500 s ago forces the uninstall. One
                    // set 3600 s ago logs 10800 s remaining and leaves the decision to the queue
                    // check.
                    if (secondsSince > UninstallTimeoutSeconds)
                    {
                        forceUninstall = true;

                        Logger.TraceSource.Warning($"It's been {secondsSince} seconds since uninstall flag set!!! Forcing uninstall.");
                    }
                    else
                    {
                        Logger.TraceSource.Information($"It's been {secondsSince} seconds since uninstall flag set. Timeout in {UninstallTimeoutSeconds - secondsSince} seconds.");
                    }
                }

                // continueUninstall stays true unless regsvr32 or DeleteSelf fails. blocked starts
                // true, so a pass that only sets the flag is treated as blocked and rescheduled.
                var continueUninstall = true;
                var blocked = true;

                // Public callers may arrive without the flag. This pass records the flag and
                // clears the attempt marker, so actual removal starts on a later scheduled run.
                if (!uninstallFlag)
                {
                    // Set the uninstall flag
                    stateStore.SetFlag("UninstallFlag", true);
                    stateStore.SetFlag("UninstallAttemptedFlag", false);
                }
                else
                {
                    // Blocked while any queued operation has not reached a final state; see
                    // IsUninstallBlocked.
                    blocked = IsUninstallBlocked();
                    Logger.TraceSource.Information($"IsUninstallBlocked => {blocked}");

                    if (blocked)
                    {
                        // Clearing the attempt marker while blocked means a fresh grace delay
                        // starts once the queue drains.
                        stateStore.SetFlag("UninstallAttemptedFlag", false);
                    }
                    else if (!forceUninstall)
                    {
                        // uninstall is otherwise unblocked, but give mdm time to queue additional uninstalls
                        var attempted = stateStore.GetFlag("UninstallAttemptedFlag", out var lastTimestamp);
                        // The first unblocked pass only marks an attempt; a later pass proceeds
                        // once the retry interval has passed since that marker. With retry 30:
                        // marker at t=0, a run at t=12 stays blocked and a run at t=31 proceeds.
                        if (attempted)
                        {
                            var secondsSince = utcNow.Subtract(lastTimestamp).TotalSeconds;
                            Logger.TraceSource.Information($"Seconds since last attempt: {secondsSince}, uninstallRetrySeconds={UninstallRetrySeconds}");
                            if (secondsSince < UninstallRetrySeconds)
                            {
                                Logger.TraceSource.Information($"Delaying SFD uninstall to allow MDM to queue additional uninstalls. Seconds since last attempt: {secondsSince}");
                                blocked = true;
                            }
                        }
                        else
                        {
                            // First unblocked pass: set the attempt marker and treat the pass as
                            // blocked so the task is rescheduled.
                            Logger.TraceSource.Information("Delaying SFD uninstall to allow MDM to queue additional uninstalls");
                            stateStore.SetFlag("UninstallAttemptedFlag", true);

                            // simulate uninstall block
                            blocked = true;
                        }
                    }
                }

                // Removal runs when the queue is clear and the grace delay has passed, or when the
                // timeout forced it regardless of the queue.
                if (!blocked || forceUninstall)
                {
                    // The dll path is looked up and stored before the unregister step so
                    // DeleteLegacyBinaries can find the file and its folder later.
                    SaveLanvaRenMDMDll();

                    Logger.TraceSource.Information($"Running DllUnregisterServer Blocked = {blocked}, forceUninstall = {forceUninstall}");

                    // SkipLegacyDataCleanup is held at false only around the regsvr32 call and is
                    // removed right after it.
                    stateStore.SetFlag("SkipLegacyDataCleanup", false);
                    var mdmDllPath = Path.Combine(system32Path, "LanvaRenMDM.dll");
                    if (File.Exists(mdmDllPath))
                    {
                        // /u unregisters and /s suppresses dialogs; the command is given 30
                        // seconds. A nonzero exit code marks the pass as failed, but DeleteSelf
                        // still runs below.
                        var result = await ProcessUtils.RunCommandAsync($"regsvr32 /u /s {mdmDllPath}", null, TimeSpan.FromSeconds(30)).ConfigureAwait(false);
                        if (result != 0)
                        {
                            continueUninstall = false;
                            Logger.TraceSource.Error($"DllUnregisterServer failed with {result}");
                        }
                        else
                        {
                            Logger.TraceSource.Information("DllUnregisterServer succeeded.");
                        }
                    }
                    else
                    {
                        Logger.TraceSource.Information("LanvaRenMDM.dll does not exists. Skipping DllUnregisterServer");
                    }

                    stateStore.ClearFlag("SkipLegacyDataCleanup");
                    // The data folder and registry data are removed only after the binaries, the
                    // executable folder and the tasks have gone.
                    if (DeleteSelf())
                    {
                        Logger.TraceSource.Information("DeleteSelf succeeded.");

                        CleanupLanvaRenMDMFolder();

                        DeleteRegistryData();
                    }
                    else
                    {
                        continueUninstall = false;
                        Logger.TraceSource.Error("DeleteSelf failed");
                    }
                }

                // A blocked pass or a failed step reschedules the validation task. The retry value
                // is converted to milliseconds, so 30 s becomes 30000.
                if (blocked || !continueUninstall)
                {
                    // Schedule again uininstall flow
                    task.Schedule(UninstallRetrySeconds * 1000); // milliseconds

                    Logger.TraceSource.Warning($"ScheduleTask({SfdConstants.Tasks.InstallValidationPath}, {UninstallRetrySeconds} seconds) OK");
                }

                // The middle value is false on this path, unlike the missing-task path.
                return (continueUninstall, false, true);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the state store or from scheduling, reports
                // completed with continueRunning false and no reschedule.
                Logger.TraceSource.Error($"Unable to schedule/execute uninstall task, err {ex}");
                return (true, false, false);
            }
            finally
            {
                Logger.TraceSource.Information($"Returning");
            }
        }

        /// <summary>
        ///     Deletes the agent data folder, keeping the app deployment cache when it is preserved by policy.
        /// </summary>
        public bool CleanupLanvaRenMDMFolder()
        {
            try
            {
                // Base folder of the agent's application data; only its immediate subfolders are
                // handled one by one.
                var lanvaRenMDMfolder =  AppDataFolder.GetBasePathStatic();
                if (Directory.Exists(lanvaRenMDMfolder))
                {
                    Logger.TraceSource.Information($"LanvaRenMDM exists, deleting now");
                    bool skipSupportFolder = false;
                    bool removeBaseFolder = true;

                    var di = new DirectoryInfo(lanvaRenMDMfolder);
                    foreach (var folder in di.EnumerateDirectories())
                    {
                        Logger.TraceSource.Information($"Processing directory {folder.FullName}");

                        //skip deleting appdeploymentcache and related subfolders if specified
                        if (folder.Name.Equals(SfdConstants.Folder.AppDeploymentCache.ToString()) &&
                            stateStore.IsPolicySet(SfdConstants.PolicyNames.KeepAppData))
                        {
                            Logger.TraceSource.Information($"KeepAppData policy set, not deleting AppDeploymentCache folder");
                            // Keeping any subfolder means the base folder cannot be deleted
                            // recursively, so the final delete is skipped.
                            removeBaseFolder = false;
                            continue;
                        }

                        if (folder.Name.Equals(SfdConstants.Folder.Support.ToString()))
                        {
                            // The UninstallDebug flag keeps the Support folder and, like the
                            // KeepAppData case, the base folder.
                            if (stateStore.HasFlag("UninstallDebug") || skipSupportFolder)
                            {
                                Logger.TraceSource.Information($"UninstallDebug set or running a debug build, not deleting Support folder ");
                                removeBaseFolder = false;
                                continue;
                            }

                            // Must remove all logger sinking when deleting the agent folder, otherwise logging will keep the file and folders locked
                            Logger.RemoveTraceSource(Logger.TraceSource.Name);

                            // close
                            Logger.TraceSource.Flush();
                            // Flushing before closing writes pending entries before the folder is
                            // removed.
                            Logger.TraceSource.Close();
                        }

                        // Recursive delete. If it throws, the remaining subfolders and the base
                        // folder are left, and the method returns false.
                        folder.Delete(true);
                        Logger.TraceSource.Information($"Deleted directory {folder.FullName}");
                    }

                    if (removeBaseFolder)
                    {
                        // This recursive delete also removes files that sit directly in the base
                        // folder, which the loop never touches.
                        Directory.Delete(lanvaRenMDMfolder, true);
                    }
                }
                else
                {
                    Logger.TraceSource.Information($"LanvaRenMDM already deleted");
                }

            }
            catch (Exception e)
            {
                Logger.TraceSource.Error($"CleanupLanvaRenMDMFolder err {e}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Delete all registry data of the agent
        /// </summary>
        public bool DeleteRegistryData()
        {
            // cleanup only non app related registry data 
            if (stateStore.IsPolicySet(SfdConstants.PolicyNames.KeepApps))
            {
                Logger.TraceSource.Information($"KeepApps policy set, cleanup only non app related registry data");
                // With KeepApps, the base record survives; only its own values and some specific
                // stores are cleared.
                return DeleteNonAppRegistryData();
            }

            // The method returns false when the base record cannot be opened, without trying any
            // deletion.
            if (!stateStore.OpenBaseRecord(false, out var stateRecord))
            {
                Logger.TraceSource.Error("Failed to open LanvaRenMDM registry record");
                return false;
            }

            // Deleting the base record removes the whole agent registry data in one call.
            if (!stateRecord.Delete())
            {
                Logger.TraceSource.Error("Failed to delete LanvaRenMDM registry record");
                return false;
            }

            Logger.TraceSource.Information("Successful");
            return true;
        }

        /// <summary>
        ///     delete non app related registry data
        /// </summary>
        /// <returns></returns>
        public bool DeleteNonAppRegistryData()
        {
            if (!stateStore.OpenBaseRecord(false, out var stateRecord))
            {
                Logger.TraceSource.Error("Failed to open LanvaRenMDM registry record");
                return false;
            }

            // Item1 of each entry is the value name. Only values stored directly on the base
            // record are removed here.
            foreach (var subValues in stateRecord.GetValues())
            {
                var name = subValues.Item1;
                Logger.TraceSource.Information($"Deleteing name {name}");

                stateRecord.DeleteValue(name);
            }

            // Failures deleting the Common or Queue store, or the Default record in Policy, are
            // logged but do not change the result. Once the record opens, the method returns true.
            if (!stateStore.DeleteStore("Common"))
            {
                Logger.TraceSource.Error("Failed to delete Common store");
            }

            if (!stateStore.DeleteStore("Queue"))
            {
                Logger.TraceSource.Error("Failed to delete Queue store");
            }

            if (!stateStore.DeleteRecord("Policy", SfdConstants.StoreNames.Default))
            {
                Logger.TraceSource.Error($"Failed to delete {SfdConstants.StoreNames.Default} record in Policy store");
            }

            Logger.TraceSource.Information("Successful");
            return true;
        }

        /// <summary>
        ///     Removes the legacy binaries, the root execution directory and the agent tasks
        /// </summary>
        public bool DeleteSelf()
        {
            try
            {
                // If legacy binary removal fails, the executable folder and the tasks are left in
                // place and false is returned.
                if (!DeleteLegacyBinaries())
                {
                    return false;
                }

                var folder = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location);
                Logger.TraceSource.Information($"Deleting self. Self Path: '{folder}'. LanvarenMdm.dll path: '{lastLanvaRenMdmDllPath}'");

                // A failed folder delete is only a warning; the method still deletes the tasks and
                // reports success.
                if (!SysIO.DeleteFolderComponent(folder, true))
                {
                    Logger.TraceSource.Warning($"Failed to delete folder: {folder}");
                }

                // perform tasks deletion at the end to make sure all logs are recorded otherwise logs will get cut for next several actions.
                // remove sfx tasks
                Logger.TraceSource.Information("DeleteTasks Sfx tasks if present.");
                // Tasks are deleted last so that logging from the earlier steps is not cut off.
                var response = TaskUtils.DeleteTasks(SfdConstants.Tasks.TasksFolder);
                Logger.TraceSource.Information($"DeleteTasks result: {response}");

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Stores the dll path found by the identifier and returns true. An empty result returns
        /// false and leaves any earlier stored path unchanged.
        /// </summary>
        private bool SaveLanvaRenMDMDll()
        {
            var dllPath = Sys.GetDllPath("{9373DB1D-F6CB-4A66-BD39-ABFEB3A5B523}");
            if (!dllPath.IsNullOrEmpty())
            {
                Logger.TraceSource.Information($"LanvarenMdm.dll path saved: {dllPath}");
                lastLanvaRenMdmDllPath = dllPath;

                return true;
            }

            return false;
        }

        private bool DeleteLegacyBinaries()
        {
            try
            {
                Logger.TraceSource.Information("Deleting legacy binaries.");

                string folder = null;

                // Only a stored path gives a legacy folder to clean; otherwise folder stays null
                // and only the system32 copies are targeted below.
                if (!lastLanvaRenMdmDllPath.IsNullOrEmpty())
                {
                    // folder is legacy dll path
                    folder = Path.GetDirectoryName(lastLanvaRenMdmDllPath);

                    // Delete attempts repeat about once per second until one succeeds or 30
                    // seconds pass. The delay is waited on synchronously, so the calling thread
                    // blocks for up to that long.
                    var timer = new Stopwatch();
                    timer.Start();

                    const int TimeoutMs = 30000;

                    // the file may still be in use, wait up to 30 seconds.
                    while (timer.Elapsed.TotalMilliseconds < TimeoutMs &&
                            !SysIO.DeleteFileComponent(lastLanvaRenMdmDllPath, false))
                    {
                        Logger.TraceSource.Information($"Waiting up to {TimeoutMs / 1000} seconds for LanvaRenMdm.dll to be deleted.");
                        System.Threading.Tasks.Task.Delay(1000).ConfigureAwait(false).GetAwaiter().GetResult();
                    }

                    // Companion executables beside the dll are removed with a single attempt each.
                    SysIO.DeleteFileComponent(Path.Combine(folder, "DeployCmd.exe"), false);
                    SysIO.DeleteFileComponent(Path.Combine(folder, "AWSurrogate.exe"), false);
                }
                else
                {
                    Logger.TraceSource.Information("LanvaRenMdm.dll not currently registered.");
                }

                // When the legacy folder was unknown or not system32, the system32 copies are also
                // removed. When it was system32, those files were already handled above.
                if ((folder == null || folder.IsNullOrEmpty() || !folder.Equals(system32Path, StringComparison.OrdinalIgnoreCase)))
                {
                    SysIO.DeleteFileComponent(Path.Combine(system32Path, "LanvaRenMdm.dll"), false);
                    SysIO.DeleteFileComponent(Path.Combine(system32Path, "DeployCmd.exe"), false);
                    SysIO.DeleteFileComponent(Path.Combine(system32Path, "AWSurrogate.exe"), false);
                }

                // Individual file delete results are ignored; only an exception makes this return
                // false.
                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }

        public bool IsUninstallBlocked()
        {
            // A missing queue store means nothing is pending, so uninstall is not blocked.
            if (!stateStore.OpenStore("Queue", true, out var queueStore))
            {
                Logger.TraceSource.Information($"Operation queue key not found.");
                return false;
            }

            // assume it's unblocked and keep track of why it isn't.
            var isBlocked = false;

            using (queueStore)
            {
                // Each subkey of the queue store is one operation and is disposed after its state
                // is read.
                foreach (var operationStore in queueStore)
                {
                    using (operationStore)
                    {
                        var state = operationStore.GetValue("ExecutionState", ExecutionPlanState.None);

                        // An operation without an ExecutionState is logged and skipped; it does
                        // not block.
                        if (state == ExecutionPlanState.None)
                        {
                            Logger.TraceSource.Error($"Error reading 'ExecutionState' for Subkey '{operationStore.Name}'" +
                                             "All operations must have an ExecutionState which represents their final state before uninstallation can proceed.");
                            continue;
                        }

                        // Any other state blocks removal; finished operations do not.
                        if ((state == ExecutionPlanState.Complete || state == ExecutionPlanState.Cancelled))
                        {
                            var flags = (OperationFlags)operationStore.GetValue("OperationFlags", 0u);
                            if (flags.HasFlag(OperationFlags.NewSource) || flags.HasFlag(OperationFlags.NewJson))
                            {
                                Logger.TraceSource.Warning($"Operation {operationStore.Name} is complete and is waiting to sync the data." +
                                                   "But the hub agent is already uninstalled and sync cannot complete, do not block the uninstallation.");
                            }

                            continue;
                        }

                        // Any other state blocks uninstall; the loop still visits and disposes the
                        // remaining operations.
                        isBlocked = true;
                    }
                }
            }

            return isBlocked;
        }
    }

}
