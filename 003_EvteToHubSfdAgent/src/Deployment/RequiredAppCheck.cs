/*
 * Decides, on a schedule, which apps from the per-user or system state store should get install or
 * detect operations, and queues them. RunAsync is the entry point: it skips the very first run and
 * runs closer than ten minutes apart unless the machine has rebooted since. It then picks a
 * detection slot and runs CreateAppOperationsAsync twice, once for the system and once for the
 * targeted user. GetApps lazily filters the store's app records by slot and install state, and
 * CreateAppOperationsAsync turns each selected app into a queued operation. Finally it optionally
 * reschedules its own scheduled task and stamps the last-run flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading.Tasks;
using Microsoft.Win32.TaskScheduler;
using Task = System.Threading.Tasks.Task;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment.Utils;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Tasks;
using EvteTo.Hub.SfdAgent.Utils;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public class RequiredAppCheck
    {
        private readonly OperationQueue operationQueue;
        private readonly IStateStore stateStore;
        private readonly Settings settings;
        private readonly Sids sids;
        private readonly FeatureFlags featureFlags;
        private readonly IDetectionSlotHelper detectionSlotHelper;
        private readonly ISys sys;
        private readonly ISfdFlags sfdFlags;

        /// <summary>
        /// All eight dependencies are required; any null argument throws ArgumentNullException
        /// before a field is set.
        /// </summary>
        public RequiredAppCheck(
            OperationQueue operationQueue,
            IStateStore stateStore,
            Settings settings,
            Sids sids,
            FeatureFlags featureFlags,
            ISfdFlags sfdFlags,
            IDetectionSlotHelper detectionSlotHelper,
            ISys sys)
        {
            this.operationQueue = operationQueue ?? throw new ArgumentNullException(nameof(operationQueue));
            this.stateStore = stateStore ?? throw new ArgumentNullException(nameof(stateStore));
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
            this.sids = sids ?? throw new ArgumentNullException(nameof(sids));
            this.featureFlags = featureFlags ?? throw new ArgumentNullException(nameof(featureFlags));
            this.sfdFlags = sfdFlags ?? throw new ArgumentNullException(nameof(sfdFlags));
            this.detectionSlotHelper = detectionSlotHelper ?? throw new ArgumentNullException(nameof(detectionSlotHelper));
            this.sys = sys ?? throw new ArgumentNullException(nameof(sys));
        }

        public async Task<bool> RunAsync()
        {
            Logger.TraceSource.Information("RequiredAppCheckTask.RunAsync Entry");
            // Only when the flag can't be read and its value equals the UTC minimum date is this
            // treated as the very first run: the flag is set and nothing else happens, and true is
            // returned so the caller sees success.
            if ((!sfdFlags.GetFlag(nameof(FlagName.RequiredAppsLastRun), out DateTime requiredAppsLastRun)
                    && requiredAppsLastRun == DateTime.MinValue.ToUniversalTime()))
            {
                Logger.TraceSource.Information("RequiredAppCheck - Ignoring first run.");
                sfdFlags.SetFlag(nameof(FlagName.RequiredAppsLastRun), true);
                // stop further evaluations for this run. as entries were just setup for RequiredApp deployment
                return true;
            }
            // When boot time is at or after the last run, the ten-minute throttle below is
            // bypassed and slot 0 is used.
            bool isFirstRunAfterSystemStart = IsFirstRunAfterSystemStart(requiredAppsLastRun);

            TimeSpan diff = DateTime.UtcNow - requiredAppsLastRun;
            // Example: last run 08:00, now 08:04, no reboot since, so diff is 4 minutes and the
            // run returns true without doing work or touching the last-run flag.
            if (!isFirstRunAfterSystemStart && diff < TimeSpan.FromMinutes(10))
            {
                Logger.TraceSource.Information(string.Format("RequiredAppCheck - Run too soon. Last run: {0:u}, diff: {1}", requiredAppsLastRun, diff));
                return true;
            }

            Logger.TraceSource.Information(string.Format("RequiredAppCheck - Last run: {0:u}, diff: {1} run on system start up: {2}", requiredAppsLastRun, diff, isFirstRunAfterSystemStart));

            bool success = true;

            int nextDetectionSlot = 0;
            // On the first run after boot RetrieveNextDetectionSlot isn't called and the slot
            // stays 0, which GetApps reads as "installed required apps"; otherwise nothing is
            // queued if no slot can be retrieved.
            if (isFirstRunAfterSystemStart || detectionSlotHelper.RetrieveNextDetectionSlot(out nextDetectionSlot))
            {
                if (settings.GetValue<string>("AccountID", out string accountId))
                {
                    success = await CreateAppOperationsAsync(accountId, null, nextDetectionSlot).SuppressContextFlow();
                }
                else
                {
                    // A missing account ID is only logged: success stays true, so the
                    // targeted-user pass below still runs.
                    Logger.TraceSource.Warning("AccountId value not found.");
                }

                if (success)
                {
                    // The user pass runs only if the system pass succeeded; a missing targeted
                    // user SID is logged but doesn't fail the run.
                    if (sids.GetTargetedUserSid(out string targetedUserSid))
                    {
                        success = await CreateAppOperationsAsync(accountId, targetedUserSid, nextDetectionSlot).SuppressContextFlow();
                    }
                    else
                    {
                        Logger.TraceSource.Warning("TargetedUserSID value not found.");
                    }
                }

                // The slot only advances on regular, successful runs, so a failed slot is tried
                // again on the next run and the boot-time pass doesn't consume a slot.
                if (!isFirstRunAfterSystemStart && success)
                {
                    detectionSlotHelper.UpdateNextDetectionSlot();
                }
            }

            try
            {
                // Allow interval to be overridden via setting
                if (settings.GetValue<uint>("RequiredAppsIntervalOverride", out uint overridePollingInterval))
                {
                    Logger.TraceSource.Information(string.Format("Required apps task interval is overridden to {0} minutes", overridePollingInterval));
                    using (Microsoft.Win32.TaskScheduler.Task task = TaskService.Instance.GetTask(SfdConstants.Tasks.RequiredAppsCheckPath))
                    {
                        // The setting is in minutes and Schedule gets milliseconds: an override of
                        // 30 gives 30 * 60 * 1000 = 1,800,000.
                        task.Schedule((int)(overridePollingInterval * 60 * 1000));
                        Logger.TraceSource.Information(string.Format("Scheduled this task after {0} minutes", overridePollingInterval));
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(string.Format("Unable to schedule deployment queue task, err {0}", ex));
                // A scheduling failure returns false before the last-run flag is set, even if all
                // operations were queued.
                return false;
            }

            // Reached whether or not queuing succeeded, so a failed pass still resets the
            // ten-minute throttle.
            sfdFlags.SetFlag(nameof(FlagName.RequiredAppsLastRun), true);
            Logger.TraceSource.Information(string.Format("RequiredAppCheckTask.RunAsync Exit. CreateAppOperations: {0}", success));
            return success;
        }

        /// <summary>
        /// An iterator, so nothing here runs, not even the logging or opening the store, until the
        /// caller enumerates. A null or blank sid selects the system SID's store. Each yielded
        /// tuple is an app ID with its IsInstalled and InstallCount values.
        /// </summary>
        public IEnumerable<(Guid id, bool isInstalled, uint installCount)> GetApps(string sid, int executingDetectionSlot)
        {
            Logger.TraceSource.Information($"{nameof(sid)} : {sid} : {executingDetectionSlot}");
            string subkeyToOpen = String.IsNullOrWhiteSpace(sid) ?
                                Sids.GetSystemSid() : sid;

            Logger.TraceSource.Information("Opening State Store: " + subkeyToOpen);
            bool detectionJobsEnabled = featureFlags.IsRunDetectionJobsEnabled;
            Logger.TraceSource.Information("Running detection jobs is " + (!detectionJobsEnabled ? "not " : string.Empty) + "enabled.");
            // The store is opened read-only; it and each child record are disposed when
            // enumeration ends or the enumerator is disposed.
            if (stateStore.OpenStore(subkeyToOpen, readOnly: true,
                    create: true, out IStateRecord sessionsRecord))
            {
                using (sessionsRecord)
                {
                    foreach (IStateRecord appRecord in sessionsRecord)
                    {
                        using (appRecord)
                        {
                            Guid appId = default;
                            // Child records are named by app GUID; any name that doesn't parse is
                            // skipped.
                            if (!GuidExtensions.FromString(appRecord.Name, ref appId))
                            {
                                Logger.TraceSource.Error("Invalid appId " + appRecord.Name);
                                continue;
                            }

                            // Records missing InstallCount or IsInstalled are skipped entirely
                            // rather than defaulted.
                            if (!appRecord.GetValue(
                                    "InstallCount",
                                    out uint installCount))
                            {
                                Logger.TraceSource.Warning(
                                    string.Format("Failed to read InstallCount for app {0}", appId));
                                continue;
                            }

                            if (!appRecord.GetValue(
                                    "IsInstalled",
                                    out bool isInstalled))
                            {
                                Logger.TraceSource.Warning(
                                    string.Format("Failed to read IsInstalled for app {0}", appId));
                                continue;
                            }

                            int detectionSlot;
                            if (!appRecord.GetValue(
                                "DetectionSlot",
                                out detectionSlot))
                            {
                                Logger.TraceSource.Information(
                                    string.Format("Failed to read DetectionSlot for app {0}", appId));
                                // A record without a DetectionSlot gets one generated through the
                                // helper for this store and app; if that fails the app is skipped.
                                if (!detectionSlotHelper.GenerateAppDetectionSlot(subkeyToOpen, appId, out detectionSlot))
                                {
                                    Logger.TraceSource.Error(
                                        string.Format("Failed to add DetectionSlot for app {0}", appId));
                                    continue;
                                }
                            }

                            // Two ways to be selected. With detection jobs enabled, an app whose
                            // slot equals the executing slot is yielded (executing 3, app slot 3).
                            // With executing slot 0, every installed app whose InstallCount marks
                            // it required is yielded, whatever its own slot.
                            if ((detectionJobsEnabled && executingDetectionSlot == detectionSlot) ||
                                (executingDetectionSlot == 0 && isInstalled && InstallCountFlags.IsRequired(installCount)))
                            {
                                Logger.TraceSource.Information(
                                    string.Format("Found an app {0} for detection slot {1} with Feature.RunDetectionJobs as {2}.", appId, detectionSlot, detectionJobsEnabled));
                                yield return (appId, isInstalled, installCount);
                            }
                        }
                    }
                }
            }
            else
            {
                Logger.TraceSource.Warning("State Store '" + subkeyToOpen + "' doesn't exist.");
            }

            Logger.TraceSource.Information("End of Enumeration!");
        }

        /// <summary>
        /// Returns false on an invalid SID or the first operation that fails to queue; exceptions
        /// aren't caught and propagate to RunAsync.
        /// </summary>
        private async Task<bool> CreateAppOperationsAsync(string mdmAccountId, string targetUserSid,
            int executingDetectionSlot)
        {
            SecurityIdentifier sid = default;
            Logger.TraceSource.Information(string.Format("Creating operation for: accountId: {0}, sid: {1}, slot: {2}", mdmAccountId, targetUserSid, executingDetectionSlot));

            try
            {
                // A non-empty SID string must convert to a SecurityIdentifier before anything is
                // queued; a null or empty SID means the system pass.
                if (!string.IsNullOrEmpty(targetUserSid) && !Sids.GetSid(targetUserSid, out sid))
                {
                    Logger.TraceSource.Error("ConvertStringSidToSid('" + targetUserSid + "') failed.");
                    return false;
                }

                List<(Guid id, bool isInstalled, uint installCount)> apps =
                    GetApps(targetUserSid, executingDetectionSlot).ToList();
                int processedCount = 0;
                foreach ((Guid id, bool isInstalled, uint installCount) in apps)
                {
                    processedCount++;
                    // Installed required apps get an install operation; every other selected app
                    // gets a detect operation.
                    if (isInstalled && InstallCountFlags.IsRequired(installCount))
                    {
                        OperationFlags installOperationFlags = OperationFlags.UiOpTask |
                                                               OperationFlags.RunAsSystem |
                                                               OperationFlags.HideInfoBar;

                        if (InstallCountFlags.IsHideNotifications(installCount))
                        {
                            installOperationFlags |= OperationFlags.HideToasts;
                        }

                        if (featureFlags.IsRunDetectionJobsEnabled)
                        {
                            installOperationFlags |= OperationFlags.RunDetectionJobs;
                        }

                        Guid installTaskId = await operationQueue.CreateOperationAsync(
                            id,
                            targetUserSid,
                            mdmAccountId,
                            OperationType.Install,
                            stateStore,
                            installOperationFlags,
                            immediate: processedCount == apps.Count,
                            wait: false).ConfigureAwait(false);

                        if (installTaskId.IsEmpty())
                        {
                            Logger.TraceSource.Error(
                                string.Format("failed to create install task for app {0}.", id));
                            // Returning here leaves later apps unqueued; operations already queued
                            // for earlier apps aren't withdrawn.
                            return false;
                        }

                        Logger.TraceSource.Information(string.Format("Successfully created install task for app {0} " +
                                                                     "with operation flags: {1}.", id,
                            installOperationFlags));
                    }
                    else
                    {
                        // Detect operations are queued with retries disabled and none of the
                        // install flags.
                        OperationFlags detectOperationFlags = OperationFlags.DisableRetries;

                        Guid detectTaskId = await operationQueue.CreateOperationAsync(
                            id,
                            targetUserSid,
                            mdmAccountId,
                            OperationType.Detect,
                            stateStore,
                            detectOperationFlags,
                            immediate: processedCount == apps.Count,
                            wait: false).ConfigureAwait(false);
                        
                        if (detectTaskId.IsEmpty())
                        {
                            Logger.TraceSource.Error(
                                string.Format("failed to create detect task for app {0}.", id));
                            return false;
                        }

                        Logger.TraceSource.Information(
                            string.Format("Successfully created detect task for app {0}.", id));
                    }
                }
            }
            finally
            {
                Logger.TraceSource.Information("Exit");
            }

            return true;
        }

        /// <summary>
        /// True when the boot time is at or after the last run. DateTime.Compare compares ticks
        /// only and ignores Kind, so both values have to be in the same time base.
        /// </summary>
        private bool IsFirstRunAfterSystemStart(DateTime lastRunDatetime)
        {
            return DateTime.Compare(sys.GetBootTime(), lastRunDatetime) >= 0;
        }
    }
}
