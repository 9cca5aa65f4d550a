/*
 * Wraps a hub IClient and starts it. A process-local semaphore and a machine-wide named mutex
 * decide which process becomes the settings-request owner. A ClientConnectionHelper is given
 * callbacks that send a settings request, match the reply, and store and reload the resulting
 * client settings. Persistent state lives in the injected Settings store and ISfdFlags: the
 * pending request id, the raw response bytes, the derived ClientSettings and several status flags.
 * The expected order is SetRequestId when a request goes out, then SetSettingsAsync when the
 * matching response arrives, then the helper loading the stored settings on its next attempt.
 * StartAsync creates the cancellation source and the helper; StopAsync cancels it and stops the
 * client.
 */
using Google.Protobuf;
using System;
using System.Diagnostics.Contracts;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.ClientPlatform.Api;
using EvteTo.Hub.ClientPlatform.Client;
using EvteTo.Hub.ClientPlatform.Client.Core;
using EvteTo.Hub.ClientPlatform.CommonUtilities;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using static EvteTo.Hub.SfdAgent.Diagnostics.Logger;
using ClientSettings = EvteTo.Hub.ClientPlatform.Api.ClientSettings;
using ClientSettingsResponse = EvteTo.Hub.ClientPlatform.Api.ClientSettingsResponse;
using HubClientSettingsRequest = EvteTo.Hub.HubApi.ClientSettingsRequest;

namespace EvteTo.Hub.SfdAgent.Hub
{
    public class SfdHubClient
    {
        /// <summary>
        /// Assigned to Client.Location in the constructor and to every ClientSettings built in
        /// SetSettingsAsync, so the stored settings name the same location as the live client.
        /// </summary>
        private const string HubClientLocation = "SfdAgent";
        /// <summary>
        /// Bounds how long StartAsync waits for ConnectedEvent; after 10 seconds it returns the
        /// client anyway while the detached helper keeps retrying.
        /// </summary>
        private static readonly TimeSpan DefaultConnectionTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Count 1 of max 1, so only one caller at a time runs StartAsync's initialization block;
        /// combined with the connectionHelper null check this yields at most one helper per
        /// instance.
        /// </summary>
        private readonly SemaphoreSlim initializingSync = new SemaphoreSlim(1, 1);
        private readonly ISfdFlags sfdFlags;
        private readonly Settings settings;
        /// <summary>
        /// Read once at construction; CreateClientConnectionHelper picks NamedPipes when true and
        /// Http otherwise, so a flag change needs a new instance.
        /// </summary>
        private readonly bool useNamedPipes;

        /// <summary>
        /// Created or replaced in StartAsync, cancelled by StopAsync; its token is what the
        /// connection helper runs under.
        /// </summary>
        private CancellationTokenSource cancellation;
        /// <summary>
        /// Created lazily by InitializeGlobalMutex and kept for the instance's lifetime; it is only
        /// held briefly around the owner-flag check, never for the whole connection.
        /// </summary>
        private Mutex requestSettingsOwnerMutex;
        /// <summary>
        /// Non-null while a helper is running; StartRetryHandlerAsync clears it in its finally,
        /// which lets a later StartAsync create a fresh helper.
        /// </summary>
        private ClientConnectionHelper connectionHelper;

        public SfdHubClient(IClient hubClient, ISfdFlags sfdFlags, FeatureFlags featureFlags, Settings settings)
        {
            this.sfdFlags = sfdFlags;
            Client = hubClient;
            Client.Location = HubClientLocation;
            this.settings = settings;

            useNamedPipes = featureFlags.IsHubFeatureFlagEnabled("HubNamedPipes");

            // Acts on every connection change for the instance's lifetime; the handler reads
            // Client.ConnectionState rather than trusting the boolean argument.
            Client.ConnectionChanged += OnHubClientConnectionChanged;
        }

        public IClient Client { get; private set; }

        public bool Started { get; private set; }

