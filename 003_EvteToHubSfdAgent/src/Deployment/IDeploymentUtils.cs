using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading.Tasks;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IDeploymentUtils
    {
        /// <summary>
        /// Check is required windows feature SfX is installed
        /// </summary>
        /// <returns></returns>
        int CheckFeatureSfXInstalled();

        /// <summary>
        /// Check if the required apps are installed or not for the current user.
        /// Any apps that are not installed, will be delivered via Hub update.
        /// </summary>
        /// <returns></returns>
        Task<int> CheckRequiredAppsAsync();

        /// <summary>
        /// Apply detection criteria for apps
        /// </summary>
        /// <param name="userSid"></param>
        /// <param name="flags"></param>
        /// <param name="mdmAccountId"></param>
        /// <param name="immediate"></param>
        /// <param name="wait"></param>
        /// <param name="manifestIds"></param>
        /// <returns></returns>
        Task<int> DetectAsync(string userSid, OperationFlags flags, string mdmAccountId, bool immediate, bool wait, IEnumerable<Guid> manifestIds);

        /// <summary>
        /// View Deployed app using the MDM API
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="userSid"></param>
        /// <returns></returns>
        int GetApp(string appId, string userSid);

        /// <summary>
        /// View Deployed apps using the MDM API
        /// </summary>
        /// <param name="userSid"></param>
        /// <returns></returns>
        int GetApps(string userSid, bool includeHiddenApps);

        /// <summary>
        /// Verbose cache
        /// </summary>
        /// <param name="cacheName"></param>
        /// <param name="cacheEntryId"></param>
        /// <returns></returns>
        Task<int> GetCacheAsync(string cacheName, string cacheEntryId);

        /// <summary>
        /// Parse a user sid
        /// </summary>
        /// <param name="userSid"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        bool GetUserSid(string userSid, out SecurityIdentifier sid);

        /// <summary>
        /// Install deployment manifest(s)
        /// </summary>
        /// <param name="userSid"></param>
        /// <param name="flags"></param>
        /// <param name="mdmAccountId"></param>
        /// <param name="immediate"></param>
        /// <param name="wait"></param>
        /// <param name="manifestIds"></param>
        /// <returns></returns>
        Task<int> InstallAsync(string userSid, OperationFlags flags, string mdmAccountId, bool immediate, bool wait, IEnumerable<Guid> manifestIds);

        /// <summary>
        /// Call the ProcessQueue command on the Hub
        /// </summary>
        /// <param name="dmId"></param>
        /// <param name="userSid"></param>
        /// <returns></returns>
        Task<int> NotifyHubAsync(Guid dmId, string userSid);

        /// <summary>
        /// Process State Store queue to install, uninstall or detect deployment manifests
        /// The operation contexts are retrieved from the state store and rules are applied.  If rules are met,
        /// an execution plan is created and executed.
        /// </summary>
        /// <returns></returns>
        Task<int> ProcessQueueAsync();

        /// <summary>
        /// Query for App Store status on device
        /// </summary>
        /// <returns></returns>
        int QueryAppStore();

        /// <summary>
        /// Query for Content Store status on device
        /// </summary>
        /// <returns></returns>
        int QueryContentStore();

        /// <summary>
        /// Restart deployment manager
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        int Reset(string name);

        /// <summary>
        /// Start the deployment manager service
        /// </summary>
        /// <returns></returns>
        Task<int> RunDeploymentManagerAsync();

        /// <summary>
        /// Set the client configuration option to use SfD
        /// </summary>
        /// <param name="enable"></param>
        /// <param name="registryOnly"></param>
        /// <returns></returns>
        int SetSfxEnabled(bool enable, bool registryOnly = false);

        /// <summary>
        /// Set the client configuration option to use SfD
        /// </summary>
        /// <param name="enable"></param>
        /// <param name="registryOnly"></param>
        /// <returns></returns>
        Task<int> SetSfxEnabledAsync(bool enable, bool registryOnly = false);

        /// <summary>
        /// Set the tracing state of ClientManager.exe
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        int SetTracingEnabled(bool enable);

        /// <summary>
        /// Uninstall deployment manifest(s)
        /// </summary>
        /// <param name="userSid"></param>
        /// <param name="flags"></param>
        /// <param name="mdmAccountId"></param>
        /// <param name="immediate"></param>
        /// <param name="wait"></param>
        /// <param name="manifestIds"></param>
        /// <returns></returns>
        Task<int> UninstallAsync(string userSid, OperationFlags flags, string mdmAccountId, bool immediate, bool wait, IEnumerable<Guid> manifestIds);

        /// <summary>
        /// Update Cache with reboot responses from the user
        /// </summary>
        /// <param name="rebootType"></param>
        /// <param name="appId"></param>
        /// <param name="appName"></param>
        /// <param name="userSid"></param>
        /// <param name="timeout"></param>
        /// <param name="deadlineHours"></param>
        /// <param name="installStatus"></param>
        /// <returns></returns>
        int UpdateAppReboot(string rebootType, Guid appId, string appName, string userSid, int timeout, int deadlineHours, uint installStatus);

        /// <summary>
        /// Update client settings
        /// </summary>
        /// <param name="settingsResponse"></param>
        /// <returns></returns>
        Task<int> SetHubClientSettingsAsync(string settingsResponse);
    }
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

    /// <summary>
    /// Reads deployed app data; the bool result says whether the query succeeded and the out values
    /// are valid.
    /// </summary>
    public interface ILanvaRenMDMApi
    {
        /// <summary>
        /// Get the list of apps for the current device using recommended V2 devices API
        /// </summary>
        /// <param name="userSid">Current device user</param>
        /// <param name="includeHiddenApps">if true, to include hidden apps</param>
        /// <param name="apps">apps</param>
        /// <returns></returns>
        bool GetApps(string userSid, bool includeHiddenApps, out AppDeploymentInfo[] apps);

        /// <summary>
        /// Get the single app for the current device
        /// </summary>
        /// <param name="appId">appId to query</param>
        /// <param name="userSid">Current device user</param>
        /// <param name="app">apps</param>
        /// <returns></returns>
        bool GetApp(string appId, string userSid, out AppDeploymentInfo app);
    }

#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
}
