/*
 * Backs a set of console commands for the deployment agent. Most public methods do one action,
 * print their result and return an integer status: 0 for success, 1 for failure, or -1 from
 * SetHubClientSettingsAsync. Install, uninstall and detect requests go through
 * CreateOperationAsync, which resolves the user with GetUserSid and queues one operation per
 * manifest. RunDeploymentManagerAsync and ProcessQueueAsync then drain that queue through
 * OperationQueueProcessor, reporting to a DeploymentEventSink that wraps the notification center.
 * Other methods query the MDM API, the state stores and the data cache, or change feature flags,
 * reboot tracking and hub settings. All collaborators arrive through the constructor and are kept
 * in read-only fields, with no other mutable state.
 */
namespace EvteTo.Hub.SfdAgent.Deployment
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Security.Principal;
    using System.Threading.Tasks;
    using Google.Protobuf;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using SfdAgent.Common;
    using SfdAgent.Configuration;
    using SfdAgent.Diagnostics;
    using SfdAgent.Hub;
    using SfdAgent.Security;
    using SfdAgent.WS1;
    using EvteTo.Hub.ClientPlatform.Api;

    public class DeploymentUtils : IDeploymentUtils
    {
        /// <summary>
        /// A single space, not an empty string, because GetUserSid treats the two differently: this
        /// value selects the current process SID, while null or empty gives a null SID and a false
        /// result.
        /// </summary>
        public const string NoUser = " ";
        private readonly ILogger<DeploymentUtils> logger;
        private readonly OperationQueueProcessor operationQueueProcessor;
        private readonly WS1NotificationCenter wS1NotificationCenter;
        private readonly OperationQueue operationQueue;
        private readonly RequiredAppCheck requiredAppCheck;
        private readonly FeatureFlags featureFlags;
        private readonly DataCache dataCache;
        private readonly Uninstall uninstall;
        private readonly IStateStore stateStore;
        private readonly Reboot reboot;
        private readonly ILanvaRenMDMApi lanvaRenMDMApi;
        private readonly IAppDataFolder appDataFolder;
        private readonly IWindowsIdentity windowsIdentity;
        private readonly StateUtils stateUtils;
        private readonly SfdHubClient sfdHubClient;

        public DeploymentUtils(ILogger<DeploymentUtils> logger, OperationQueueProcessor operationQueueProcessor, WS1NotificationCenter wS1NotificationCenter,
            OperationQueue operationQueue, RequiredAppCheck requiredAppCheck, FeatureFlags featureFlags, DataCache dataCache, Uninstall uninstall, IStateStore stateStore,
            Reboot reboot, ILanvaRenMDMApi lanvaRenMDMApi, IAppDataFolder appDataFolder, IWindowsIdentity windowsIdentity, StateUtils stateUtils,
            SfdHubClient sfdHubClient)
        {
            this.logger = logger;
            this.operationQueueProcessor = operationQueueProcessor;
            this.wS1NotificationCenter = wS1NotificationCenter;
            this.operationQueue = operationQueue;
            this.requiredAppCheck = requiredAppCheck;
            this.featureFlags = featureFlags;
            this.dataCache = dataCache;
            this.uninstall = uninstall;
            this.stateStore = stateStore;
            this.reboot = reboot;
            this.lanvaRenMDMApi = lanvaRenMDMApi;
            this.appDataFolder = appDataFolder;
            this.windowsIdentity = windowsIdentity;
            this.stateUtils = stateUtils;
            this.sfdHubClient = sfdHubClient;
        }

        public async Task<int> RunDeploymentManagerAsync()
        {
            var eventSink = new DeploymentEventSink(this.wS1NotificationCenter);
            // Uses no cancellation token, so the run stops only when RunAsync returns on its own.
            // It differs from ProcessQueueAsync only in passing idleWorker: true.
            var succeeded = await this.operationQueueProcessor.RunAsync(eventSink, cancellationToken: System.Threading.CancellationToken.None, idleWorker: true).SuppressContextFlow();

            if (!succeeded)
            {
                return 1; // error status code
            }

            return 0; // success
        }

        public Task<int> InstallAsync(string userSid, OperationFlags flags, string mdmAccountId, bool immediate, bool wait, IEnumerable<Guid> manifestIds)
        {
            var type = OperationType.Install;
            // Passes the caller's flags through unchanged. UninstallAsync, by contrast, forces one
            // flag on.
            return this.CreateOperationAsync(userSid, type, flags, mdmAccountId, immediate, wait, manifestIds);
        }

        public Task<int> UninstallAsync(string userSid, OperationFlags flags, string mdmAccountId, bool immediate, bool wait, IEnumerable<Guid> manifestIds)
        {
            var type = OperationType.Uninstall;
            // Silent is always ORed in, so an uninstall cannot be requested non-silently; for
            // example, flags None becomes Silent.
            return this.CreateOperationAsync(userSid, type, flags | OperationFlags.Silent, mdmAccountId, immediate, wait, manifestIds);
        }

        public async Task<int> DetectAsync(string userSid, OperationFlags flags, string mdmAccountId, bool immediate, bool wait, IEnumerable<Guid> manifestIds)
        {
            var type = OperationType.Detect;
            return await this.CreateOperationAsync(userSid, type, flags, mdmAccountId, immediate, wait, manifestIds).ConfigureAwait(false);
        }

        private async Task<int> CreateOperationAsync(string deployAsUser, OperationType type, OperationFlags flags, string mdmAccountId, bool immediate, bool wait, IEnumerable<Guid> manifestIds)
        {
            try
            {
                // The boolean result is ignored. For a null or empty user string sid comes back
                // null, so the operations are queued with a null user SID rather than rejected.
                this.GetUserSid(deployAsUser, out var sid);
                // With an empty manifest list nothing is queued and the method returns 0.
                // Otherwise manifests are handled in order, and the first failure returns 1 at
                // once; operations already created for earlier manifests are left in the queue.
                foreach (var manifestId in manifestIds)
                {
                    var operationId =
                        await this.operationQueue.CreateOperationAsync(manifestId, sid?.Value, mdmAccountId, type, this.stateStore, flags, immediate, wait).ConfigureAwait(false);

                    // An empty operation id is how CreateOperationAsync signals failure. No
                    // exception is thrown for it, so this check is the only thing that turns it
                    // into exit code 1.
                    if (operationId.IsEmpty())
                    {
                        Console.WriteLine($"Failed creating operation for manifest {manifestId}");
                        return 1;
                    }
                    else
                    {
                        var op = $"Operation {operationId} (type:{type}, flags:{flags}, immediate:{immediate}) created for manifest {manifestId}.";
                        Console.WriteLine(op);
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown partway through the loop, is logged as
                // critical and reported as status 1 instead of propagating to the caller.
                this.logger.LogCritical(ex, string.Empty);
                Console.WriteLine("Failed creating operation " + ex.Message);
                return 1;
            }
        }

        public int GetApp(string appId, string userSid)
        {
            // Default to the current process user when no user is given
            if (string.IsNullOrEmpty(userSid))
            {
                // If the current process SID cannot be read, userSid stays null or empty and is
                // still passed on to the MDM lookup.
                if (this.windowsIdentity.GetCurrentProcessSid(TokenAccessLevels.Read, out var currentSid))
                {
                    userSid = currentSid.Value;
                }
            }

            if (this.lanvaRenMDMApi.GetApp(appId, userSid, out var watchAppInfo))
            {
                // Wraps the single result in a one-element array so the printed JSON has the same
                // shape as the GetApps output.
                var jsonOut = Helpers.ObjectToJson(new AppDeploymentInfo[] { watchAppInfo });
                this.logger.LogError("GetApp result : {0}", jsonOut);

                Console.WriteLine("GetApps result (0): ");
                // Re-parses the serialized JSON only so that it can be printed indented.
                Console.WriteLine(JToken.Parse(jsonOut).ToString(Formatting.Indented));
                Console.WriteLine("    \r\n\r\n");

                return 0;
            }
            else
            {
                this.logger.LogError("{appIdName}: {appId}, {userSidName}: {userSid}", nameof(appId), appId, nameof(userSid), userSid);

                Console.WriteLine("GetApp result (1) ERROR: [" + appId + "]");
                return 1;
            }
        }

        public int GetApps(string userSid, bool includeHiddenApps)
        {
            // Default to the current process user when no user is given
            if (string.IsNullOrEmpty(userSid))
            {
                if (this.windowsIdentity.GetCurrentProcessSid(TokenAccessLevels.Read, out var currentSid))
                {
                    userSid = currentSid.Value;
                }
            }

            if (this.lanvaRenMDMApi.GetApps(userSid, includeHiddenApps, out var watchAppsInfo))
            {
                // The count is read with a null-conditional, so a successful call that returns a
                // null array logs an empty count instead of throwing here.
                this.logger.LogInformation("{userSidName}: {userSid}, count: {Length}", nameof(userSid), userSid, watchAppsInfo?.Length);

                var jsonOut = Helpers.ObjectToJson(watchAppsInfo);
                this.logger.LogInformation("GetApps result(0): {result}", jsonOut);

                Console.WriteLine("GetApps result (0): ");
                Console.WriteLine(JToken.Parse(jsonOut).ToString(Formatting.Indented));
                Console.WriteLine("    \r\n\r\n");

                return 0;
            }
            else
            {
                this.logger.LogError("{userSidName}: {userSid} | GetApps failed.", nameof(userSid), userSid);

                Console.WriteLine("GetApps result (1) ERROR: [" + userSid + "]");
                return 1;
            }
        }

        public int UpdateAppReboot(string rebootType, Guid appId, string appName, string userSid, int timeout, int deadlineHours, uint installStatus)
        {
            try
            {
                // Defaults to the System SID when no user is given. A non-empty user replaces it
                // through GetUserSid, whose boolean result is ignored.
                var sid = Sids.System;
                if (!string.IsNullOrEmpty(userSid))
                {
                    this.GetUserSid(userSid, out sid);
                }

                if (string.IsNullOrEmpty(appName))
                {
                    // The deployment record is read only to recover the app name when the caller
                    // gave none. Failure to find it ends the command with 1.
                    if (!this.stateUtils.GetDeploymentRecord(sid?.Value, appId, true, false, out appName, out var record))
                    {
                        Console.WriteLine("GetDeploymentRecord failed.");
                        return 1;
                    }

                    // The record is disposed at once because only the name taken from it is
                    // needed.
                    record.Dispose();
                }

                // string.Equals is ordinal and case-sensitive, so "Add" or "ADD" falls through to
                // the unknown-type message.
                if (string.Equals(rebootType, "add"))
                {
                    // Console calls may omit the install status; use the default for this reboot type
                    if (installStatus == uint.MaxValue)
                    {
                        installStatus = (uint)InstallStatus.RebootPending;
                    }

                    // The deadline is measured in UTC from now; for example, deadlineHours 24 sets
                    // it one day ahead, and 0 sets it to the current moment.
                    var deadline = DateTime.UtcNow.AddHours(deadlineHours);
                    // The result of AppRequireReboot is discarded, so this branch returns 0
                    // whatever the reboot component reports.
                    _ = this.reboot.AppRequireReboot(rebootRequiredApp: (appId, appName, installStatus), flags: RebootFlags.None, timeout: timeout, deadline: deadline);
                    return 0;
                }
                else if (string.Equals(rebootType, "cancel"))
                {
                    // Console calls may omit the install status; use the default for this reboot type
                    if (installStatus == uint.MaxValue)
                    {
                        // Unlike the other branches, the default here comes from
                        // ApplicationPolicyMessage rather than InstallStatus, cast to the same
                        // uint slot.
                        installStatus = (uint)ApplicationPolicyMessage.Cancel;
                    }

                    // Cancellation always passes reason code 0; the timeout argument is not used.
                    this.reboot.CancelAppReboot((appId, appName, installStatus), reasonCode: 0);
                    return 0;
                }
                else if (string.Equals(rebootType, "complete"))
                {
                    // Console calls may omit the install status; use the default for this reboot type
                    if (installStatus == uint.MaxValue)
                    {
                        installStatus = (uint)InstallStatus.Success;
                    }

                    // As with the add branch, the result is discarded and 0 is returned.
                    _ = this.reboot.AppInstalledOnReboot((appId, appName, installStatus));
                    return 0;
                }

                // Reached only when rebootType matches none of the three exact strings, including
                // when it is null.
                Console.WriteLine("Unknown rebootParam:  " + rebootType);
                return 1;
            }
            catch (Exception ex)
            {
                // Exceptions are logged but nothing is written to the console, unlike the other
                // console commands here.
                this.logger.LogCritical(ex, string.Empty);
                return 1;
            }
        }

        /// <summary>
        /// Resolves a user string to a SID in three ways: NoUser gives the current process SID;
        /// null or empty gives a null SID; anything else gives a SID only when QueryUserLoggedOn
        /// accepts it. Returns true only when one of the two lookups succeeds.
        /// </summary>
        public bool GetUserSid(string userSid, out SecurityIdentifier sid)
        {
            if (userSid == NoUser)
            {
                // get current process sid
                if (!this.windowsIdentity.GetCurrentProcessSid(out sid))
                {
                    this.logger.LogWarning("GetCurrentProcessSid({userSid}) failed.", userSid);
                    return false;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(userSid))
                {
                    this.logger.LogInformation("userSid null or empty.");
                    sid = null;
                    return false;
                }

                // A SID string for a user who is not logged on, as judged by QueryUserLoggedOn,
                // fails here rather than being accepted as-is.
                if (!this.windowsIdentity.QueryUserLoggedOn(userSid, out sid))
                {
                    this.logger.LogWarning("QueryUserLoggedOn({userSid}) failed.", userSid);
                    return false;
                }
            }

            return true;
        }

        public int QueryAppStore()
        {
            try
            {
                // create: true means a missing store is opened empty instead of failing, so a
                // fresh machine prints "None" rather than an error.
                if (!this.stateStore.OpenStore("AppManifests", readOnly: true, create: true, out var appStateStore))
                {
                    this.logger.LogError("GetAppRecordStore() failed");
                    Console.WriteLine("GetAppRecordStore() failed");
                    return 1;
                }

                Console.WriteLine("Apps: ");
                // The store is disposed once enumeration finishes, including when an exception
                // escapes the loop.
                using (appStateStore)
                {
                    var count = 0;
                    foreach (var appRecord in appStateStore)
                    {
                        var appId = appRecord.Name;
                        string appName;
                        // Each record is disposed right after its Name value is read. The name
                        // string is used afterwards, so the record does not have to stay open.
                        using (appRecord)
                        {
                            // The result of GetValue is not checked, so a record without a Name
                            // value is still printed and counted.
                            appRecord.GetValue("Name", out appName);
                        }

                        Console.WriteLine(appId + " - " + appName);
                        count++;
                    }

                    // The counter exists only so that an empty store prints "None" instead of a
                    // bare heading.
                    if (count == 0)
                    {
                        Console.WriteLine("None");
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                this.logger.LogCritical(ex, string.Empty);
                Console.WriteLine("GetAppRecordStore() failed " + ex.Message);
                return 1;
            }
        }

        public int QueryContentStore()
        {
            try
            {
                if (!this.stateStore.OpenStore("ContentManifests", readOnly: true, create: true, out var contentStateStore))
                {
                    this.logger.LogError("GetStateStore(CONTENT_MANIFEST_STORE) failed.");
                    Console.WriteLine("GetStateStore(CONTENT_MANIFEST_STORE) failed.");
                    return 1;
                }

                Console.WriteLine("Content: ");
                using (contentStateStore)
                {
                    var count = 0;

                    // Only record names are printed; no values are read from content records.
                    foreach (var contentRecord in contentStateStore)
                    {
                        Console.WriteLine(contentRecord.Name);
                        count++;
                    }

                    if (count == 0)
                    {
                        Console.WriteLine("None");
                    }
                }

                return 0;
            }
            catch (Exception ex)
            {
                this.logger.LogCritical(ex, string.Empty);
                Console.WriteLine($"QueryContentStore failed. {ex.Message}");
                return 1;
            }
        }

        public int Reset(string name)
        {
            // Only the exact, case-sensitive string "acls" is recognised; any other name prints an
            // error and returns 1.
            if (string.Equals(name, "acls"))
            {
                Console.WriteLine("Resetting registry ACLs. ");

                if (!this.stateStore.SanitizeRegistryPermissions())
                {
                    return 1;
                }

                return 0;
            }

            Console.WriteLine("Unknown Reset command: " + name);
            return 1;
        }

        public int SetTracingEnabled(bool enable)
        {
            if (enable)
            {
                // Adds a console trace listener that passes only Warning and more severe events.
                Logger.TraceSource.AddConsole(System.Diagnostics.SourceLevels.Warning);
            }
            else
            {
                Logger.TraceSource.RemoveConsole();
            }

            // Prints the listener list after the change so the caller can see the resulting set.
            // The method returns 0 either way.
            Console.WriteLine(string.Join(Environment.NewLine, Logger.TraceSource.ListListeners()));
            Console.WriteLine($"Console Tracing turned {(enable ? "on " : "off ")}");
            return 0;
        }

        public async Task<int> ProcessQueueAsync()
        {
            // Deploy with console
            var eventSink = new DeploymentEventSink(this.wS1NotificationCenter);
            // Same as RunDeploymentManagerAsync except that idleWorker is false.
            var succeeded = await this.operationQueueProcessor.RunAsync(eventSink, cancellationToken: System.Threading.CancellationToken.None, idleWorker: false).SuppressContextFlow();
            if (!succeeded)
            {
                return 1; // error status code
            }

            return 0; // success
        }

        public async Task<int> CheckRequiredAppsAsync()
        {
            var succeeded = await this.requiredAppCheck.RunAsync().SuppressContextFlow();

            if (!succeeded)
            {
                return 1; // error status code
            }

            return 0; // success
        }

        public int CheckFeatureSfXInstalled()
        {
            // Only reports the current flag value and never changes it, so it always returns 0.
            this.logger.LogInformation("IsSfdAgentEnabled: {FeatureFlags.IsSfxEnabled}", this.featureFlags.IsSfxEnabled);
            Console.WriteLine($"IsSfdAgentEnabled: {this.featureFlags.IsSfxEnabled}");

            return 0;
        }

        public async Task<int> GetCacheAsync(string cacheName, string cacheEntryId)
        {
            try
            {
                this.logger.LogInformation("GetCacheAsync({0}, {1})", cacheName, cacheEntryId);
                // Any exception from the cache read, such as an unknown table or entry, is caught
                // below and reported as status 1.
                var result = await this.dataCache.GetCacheTableDataAsync(cacheName, cacheEntryId).ConfigureAwait(false);
                Console.WriteLine("\"" + cacheName + "\" - Cache table entry for app " + cacheEntryId + " " + Environment.NewLine + " " + result);
                return 0;
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex, "Failed to get Cache.");
                Console.WriteLine("\"" + cacheName + "\" - Get Cache table entry for app " + cacheEntryId + " - Failed. " + ex.Message);
                return 1;
            }
        }

        public async Task<int> NotifyHubAsync(Guid dmId, string userSid)
        {
            // The notification center does the work. This wrapper only maps its boolean result to
            // console text and an exit code.
            var result = await this.wS1NotificationCenter.NotifyHubAsync(dmId, userSid).SuppressContextFlow();
            if (!result)
            {
                Console.WriteLine("NotifyHub failed.");
                return 1;
            }

            Console.WriteLine("Notified Hub.");
            return 0;
        }

        public int SetSfxEnabled(bool enable, bool registryOnly = false)
        {
            // When the flag cannot be written, the method returns 1 before anything is printed or
            // validated.
            if (!this.featureFlags.SetSfxEnabled(enable))
            {
                this.logger.LogError("SetSfxEnabled({enable}) failed.", enable);
                return 1;
            }

            Console.WriteLine($"SfdAgentEnabled: {this.featureFlags.IsSfxEnabled}");

            if (!registryOnly)
            {
                // Blocks on InstallationValidationAsync through GetAwaiter().GetResult() so this
                // overload can stay synchronous. The validation result is discarded, so the method
                // returns 0 whether or not validation passes.
                _ = this.uninstall.InstallationValidationAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            }

            return 0;
        }

        /// <summary>
        /// Same steps as SetSfxEnabled, except that the installation validation is awaited instead
        /// of blocked on.
        /// </summary>
        public async Task<int> SetSfxEnabledAsync(bool enable, bool registryOnly = false)
        {
            if (!this.featureFlags.SetSfxEnabled(enable))
            {
                this.logger.LogError("SetSfxEnabled({enable}) failed.", enable);
                return 1;
            }

            Console.WriteLine($"SfdAgentEnabled: {this.featureFlags.IsSfxEnabled}");

            if (!registryOnly)
            {
                // As in the synchronous overload, the validation result is ignored; registryOnly
                // true skips validation and only writes the flag.
                _ = await this.uninstall.InstallationValidationAsync().ConfigureAwait(false);
            }

            return 0;
        }

        public async Task<int> SetHubClientSettingsAsync(string settingsResposne)
        {
            // The argument must be base64 text of a serialized ClientSettingsResponse protobuf
            // message. Invalid base64 throws FormatException and malformed bytes throw from the
            // parser, and neither exception is caught here.
            var bytes = Convert.FromBase64String(settingsResposne);
            var clientSettings = ClientSettingsResponse.Parser.ParseFrom(bytes);

            // Failure is reported as -1 rather than the 1 used by the other commands.
            return await this.sfdHubClient.SetSettingsAsync(clientSettings)
                    ? 0
                    : -1;
        }
    }
}