        /// <summary>
        /// Returns the result of the store write or delete. The pending flag and the stored
        /// response are cleared first, so a response saved for an earlier request can never be
        /// returned by OnGetClientSettingsResponse for the new id. A null or empty id only clears
        /// state.
        /// </summary>
        public bool SetRequestId(string requestId)
        {
            // Clear pending request setting request if showing.
            sfdFlags.ClearFlag("HubRequestSettingsPending");

            // Clear previous response if present
            settings.DeleteValue("Hub.Client.Settings.Response");

            if (string.IsNullOrEmpty(requestId))
            {
                TraceSource.Information($"{Utils.GetCurrentMethod()} | Clearing | {requestId}");
                return settings.DeleteValue("HubSettingsRequestId");
            }

            TraceSource.Information($"{Utils.GetCurrentMethod()} | Settings | {requestId}");
            return settings.SetValue("HubSettingsRequestId", requestId);
        }

        /// <summary>
        /// Contains no await and so completes synchronously. It accepts a response only while a
        /// request id is stored and equal to the response's id, then persists both the raw response
        /// and the derived ClientSettings.
        /// </summary>
        public async Task<bool> SetSettingsAsync(ClientSettingsResponse settingsResponse)
        {
            try
            {
                if (settingsResponse is null)
                {
                    return false;
                }

                // The response was never received or was for an older request.
                if (!settings.GetValue("HubSettingsRequestId", out string sRequestId))
                {
                    TraceSource.Warning($"{Utils.GetCurrentMethod()} | Clearing | No current pending request for incomming response id: {settingsResponse.RequestId}");
                    return false;
                }

                // Matching request id; process all fields as the client may have sent multiple requests before one was approved.
                if (sRequestId != settingsResponse.RequestId)
                {
                    TraceSource.Warning($"{Utils.GetCurrentMethod()} | Clearing | Incomming request id '{settingsResponse.RequestId} does not match expected id '{sRequestId}'");
                    return false;
                }

                // Protocol comes from the response; Location is pinned to this agent's location
                // value.
                ClientSettings clientSettings = new ClientSettings()
                {
                    Location = HubClientLocation,
                    Protocol = settingsResponse.Protocol
                };

                // Security is attached only when the response carries a client certificate; a
                // secret without a certificate is dropped, and an empty secret is not copied.
                if (settingsResponse.HasClientCert())
                {
                    clientSettings.Security = new ClientSecurity()
                    {
                        Certs = settingsResponse.Certs
                    };

                    if (!settingsResponse.ClientSecret.IsNullOrEmpty())
                    {
                        clientSettings.Security.ClientSecret = settingsResponse.ClientSecret;
                    }
                }

                // Save request settings and our client settings.
                if (!settings.SetValue("Hub.Client.Settings.Response", settingsResponse.ToByteArray()) ||
                    !settings.SetValue("Hub.Client.Settings", clientSettings.ToByteArray()))
                {
                    // Ensure on next connection attempt that ClientSettings are re-applied
                    sfdFlags.ClearFlag("HubSettingsLastUpdated");
                    // The request id is left stored on this path, so the same response can still
                    // be matched if it is delivered again.
                    return false;
                }

                // Success settings stored; clear flags.
                sfdFlags.SetFlag("HubSettingsLastUpdated", false);
                // Deleting the id makes any later delivery of this response fail the request-id
                // check, so a response is applied at most once.
                settings.DeleteValue("HubSettingsRequestId");

                return true;
            }
            catch (Exception ex)
            {
                TraceSource.Error($"Exception: {ex}");
            }

            return false;
        }

        /// <summary>
        /// Removes only the derived ClientSettings and the last-updated flag; the stored raw
        /// response and any pending request id are kept.
        /// </summary>
        public void ClearSettings()
        {
            TraceSource.Information($"{Utils.GetCurrentMethod()} | Clearing stored client settings.");
            settings.DeleteValue("Hub.Client.Settings");
            sfdFlags.ClearFlag("HubSettingsLastUpdated");
        }

