/*
 * Fetches Hub cache tables over the SFD-managed connection and returns them as compact JSON text.
 * GetCacheTableDataAsync first checks a feature flag, then starts the hub client and requires it
 * to be connected. It then picks a whole-table or single-entry request from the cache name and
 * entry id. Null means the feature is off, the client is not connected, no data came back, or an
 * exception was logged.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvteTo.Hub.ClientPlatform.Client;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Hub;

public class DataCache
{
    /// <summary>
    /// Table names shared by the lookups below; cacheName is compared against them ignoring case.
    /// </summary>
    public static class Tables
    {
        public const string Apps = "Apps";
        public const string AppOperations = "AppOperations";
        public const string AppDownload = "AppDownload";
    }

    public DataCache(Configuration.FeatureFlags featureFlags, SfdHubClient sfdHubClient)
    {
        this.featureFlags = featureFlags;
        this.sfdHubClient = sfdHubClient;
    }

    public async Task<string?> GetCacheTableDataAsync(string cacheName, string cacheEntryId)
    {
        // Starts as an empty string, so a cacheName matching neither table falls through both
        // branches and returns "" rather than null.
        var returnValue = string.Empty;

        try
        {
            if (!featureFlags.IsHubV1NotificationsEnabled)
            {
                Logger.TraceSource.Information("HubWS1NotificationFeatureFlag NOT enabled");
                return null; // DataCache not supported
            }

            // StartAsync is awaited on every call, and its client is used only if it reports both
            // Started and Connected.
            IClient hubClient = await sfdHubClient.StartAsync().SuppressContextFlow();

            // DataCache requests needs to be over SFD-managed websocket
            if (hubClient.Started == false || hubClient.ConnectionState != ClientPlatform.Api.HostConnectionState.Connected)
            {
                Logger.TraceSource.Error("Client failed to start or connect");
                return null;
            }

            if (string.Equals(cacheName, Tables.Apps, StringComparison.InvariantCultureIgnoreCase))
            {
                // A null, empty or "*" entry id asks for the whole table as a string-keyed
                // dictionary; e.g. ("APPS", "*") matches Tables.Apps case-insensitively and sends
                // "*" as the entry id.
                if (cacheEntryId.IsNullOrEmpty() || cacheEntryId == "*")
                {
                    var result = await hubClient.GetDataAsync<Dictionary<string, HubApi.Apps.ApplicationData>>(
                        Tables.Apps,
                        cacheEntryId).ConfigureAwait(false);

                    // JObject.FromObject turns the typed result into a JSON token, printed without
                    // indentation; a null result yields null.
                    returnValue = result != null
                        ? ((Newtonsoft.Json.Linq.JObject.FromObject(result)) as Newtonsoft.Json.Linq.JToken)?.ToString(Newtonsoft.Json.Formatting.None)
                        : null;
                }
                else
                {
                    // Any other id requests the single ApplicationData entry stored under that id.
                    var result = await hubClient.GetDataAsync<HubApi.Apps.ApplicationData>(
                        Tables.Apps,
                        cacheEntryId).ConfigureAwait(false);

                    returnValue = result != null
                        ? ((Newtonsoft.Json.Linq.JObject.FromObject(result)) as Newtonsoft.Json.Linq.JToken)?.ToString(Newtonsoft.Json.Formatting.None)
                        : null;
                }
            }
            else if (string.Equals(cacheName, Tables.AppOperations, StringComparison.InvariantCultureIgnoreCase))
            {
                // Same whole-table or single-entry split as the Apps branch, with
                // DeploymentOperation values.
                if (cacheEntryId.IsNullOrEmpty() || cacheEntryId == "*")
                {
                    var result = await hubClient.GetDataAsync<Dictionary<string, HubApi.Apps.DeploymentOperation>>(
                        Tables.AppOperations,
                        cacheEntryId).ConfigureAwait(false);

                    returnValue = result != null
                        ? ((Newtonsoft.Json.Linq.JObject.FromObject(result)) as Newtonsoft.Json.Linq.JToken)?.ToString(Newtonsoft.Json.Formatting.None)
                        : null;
                }
                else
                {
                    var result = await hubClient.GetDataAsync<HubApi.Apps.DeploymentOperation>(
                        Tables.AppOperations,
                        cacheEntryId).ConfigureAwait(false);

                    returnValue = result != null
                        ? ((Newtonsoft.Json.Linq.JObject.FromObject(result)) as Newtonsoft.Json.Linq.JToken)?.ToString(Newtonsoft.Json.Formatting.None)
                        : null;
                }
            }



            Logger.TraceSource.Information($"GetData results for '{cacheName}' entry '{cacheEntryId}': {returnValue}");

            return returnValue;
        }
        catch (Exception exception)
        {
            // Exceptions from starting, fetching or serializing are logged here and fall through
            // to return null.
            Logger.TraceSource.Error(exception);
        }

        return null;
    }

    #region Member Variables
    private readonly Configuration.FeatureFlags featureFlags;
    private readonly SfdHubClient sfdHubClient;
    #endregion
}
