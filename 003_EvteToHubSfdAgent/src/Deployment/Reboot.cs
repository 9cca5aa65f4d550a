/*
 * Tracks which apps are waiting on a restart and passes reboot requests, completions and
 * cancellations to a system reboot handler. ScanAppsPendingForReboot fills a static map shared by
 * all instances, and GetAppsInstalledOnReboot later walks that map to find apps whose pending
 * restart has cleared. The restart delay and prompt timeout are read per app from its Policy
 * record in the state store. When the EnhancedRebootToast hub flag is on, each notify method
 * returns true at once. Otherwise it uses SystemRebootHandler if set, or a new SystemReboot, and
 * turns any exception into a false result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment.Reboots;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;
using static EvteTo.Hub.SfdAgent.Diagnostics.Logger;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public class Reboot
    {
        /// <summary>
        /// The map is static and keyed by manifest id, so every Reboot instance sees the same
        /// contents. It is cleared at the start of each scan, so it reflects only the latest scan.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, IOperationContext> rebootStatusMap = new ConcurrentDictionary<Guid, IOperationContext>();
        private readonly IStateStore stateStore;
        private readonly ISfdFlags sfdFlags;
        private readonly Settings settings;
        private readonly FeatureFlags featureFlags;

        /// <summary>
        /// When set, this handler replaces the new SystemReboot that each of the three notify
        /// methods would otherwise create on every call.
        /// </summary>
        public static ISystemReboot SystemRebootHandler { get; set; }

        public Reboot(IStateStore stateStore, ISfdFlags sfdFlags, Settings settings, FeatureFlags featureFlags)
        {
            this.stateStore = stateStore;
            this.sfdFlags = sfdFlags;
            this.settings = settings;
            this.featureFlags = featureFlags;
        }

        public int ScanAppsPendingForReboot(IOperationQueue operationQueue)
        {
            TraceSource.Verbose("Called");

            var operations = operationQueue.GetOperationContexts(false).ToList();

            // Clear previous apps requiring reboot
            rebootStatusMap.Clear();

            // Get Apps Requiring Reboot
            var count = 0;

            // A context not suspended for reboot is disposed here. A reboot-pending context is
            // left undisposed, whether it or one of its dependencies is the entry stored in the
            // map.
            foreach (var context in operations)
            {
                if (context.SuspendState == PendingState.Reboot)
                {
                    // A dependent operation reports a restart for its related manifest, taken from
                    // the dependencies. FirstOrDefault gives null if none matches, and such a
                    // context is skipped.
                    IOperationContext appNeedingReboot = !context.RelatedManifestId.IsEmpty()
                        ? (IOperationContext)context.Dependencies.FirstOrDefault(x => x.ManifestId == context.RelatedManifestId)
                        : context;

                    if (appNeedingReboot == null)
                    {
                        TraceSource.Warning($"{context.ManifestId} - Related manifest {context.RelatedManifestId} not found in dependencies.");
                        continue;
                    }

                    // TryAdd fails for a manifest already in the map. For example, if two pending
                    // operations both name related manifest M, M is stored once and the count
                    // rises by one.
                    if (rebootStatusMap.TryAdd(appNeedingReboot.ManifestId, appNeedingReboot))
                    {
                        count++;
                    }
                }
                else
                {
                    context.Dispose();
                }
            }

            // The result is the number of distinct manifests added during this scan.
            return count;
        }

        /// <summary>
        /// Reads the map left by the last scan. Because the method yields lazily, each SuspendState
        /// is checked at enumeration time, not when the map was filled.
        /// </summary>
        public static IEnumerable<KeyValuePair<Guid, IOperationContext>> GetAppsInstalledOnReboot()
        {
            foreach (var app in rebootStatusMap)
            {
                // Outcome != Reboot then was successful so AppInstalledOnReboot must be called to complete
                if (app.Value.SuspendState != PendingState.Reboot)
                {
                    yield return app;
                }
            }
        }

        /// <summary>
        /// Parses DelayAfter as either "days" or "days:hours:minutes:seconds", with each part from
        /// 0 to 99, into a TimeSpan. The prompt timeout defaults to 300 when absent. For example,
        /// "1:02:30:00" gives 1 day, 2 hours and 30 minutes.
        /// </summary>
        public bool GetRestartOptions(Guid dmId, out (TimeSpan DelayAfter, uint Timeout) options)
        {
            // Accepts 0 through 99 inclusive. Negative numbers such as "-5" parse with TryParse
            // and are rejected here.
            bool EnsureRange(int data)
            {
                if (data < 0 || data > 99)
                {
                    TraceSource.Error($"Data was out of range < 0 || > 99 : {data}.");
                    return false;
                }

                return true;
            }

            try
            {
                if (dmId.IsEmpty())
                {
                    TraceSource.Error($"Invalid App Id {dmId}.");
                    options = default;
                    return false;
                }

                // Read restart options
                if (!stateStore.OpenRecord("Policy", dmId.AsString(), true, out var record))
                {
                    TraceSource.Information($"{dmId} - No Policy Record.");
                    options = default;
                    return false;
                }

                if (!record.GetValue("RestartOptions.DelayAfter", out string restartOption))
                {
                    TraceSource.Warning($"{dmId} - Unable to read RestartOptions.DelayAfter from Policy Record!");
                    options = default;
                    return false;
                }

                var deadlines = restartOption.Split(':');

                // Values with more than four parts are rejected. A value with two or three parts
                // passes this test, but indexing deadlines[2] or deadlines[3] then throws, which
                // the catch turns into false.
                if (deadlines.Length < 1 || deadlines.Length > 4)
                {
                    TraceSource.Error($"{dmId} - Invalid value for RestartOptions 'RestartOptions.DelayAfter': {restartOption}");
                    options = default;
                    return false;
                }

                var days = 0;
                var hours = 0;
                var minutes = 0;
                var seconds = 0;

                // An empty deadline defaults to zero.
                if (deadlines.Length == 1 && deadlines[0] == string.Empty)
                {
                    // An empty string splits into a single empty element, so all four parts stay 0
                    // and the delay is TimeSpan.Zero.
                    TraceSource.Error($"{dmId} - Empty deadline. Assuming zero.");
                }
                else
                {
                    if (!int.TryParse(deadlines[0], out days))
                    {
                        TraceSource.Error($"{dmId} - Out of range restart options: {restartOption}");
                        options = default;
                        return false;
                    }

                    if (deadlines.Length > 1)
                    {
                        if (!int.TryParse(deadlines[1], out hours) || !int.TryParse(deadlines[2], out minutes) || !int.TryParse(deadlines[3], out seconds))
                        {
                            TraceSource.Error($"{dmId} - Out of range restart options: {restartOption}");
                            options = default;
                            return false;
                        }
                    }
                }

                // All four parts are checked after parsing. For example, "0:100:00:00" fails here
                // on the hours.
                if (!(EnsureRange(days) && EnsureRange(hours) && EnsureRange(minutes) && EnsureRange(seconds)))
                {
                    options = default;
                    return false;
                }

                // A missing timeout is not an error. It falls back to 300 while the parsed delay
                // is kept.
                if (!record.GetValue("RestartOptions.SystemPromptTimeout", out uint timeout))
                {
                    timeout = 300;
                }

                options = (new TimeSpan(days, hours, minutes, seconds), timeout);
                return true;
            }
            catch (Exception ex)
            {
                TraceSource.Error(ex);
                options = default;
                return false;
            }
        }

        /// <summary>
        /// This overload differs only in the out tuple's types. It returns DelayAfter unparsed and
        /// unchecked, with the same 300 timeout fallback.
        /// </summary>
        public bool GetRestartOptions(Guid dmId, out (string Deadlines, uint Timeout) options)
        {
            try
            {
                if (dmId.IsEmpty())
                {
                    TraceSource.Error($"Invalid App Id {dmId}.");
                    options = default;
                    return false;
                }

                // Read restart options
                if (!stateStore.OpenRecord("Policy", dmId.AsString(), true, out var record))
                {
                    TraceSource.Information($"{dmId} - No Policy Record.");
                    options = default;
                    return false;
                }

                if (!record.GetValue("RestartOptions.DelayAfter", out string deadlines))
                {
                    TraceSource.Warning($"{dmId} - Unable to read RestartOptions.DelayAfter from Policy Record!");
                    options = default;
                    return false;
                }

                if (!record.GetValue("RestartOptions.SystemPromptTimeout", out uint timeout))
                {
                    timeout = 300;
                }

                options = (deadlines, timeout);
                return true;
            }
            catch (Exception ex)
            {
                TraceSource.Error(ex);
                options = default;
                return false;
            }
        }

        public bool AppInstalledOnReboot((Guid DmId, string Title, uint OperationId) installedApp)
        {
            // This single-app form wraps the app in a one-element array, so the flag check and the
            // empty check below apply unchanged.
            return AppsInstalledOnReboot(new[] { installedApp });
        }

        public bool AppsInstalledOnReboot((Guid DmId, string Title, uint OperationId)[] apps)
        {
            // The flag is checked before the arguments, so with the flag on even a null array
            // returns true and no handler is created.
            if (featureFlags.IsHubFeatureFlagEnabled("EnhancedRebootToast"))
            {
                TraceSource.Information("Bypassing COM call.");
                return true;
            }

            try
            {
                TraceSource.Information($"Notifying {apps?.Length ?? 0} apps reboot completed.");

                // Here an empty or null list returns false, while the require and cancel methods
                // treat it as success.
                if (apps == null || apps.Length == 0)
                {
                    TraceSource.Warning("No apps provided to notify.");
                    return false;
                }

                // Without a static handler, each call builds a fresh SystemReboot from the stored
                // flags and settings.
                var rebootDll = SystemRebootHandler ?? new SystemReboot(sfdFlags, settings);

                rebootDll.AppsInstalledOnReboot(apps);

                TraceSource.Information("AppsRequireReboot AppsInstalledOnReboot succeeded.");
                return true;
            }
            catch (Exception ex)
            {
                TraceSource.Error(ex);
                return false;
            }
        }

        public bool AppRequireReboot((Guid AppId, string Title, uint OperationId) rebootRequiredApp, RebootFlags flags, int timeout, DateTime? deadline = null)
        {
            return AppsRequireReboot(new[] { rebootRequiredApp }, flags, timeout, deadline);
        }

        public bool AppsRequireReboot((Guid DmId, string Title, uint OperationId)[] apps, RebootFlags flags, int timeout, DateTime? deadline = null)
        {
            if (featureFlags.IsHubFeatureFlagEnabled("EnhancedRebootToast"))
            {
                TraceSource.Information("Bypassing COM call.");
                return true;
            }

            try
            {
                TraceSource.Information("Called");

                if (apps == null || apps.Length == 0)
                {
                    return true;    // Request to send reboot apps with no apps is a success!
                }

                var rebootDll = SystemRebootHandler ?? new SystemReboot(sfdFlags, settings);

                // Flags and timeout are cast to uint, so a negative timeout wraps to a large
                // value. The deadline becomes a Windows file time, or 0 when none is given.
                // ToFileTime throws for dates before 1601 UTC, and the catch returns false.
                if (rebootDll.AppsRequireReboot(apps, (uint)flags, (uint)timeout, (ulong)(deadline?.ToFileTime() ?? 0)))
                {
                    TraceSource.Information("AppsRequireReboot succeeded");
                    return true;
                }

                TraceSource.Error("AppsRequireReboot failed.");
                return false;
            }
            catch (Exception ex)
            {
                TraceSource.Error(ex);
                return false;
            }
        }

        public bool CancelAppReboot((Guid DmId, string Title, uint OperationId) cancelApp, uint reasonCode)
        {
            // This single-app form wraps the app in a one-element array. The reason code is passed
            // through unchanged.
            return CancelAppsReboot(new[] { cancelApp }, reasonCode);
        }

        public bool CancelAppsReboot((Guid DmId, string Title, uint OperationId)[] apps, uint reasonCode)
        {
            if (featureFlags.IsHubFeatureFlagEnabled("EnhancedRebootToast"))
            {
                TraceSource.Information("Bypassing COM call.");
                return true;
            }

            try
            {
                TraceSource.Information("Called");

                if (apps == null || apps.Length == 0)
                {
                    // As in AppsRequireReboot, an empty request counts as success and no handler
                    // is created.
                    return true;    // Request to send reboot apps with no apps is a success!
                }

                var rebootDll = SystemRebootHandler ?? new SystemReboot(sfdFlags, settings);

                if (rebootDll.CancelAppsReboot(apps, reasonCode))
                {
                    TraceSource.Information("CancelAppsReboot succeeded");
                    return true;
                }

                TraceSource.Error("CancelAppsReboot failed.");
                return false;
            }
            catch (Exception ex)
            {
                TraceSource.Error(ex);
                return false;
            }
        }
    }
}