        private async Task OnHubClientConnectionChanged(bool connected)
        {
            TraceSource.Information($"{Utils.GetCurrentMethod()} | connected: {connected}, ConnectionState: {Client.ConnectionState}");

            try
            {
                if (Client.ConnectionState is HostConnectionState.Connected)
                {
                    sfdFlags.ClearFlag("HubConnectionFailure");
                    sfdFlags.SetFlag("HubConnectionSucceeded", true);

                    // Set cache settings to persistent in order to cache the apps after connecting
                    var cacheDetailsSettings = new CacheSettings { Persistent = true };
                    // The two calls are short-circuited, so AppOperations is not configured when
                    // setting Apps fails; either failure is logged as a cancellation if the client
                    // token was cancelled.
                    if (!await ClientExtensionsDataCache.SetDataCacheSettingsAsync(Client, "Apps", cacheDetailsSettings).SuppressContextFlow() ||
                        !await ClientExtensionsDataCache.SetDataCacheSettingsAsync(Client, "AppOperations", cacheDetailsSettings).SuppressContextFlow())
                    {
                        if (Client.Cancellation.IsCancellationRequested)
                        {
                            TraceSource.Warning("Client canceled.");
                        }
                        else
                        {
                            TraceSource.Error("Failed to set cache to persistent.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceSource.Error($"Exception: {ex}");
            }
        }

        /// <summary>
        /// The token is cancelled before the client stops, so the helper's loop ends rather than
        /// reconnecting. Started is reset only after the stop completes; if the stop throws it
        /// stays true.
        /// </summary>
        public async Task StopAsync()
        {
            cancellation?.Cancel();

            // Do not need to store connection state
            await ((IStoppable)Client).StopAsync().ConfigureAwait(false);

            Started = false;
        }

        /// <summary>
        /// Always returns Client, whether it connected, timed out or threw. Started is set true
        /// before any work, so it reflects that a start was requested rather than that a connection
        /// exists.
        /// </summary>
        public async Task<IClient> StartAsync()
        {
            var timer = new System.Diagnostics.Stopwatch();
            bool connected = false;

            Started = true;
            if (cancellation is null || cancellation.IsCancellationRequested)
            {
                cancellation?.Dispose();
                cancellation = new CancellationTokenSource();
            }
            TraceSource.Information($"{Utils.GetCurrentMethod()} | Started: {((IStoppable)Client).Started}, ConnectionState: {Client.ConnectionState}, Connection Helper Started: {connectionHelper != null}");

            // Already connected: no semaphore, mutex or helper work is done, and the cancellation
            // source is replaced only if it was cancelled.
            if (Client.ConnectionState == HostConnectionState.Connected)
            {
                return Client;
            }

            timer.Start();

            try
            {
                // Read before the semaphore and mutex so it records the outcome of the previous
                // start, which may be overwritten later in this call.
                bool lastAttemptFailed = sfdFlags.GetFlag("HubConnectionFailure", out DateTime _);
                sfdFlags.CheckFlag("HubConnectionSucceeded", 300, true);

                // Only one caller should initialize one object.  The semphore could be across processes, however,
                // we allow multiple callers within a process.
                await initializingSync.WaitAsync().ConfigureAwait(false);

                // Store prior state
                bool wasConnectionClosed = Client.ConnectionState == HostConnectionState.Closed;
                // True only for the caller that creates the helper; only that caller records a
                // connection failure on timeout, so concurrent callers waiting on the same
                // connection do not set the flag.
                bool processConnectionOwner = false;
                bool requestSettingsOwner = false;

                try
                {
                    // Always get the global object to ensure it is available when needed
                    requestSettingsOwner = InitializeGlobalMutex();

                    // Create and maintain the client
                    if (connectionHelper is null)
                    {
                        processConnectionOwner = true;
                        TraceSource.Information($"ProcessConnectionOwner: {processConnectionOwner}, SettingsRequestOwner: {requestSettingsOwner}");

                        // Example: a prior start timed out and set the failure flag, the client is
                        // now Closed and this process won ownership. Deleting the stored settings
                        // makes OnLoadExistingSettings return null, so the helper must go through
                        // a new settings request.
                        if (wasConnectionClosed && lastAttemptFailed && requestSettingsOwner)
                        {
                            // Clear client settings to test for updated request settings
                            TraceSource.Information("HubIgnoreHostOffine Clearing stored settings.");
                            settings.DeleteValue("Hub.Client.Settings");
                        }

                        // Not awaited: the helper runs detached for as long as it keeps retrying,
                        // and its completion or failure is handled inside StartRetryHandlerAsync.
                        StartRetryHandlerAsync(requestSettingsOwner).Forget(false);
                    }
                }
                finally
                {
                    // Released before waiting for the connection, so other callers can pass the
                    // init block and join the same wait without creating a second helper.
                    initializingSync.Release();
                }

                // Allow some time to connect and set global mutex prior to shutting down
                connected = await Client.ConnectedEvent.WaitOneAsync(DefaultConnectionTimeout, Client.Cancellation.Token).ConfigureAwait(false);

                timer.Stop();
                if (connected)
                {
                    // log success
                    TraceSource.Information($"Connected to hub in {timer.Elapsed.TotalSeconds} seconds");

                    sfdFlags.SetFlag("HubConnectionSucceeded", true);
                }
                else
                {
                    // A non-creating caller that times out only logs, leaving the failure flag to
                    // the owning caller.
                    if (processConnectionOwner)
                    {
                        sfdFlags.SetFlag("HubConnectionFailure", true);
                    }

                    // log failure
                    TraceSource.Information($"Failed to connect to hub in {timer.Elapsed.TotalSeconds} seconds. Connection State: {Client.ConnectionState}");
                }
            }
            catch (Exception ex)
            {
                // Exceptions from flags, the semaphore, the mutex or the wait are logged and
                // swallowed; the client is still returned.
                TraceSource.Error($"Exception: {ex}");
            }
            finally
            {
                TraceSource.Information($"{Utils.GetCurrentMethod()} | Started: {((IStoppable)Client).Started}, ConnectionState: {Client.ConnectionState}");
            }

            return Client;
        }

        /// <summary>
        /// Opens or creates the named mutex once per instance and then tries to claim
        /// settings-request ownership. The Global prefix shares the name across sessions, so a
        /// service and a user process contend for the same object. createdNew is true only when
        /// this call created the kernel object; it stays false when the mutex already existed or
        /// this instance had created it earlier.
        /// </summary>
        private bool InitializeGlobalMutex()
        {
            // Initialize the global mutex if needed.
            bool createdNew = false;
            if (requestSettingsOwnerMutex is null)
            {
                TraceSource.Information("Creating request settings mutex.");

                // name starting with Global in order to communicate between service and userland
                requestSettingsOwnerMutex = new Mutex(false, "Global\\SfdHubSettingsRequestOwner", out createdNew);
                // Only the creating process sets the access rule granting the World SID full
                // control, so processes running as other users can open the mutex.
                if (createdNew)
                {
                    // Allow all users to interact with the mutex resource
                    var securityIdentifier = new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null);
                    var allControl = System.Security.AccessControl.MutexRights.FullControl;
                    var rule = new System.Security.AccessControl.MutexAccessRule(securityIdentifier, allControl, System.Security.AccessControl.AccessControlType.Allow);
                    var mutexSecurity = new System.Security.AccessControl.MutexSecurity();
                    mutexSecurity.AddAccessRule(rule);

                    try
                    {
                        requestSettingsOwnerMutex.SetAccessControl(mutexSecurity);
                    }
                    catch (PlatformNotSupportedException)
                    {
                        // No access lists on this platform: the mutex is open to all users already.
                    }
                }
            }

            return TryGetSettingsRequestOwner(createdNew);
        }

        /// <summary>
        /// WaitOne has no timeout, so this blocks until the mutex is free. The mutex only
        /// serializes the check-and-set of the HubConnectionOwner flag, and the finally releases it
        /// on every path. Ownership itself is carried by the flag, not by holding the mutex.
        /// </summary>
        private bool TryGetSettingsRequestOwner(bool createdNew)
        {
            TraceSource.Information("Waiting for request settings mutex.");
            bool ownsMutex = requestSettingsOwnerMutex.WaitOne();
            TraceSource.Information($"Obtained request settings mutex: {ownsMutex}");

            try
            {
                // A newly created mutex means no other process had it open, so any
                // HubConnectionOwner flag still set is treated as stale and cleared.
                if (createdNew)
                {
                    sfdFlags.ClearFlag("HubConnectionOwner");
                }

                // Prior owner could be an older process; fail if not set for 5 minutes
                if (!sfdFlags.CheckFlag("HubConnectionOwner", 5 * 60, true))
                {
                    // Returning true here makes this process the owner; the flag it sets is what
                    // later callers' CheckFlag sees until StartRetryHandlerAsync clears it.
                    sfdFlags.SetFlag("HubConnectionOwner", false);
                    return true;
                }
            }
            finally
            {
                // If we will not own the mutex resource release immediately
                try
                {
                    // ReleaseMutex throws when the calling thread does not own the mutex; that is
                    // logged and ignored so ownership still resolves to the computed result.
                    requestSettingsOwnerMutex.ReleaseMutex();
                }
                catch (Exception ex)
                {
                    TraceSource.Warning($"Exception (ignore probably): {ex}");
                }
            }

            return false;
        }

        /// <summary>
        /// Runs for the whole life of one helper. The finally always nulls connectionHelper, and an
        /// owner clears HubConnectionOwner so another process can claim ownership on its next
        /// start.
        /// </summary>
        private async Task StartRetryHandlerAsync(bool settingsRequestOwner)
        {
            if (connectionHelper is not null)
            {
                TraceSource.Warning("Connection helper should be null.");
            }

            try
            {
                // Launch and wait on the connection helper; will automatically retry while not connected.
                connectionHelper = CreateClientConnectionHelper(settingsRequestOwner);

                TraceSource.Information($"Starting Client Connection Helper. Owner: {settingsRequestOwner}");
                await connectionHelper.StartAsync(cancellation.Token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                TraceSource.Error($"Exception: {ex}");
            }
            finally
            {
                TraceSource.Information("Connection helper completed.");
                connectionHelper = null;

                if (settingsRequestOwner)
                {
                    sfdFlags.ClearFlag("HubConnectionOwner");
                }
            }
        }

        /// <summary>
        /// A non-owner helper receives only the loader callback, so it can only reuse
        /// ClientSettings persisted by the owner. The owner helper also gets the callbacks to
        /// request, fetch, acknowledge and clear settings.
        /// </summary>
        private ClientConnectionHelper CreateClientConnectionHelper(bool settingsRequestOwner)
        {
            var protocol = useNamedPipes ? IpcProtocol.NamedPipes : IpcProtocol.Http;
            TraceSource.Information($"{Utils.GetCurrentMethod()} | Creating CreateClientConnectionHelper(settingsRequestOwner:{settingsRequestOwner}) | Protocol: {protocol}");

            if (!settingsRequestOwner)
            {
                return new ClientConnectionHelper(Client, protocol)
                {
                    OnLoadStoredClientSettingsEvent = OnLoadExistingSettings,
                };
            }

            return new ClientConnectionHelper(Client, protocol)
            {
                OnClientSettingsRequestNeeded = OnClientSettingsRequestNeeded,
                OnGetClientSettingsResponse = OnGetClientSettingsResponse,
                OnClientSettingsAvailable = OnSaveClientSettings,
                OnLoadStoredClientSettingsEvent = OnLoadExistingSettings,
                OnClearStoredSettingsEvent = OnClearStoredSettings
            };
        }

        /// <summary>
        /// Makes up to two attempts. An exception clears the request id, waits 500 ms and retries,
        /// so two throws return false after about one second. A false result from RequestSettings
        /// returns false at once without a retry, and the stored id stays in place for the reply.
        /// </summary>
        private async Task<bool> OnClientSettingsRequestNeeded(ClientSettingsRequest settingsRequest)
        {
            TraceSource.Information(Utils.GetCurrentMethod() ?? "");

            // A lot of time can pass since a request was sent.  Retry a few times to ensure we can send a request (vs get lucky without timing)
            int attempt = 0;
            while (attempt < 2)
            {
                try
                {
                    if (!SetRequestId(settingsRequest.RequestId))
                    {
                        throw new Exception("Failed to set settings request id: " + settingsRequest.RequestId);
                    }

                    // Allow testing failure case
                    if (sfdFlags.HasFlag("HubTestHost.SettingsRequestFailure"))
                    {
                        throw new Exception("Faking settings request failure");
                    }

                    // Convert the A4L request to our internal settings request with additional stored values.
                    var newSettingsRequest = HubClientSettingsRequest.Parser.ParseFrom(settingsRequest.ToByteArray());
                    if (!await HubSettings.RequestSettings(newSettingsRequest, Client.Cancellation.Token).SuppressContextFlow())
                    {
                        TraceSource.Error("Failed to send settings request. RequestId: " + newSettingsRequest.RequestId);
                        return false;
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    TraceSource.Error($"Exception sending settings request: {ex}");
                    SetRequestId(null);
                }

                await Task.Delay(500).ConfigureAwait(false);
                ++attempt;
            }

            return false;
        }

        /// <summary>
        /// Returns the stored response only when its request id equals the requested one. It
        /// returns null when nothing is stored, the ids differ or parsing throws, which leaves the
        /// helper without settings for that request.
        /// </summary>
        private Task<ClientSettingsResponse> OnGetClientSettingsResponse(ClientSettingsRequest settingsRequest)
        {
            TraceSource.Information(Utils.GetCurrentMethod() ?? "");
            try
            {
                ClientSettingsResponse response = null;
                if (settings.GetValue("Hub.Client.Settings.Response", out byte[] storedResponse) && !storedResponse.IsNullOrEmpty())
                {
                    response = ClientSettingsResponse.Parser.ParseFrom(storedResponse);
                    TraceSource.Information($"{Utils.GetCurrentMethod()} | Response found | Request id {settingsRequest?.RequestId}. Response id {response?.RequestId}");

                    if (settingsRequest?.RequestId == response?.RequestId)
                    {
                        return Task.FromResult(response);
                    }
                    else
                    {
                        TraceSource.Warning($"{Utils.GetCurrentMethod()} | Response does not match");
                    }
                }
                else
                {
                    TraceSource.Information($"{Utils.GetCurrentMethod()} | Response not found | Request id {settingsRequest?.RequestId}");
                }
            }
            catch (Exception ex)
            {
                TraceSource.Error($"Exception: {ex}");
            }

            return Task.FromResult((ClientSettingsResponse)null);
        }

        /// <summary>
        /// Used by both owner and non-owner helpers; it yields null when the value is absent, empty
        /// or fails to parse, since parse errors are logged rather than rethrown.
        /// </summary>
        private Task<ClientSettings> OnLoadExistingSettings()
        {
            TraceSource.Information(Utils.GetCurrentMethod() ?? "");

            ClientSettings existingSettings = null;

            try
            {
                // When not owner load existing client settings
                if (settings.GetValue("Hub.Client.Settings", out byte[] storedSettings) && !storedSettings.IsNullOrEmpty())
                {
                    existingSettings = ClientSettings.Parser.ParseFrom(storedSettings);

                    TraceSource.Information("Found existing settings.");
                }
                else
                {
                    TraceSource.Information("Existing settings not found.");
                }
            }
            catch (Exception ex)
            {
                TraceSource.Error($"Exception: {ex}");
            }

            return Task.FromResult(existingSettings);
        }

        /// <summary>
        /// Only marks HubSettingsLastUpdated. The stored ClientSettings are written by
        /// SetSettingsAsync, and the parameter here shadows the settings field.
        /// </summary>
        private Task OnSaveClientSettings(ClientSettings settings)
        {
            TraceSource.Information($"{Utils.GetCurrentMethod()} | Hub Client Settings Available.");

            sfdFlags.SetFlag("HubSettingsLastUpdated", false);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Adapts ClearSettings to the helper's Task-returning callback; it completes
        /// synchronously.
        /// </summary>
        private Task OnClearStoredSettings()
        {
            ClearSettings();
            return Task.CompletedTask;
        }
    }
}
