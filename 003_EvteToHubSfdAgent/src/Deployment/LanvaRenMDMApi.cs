/*
 * Answers deployment-status queries for applications by merging several sources held in an
 * IStateStore: per-app deployment records under the SYSTEM SID and under a user SID, manifest
 * records in the "AppManifests" store, and pending operations in the "Queue" store. The public
 * methods check the SID, look in the SYSTEM store before the user store, and turn each record into
 * an AppDeploymentInfo. The record-level GetAppInfo first gets manifest data and queue state from
 * the queue-level GetAppInfo, then adds counters, status and last-error values from the record.
 * When neither store has the app, GetApp falls back to the operation queue alone. The file also
 * holds CharEnumerator, a string cursor with peek, take and move operations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Converters;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Security;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public class LanvaRenMDMApi : ILanvaRenMDMApi
    {
        /// <summary>
        /// Shared by all lookups; every record opened from it is read-only and disposed before the
        /// method that opened it returns or finishes enumerating.
        /// </summary>
        private readonly IStateStore stateStore;

        public LanvaRenMDMApi(IStateStore stateStore)
        {
            this.stateStore = stateStore;
        }

        /// <summary>
        /// Returns false with apps null on an invalid non-empty SID or on any exception; a null or
        /// empty SID limits the result to device-context apps from the SYSTEM store.
        /// </summary>
        public bool GetApps(string userSid, bool includeHiddenApps, out AppDeploymentInfo[] apps)
        {
            try
            {
                if (!string.IsNullOrEmpty(userSid) && !Sids.IsValid(userSid))
                {
                    Logger.TraceSource.Error($"Invalid userSid: {userSid}!");
                    apps = null;
                    return false;
                }

                // The private GetApps is a lazy iterator, so ToArray runs the whole enumeration
                // here, inside the try, and any store exception is caught below. includeHiddenApps
                // is inverted because the helper takes an omit flag.
                apps = GetApps(userSid, !includeHiddenApps).ToArray();

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                apps = null;
                return false;
            }
        }

        /// <summary>
        /// appId must parse as a Guid; it is then re-serialized with AsString so store keys are
        /// looked up in one canonical form whatever formatting the caller used.
        /// </summary>
        public bool GetApp(string appId, string userSid, out AppDeploymentInfo app)
        {
            if (!Guid.TryParse(appId, out var deploymentId))
            {
                Logger.TraceSource.Error($"Invalid appId: {appId}!");
                app = null;
                return false;
            }

            try
            {
                if (!string.IsNullOrEmpty(userSid) && !Sids.IsValid(userSid))
                {
                    Logger.TraceSource.Error($"Invalid userSid: {userSid}!");
                    app = null;
                    return false;
                }

                // app may be located in SYSTEM keys or user keys

                appId = deploymentId.AsString();
                IStateRecord deploymentRecord = null;

                // The SYSTEM store is checked first, so an app found there is reported as a device
                // app even if the user store also has it.
                if (stateStore.OpenRecord(Sids.GetSystemSid(), appId, readOnly: true, out deploymentRecord))
                {
                    using (deploymentRecord)
                    {
                        if (GetAppInfo(deploymentRecord, isDeviceContext: true, omitInstallNotificationHiddenApp: false, out app))
                        {
                            return true;
                        }
                    }
                }

                // The user store is skipped for an empty SID or the SYSTEM SID itself, because the
                // SYSTEM store was already tried above. If this also fails, the queue-only lookup
                // follows, with device context taken from whether userSid is the SYSTEM SID.
                if (!string.IsNullOrEmpty(userSid) && !Sids.IsSystemSid(userSid) &&
                    stateStore.OpenRecord(userSid, appId, readOnly: true, out deploymentRecord))
                {
                    using (deploymentRecord)
                    {
                        if (GetAppInfo(deploymentRecord, isDeviceContext: false, omitInstallNotificationHiddenApp: false, out app))
                        {
                            return true;
                        }
                    }
                }

                // App is not in the store either possibly due to the following: 
                // 1) EvteToHub installed post applicaiton deployment
                // 2) EvteToHub reinstalled and has cleaned up the deployment state
                // 3) Application installation in progress and has not even made it to SYSTEM / user sid
                // Try resolving against any ongoing operation in the queue

                return GetAppInfo(deploymentId, Sids.IsSystemSid(userSid), omitHideNotificationsApps: false, out app);
            }
            catch (Exception ex)
            {
                // Any exception from the store or queue parsing becomes a false result with app
                // null rather than propagating to the caller.
                Logger.TraceSource.Error(ex);
                app = null;
                return false;
            }
        }

        /// <summary>
        /// Iterator that yields SYSTEM apps, then the user's apps. Each store is opened only when
        /// enumeration reaches it and is disposed when that block finishes or the enumerator is
        /// disposed. An app present in both stores is yielded once per store.
        /// </summary>
        private IEnumerable<AppDeploymentInfo> GetApps(string userSid, bool omitInstallNotificationHiddenApp)
        {
            if (stateStore.OpenStore(Sids.GetSystemSid(), readOnly: true, out IStateRecord userRecord))
            {
                using (userRecord)
                {
                    foreach (var app in GetApps(userRecord, isDeviceContext: true, omitInstallNotificationHiddenApp))
                    {
                        yield return app;
                    }
                }
            }

            if (!string.IsNullOrEmpty(userSid) && !Sids.IsSystemSid(userSid) &&
                stateStore.OpenStore(userSid, readOnly: true, out userRecord))
            {
                using (userRecord)
                {
                    foreach (var app in GetApps(userRecord, isDeviceContext: false, omitInstallNotificationHiddenApp))
                    {
                        yield return app;
                    }
                }
            }
        }

        /// <summary>
        /// Enumerates the child records of a store; each child is disposed after it is converted,
        /// and records that GetAppInfo rejects are skipped rather than ending the enumeration.
        /// </summary>
        private IEnumerable<AppDeploymentInfo> GetApps(IStateRecord userRecord, bool isDeviceContext, bool omitInstallNotificationHiddenApp)
        {
            foreach (var record in userRecord)
            {
                using (record)
                {
                    if (GetAppInfo(record, isDeviceContext, omitInstallNotificationHiddenApp, out var app))
                    {
                        yield return app;
                    }
                }
            }
        }

        /// <summary>
        /// Builds app info for one deployment record. The queue and manifest give the base object,
        /// then record values fill gaps. Status and LastOperation from the queue take priority, and
        /// the record is read only when the queue left them at 0 or the -1 sentinel.
        /// </summary>
        private bool GetAppInfo(IStateRecord deploymentRecord, bool isDeviceContext, bool omitInstallNotificationHiddenApp, out AppDeploymentInfo app)
        {
            if (deploymentRecord == null)
            {
                app = null;
                return false;
            }

            var appId = deploymentRecord.Name.FromString();
            // The read result is ignored, so installCount is whatever GetValue leaves in the out
            // parameter when the value is missing; it feeds the hide-notification, reference-count
            // and dependency flags below.
            deploymentRecord.GetValue("InstallCount", out uint installCount);

            if (!GetAppInfo(appId, isDeviceContext, omitInstallNotificationHiddenApp,
                    hasDeploymentRecord: true,
                    installCount: installCount, out app,
                    out var operationType, out var status, out bool isInQueue) || app is null)
            {
                app = null;
                return false;
            }

            // A status of 0 means the queue gave no status, so the record's LastStatusCode is used
            // instead.
            if (status == 0 && !deploymentRecord.GetValue("LastStatusCode", out status))
            {
                Logger.TraceSource.Warning($" Unable to read ('LastStatusCode') failed for app {appId}.");
            }

            // An app with no status from either the queue or the record is dropped instead of
            // being reported with status 0.
            if (status == 0 && !isInQueue)
            {
                Logger.TraceSource.Error($"App {appId} not in queue and no LastStatusCode, filtering this one out!");
                app = null;
                return false;
            }

            app.Status = (uint)status;
            app.IsReinstalled = false;
            app.IsUserUninstalled = false;

            // Without IsInstalled, the install/reinstall counters are not read at all and
            // installed state comes from the reference count in installCount.
            if (!deploymentRecord.GetValue("IsInstalled", out bool isInstalled))
            {
                Logger.TraceSource.Warning($" {appId} - Read 'IsInstalled' failed, inferring from ReferenceCount");
                isInstalled = InstallCountFlags.GetReferenceCount(installCount) != 0;
            }
            else
            {
                if (deploymentRecord.GetValue("AppInstallCount", out uint appInstallCount))
                {
                    app.AppInstallCount = appInstallCount;

                    // For example, IsInstalled false with AppInstallCount 2 marks a user
                    // uninstall; IsInstalled true with AppInstallCount 3 marks a reinstall, while
                    // AppInstallCount 1 sets neither flag.
                    if (isInstalled == false && appInstallCount >= 1)
                    {
                        app.IsUserUninstalled = true;
                    }

                    if (isInstalled == true && appInstallCount > 1)
                    {
                        app.IsReinstalled = true;
                    }
                }

                if (deploymentRecord.GetValue("AppUninstallCount", out uint appUninstallCount))
                {
                    app.AppUninstallCount = appUninstallCount;
                }
            }

            app.IsInstalled = isInstalled;

            app.IsDependencyMissing = InstallCountFlags.IsDependencyMissing(installCount);

            // The -1 value is the "not known" sentinel set by the queue lookup; only then is
            // LastOperation read from the record, and LastAction is set only if one of the two
            // sources supplied a value.
            if (operationType == unchecked((OperationType)(-1)) && !deploymentRecord.GetValue("LastOperation", out operationType))
            {
                Logger.TraceSource.Warning($" Unable to read ('LastOperation') failed for app {appId}.");
            }

            if (operationType != unchecked((OperationType)(-1)))
            {
                app.LastAction = operationType.ToAction();
            }

            // An HRESULT of 0 is treated as no error, so LastError keeps its default.
            if (deploymentRecord.GetValue("LastErrorHRESULT", out int lastErrorHr) && lastErrorHr != 0)
            {
                app.LastError = lastErrorHr;
            }

            if (deploymentRecord.GetValue("LastErrorDesc", out string lastErrorDesc))
            {
                app.LastErrorDesc = lastErrorDesc;
            }

            if (deploymentRecord.GetValue("LastParentDeploymentId", out Guid parentId))
            {
                app.LastParentId = parentId.AsString();
            }

            return true;
        }

        /// <summary>
        /// Queue-only lookup for apps with no deployment record: installCount is 0 and the queue's
        /// operation type, status and membership are discarded. It returns false whenever the app
        /// is not found in the queue.
        /// </summary>
        private bool GetAppInfo(Guid appId, bool isDeviceContext, bool omitHideNotificationsApps, out AppDeploymentInfo app)
        {
            return GetAppInfo(appId, isDeviceContext, omitHideNotificationsApps,
                hasDeploymentRecord: false, installCount: 0, out app, out OperationType _,
                out OperationStatus _, out bool _);
        }

        /// <summary>
        /// Any value not listed, including the -1 sentinel used when the queue had no execution
        /// state, maps to "UNKNOWN".
        /// </summary>
        public static string ExecutionStateToString(ExecutionPlanState state)
        {
            switch (state)
            {
                case ExecutionPlanState.Unstarted: return "UNSTARTED";
                case ExecutionPlanState.Suspended: return "SUSPENDED";
                case ExecutionPlanState.Running: return "RUNNING";
                case ExecutionPlanState.Aborted: return "ABORTED";
                case ExecutionPlanState.Complete: return "COMPLETE";
            }

            return "UNKNOWN";
        }

        /// <summary>
        /// Core builder shared by both lookup paths. It reads the queue first, returns false when
        /// the app is in neither the queue nor a deployment record, then builds the object from the
        /// app manifest. A missing manifest, Name or Version fails the whole lookup, so every
        /// returned app has both set.
        /// </summary>
        private bool GetAppInfo(Guid appId, bool isDeviceContext, bool omitHideNotificationsApps,
            bool hasDeploymentRecord, uint installCount, out AppDeploymentInfo app,
            out OperationType operationType, out OperationStatus status, out bool isInQueue)
        {

            isInQueue = GetAppInfoFromOperationQueue(appId,
                out bool installNotificationHidden, out var executionState, out operationType, out status, out Guid parentAppId);

            if (!isInQueue)
            {
                if (!hasDeploymentRecord)
                {
                    app = null;
                    return false;
                }
                else
                {
                    Logger.TraceSource.Verbose($"No related app info found in operation queue for app {appId}.");
                }
            }

            // Without a deployment record, the queue's status is the only status source, so 0 here
            // cannot be filled in later and the app is dropped.
            if (status == 0 && !hasDeploymentRecord)
            {
                Logger.TraceSource.Error($"App {appId} not in deployment store and no StatusCode in operation queue, filtering this one out!");
                app = null;
                return false;
            }

            app = new AppDeploymentInfo() { Id = appId.AsString() };

            if (executionState != unchecked((ExecutionPlanState)(-1)))
            {
                app.QueuedExecutionState = ExecutionStateToString(executionState);
            }

            app.Status = (uint)status;

            // Manifests are keyed by the canonical app id in the shared "AppManifests" store,
            // independent of device or user context.
            if (!stateStore.OpenRecord("AppManifests", appId.AsString(), readOnly: true, out IStateRecord appManifestRecord))
            {
                Logger.TraceSource.Error($"Unable to open app manifest record for app {appId}.");
                app = null;
                return false;
            }

            using (appManifestRecord)
            {
                app.InstallCount = installCount;

                var isHideNotifications = InstallCountFlags.IsHideNotifications(installCount);

                // Hidden apps are dropped only when the caller asks for it; the hide flag can come
                // either from installCount or from the queued operation.
                if (omitHideNotificationsApps && (isHideNotifications || installNotificationHidden))
                {
                    Logger.TraceSource.Information($"Omitting app {appId}. (installCountFlag: {isHideNotifications}, installNotificationHidden: {installNotificationHidden}");
                    app = null;
                    return false;
                }

                if (!appManifestRecord.GetValue("Name", out string appName))
                {
                    Logger.TraceSource.Error($"Unable to read name from app manifest record for app {appId}.");
                    app = null;
                    return false;
                }

                app.Name = appName;

                if (!appManifestRecord.GetValue("Version", out string appVersion))
                {
                    Logger.TraceSource.Error($"Unable to read version from app manifest record for app {appId}.");
                    app = null;
                    return false;
                }

                app.Version = appVersion;

                // Hash is the lowercase hex form of the SHA-1 value Crypto.GetVersionSHA1Hash
                // computes from the app id and version, so it changes whenever the version string
                // changes.
                Crypto.GetVersionSHA1Hash(appId, appVersion, lowerCase: true, out byte[] hash);
                app.Hash = ByteConverter.ToHexString(hash);

                if (appManifestRecord.GetValue<string>("UpgradeCode", out string upgradeCode))
                {
                    app.UpgradeCode = upgradeCode;
                }

                app.UserApp = !isDeviceContext;

                // When the queue reported an execution state, the operation type is reset to the
                // sentinel, which makes the record-level caller read LastOperation from the
                // deployment record instead.
                if (executionState != unchecked((ExecutionPlanState)(-1)))
                {
                    operationType = unchecked((OperationType)(-1));
                }

                if (!parentAppId.IsEmpty())
                {
                    app.LastParentId = parentAppId.AsString();
                }

                return true;
            }
        }
#region Hidden app check due to app is being deployed
        /// <summary>
        /// Get application metadata from operation queue indetermine if the deployment is ongoing
        /// </summary>
        private bool GetAppInfoFromOperationQueue(Guid appId,
            out bool installNotificationHidden, out ExecutionPlanState executionState, out OperationType operationType, out OperationStatus status, out Guid parentAppId)
        {
            // All outputs start at "not found" values (-1 sentinels, status 0, empty parent) so
            // callers can tell which fields the queue actually supplied.
            parentAppId = Guid.Empty;
            installNotificationHidden = false;
            executionState = unchecked((ExecutionPlanState)(-1));
            operationType = unchecked((OperationType)(-1));
            status = 0;
            bool result = false;

            // Failing to open the queue is treated as "not in queue" rather than an error.
            if (!stateStore.OpenStore("Queue", readOnly: true, out IStateRecord queue))
            {
                Logger.TraceSource.Error($"Unable to open operation stroe for {appId}.");
                return false;
            }

            using (queue)
            {
                // The first matching operation wins and the loop breaks. Within one operation, a
                // direct manifest match is checked before its dependencies, and only a direct
                // match supplies execution state and the hide-notification flag.
                foreach (var operationContext in queue.Select(r => new OperationContext(r)))
                {
                    try
                    {
                        if (operationContext.ManifestId == appId)
                        {
                            Logger.TraceSource.Information($"Found matching operation {operationContext.OperationId} in queue. appId {appId}, user: {operationContext.UserSid}.");

                            operationType = operationContext.OperationType;
                            executionState = operationContext.ExecutionState;
                            status = operationContext.OperationStatus;
                            installNotificationHidden = operationContext.IsInstallAppNotificationsHidden;
                            result = true;
                            break;
                        }

                        //
                        // not the related parent, lets see if it has dependencies
                        //
                        if (operationContext.GetDependency(appId, true, out DependencyContext apID))
                        {
                            // A dependency match reports the dependency's own operation type and
                            // status and records the parent manifest id; execution state stays at
                            // the sentinel.
                            using (apID)
                            {
                                Logger.TraceSource.Information($"Found matching dependency in operation queue {operationContext.OperationId}. appId {appId}, user: {operationContext.UserSid}.");

                                if (operationContext.RelatedManifestId != appId)
                                {
                                    Logger.TraceSource.Verbose($"Dependency app {appId} processing completed and still in queue {operationContext.OperationId} .");
                                }

                                parentAppId = apID.ParentManifestId;

                                operationType = apID.OperationType;
                                status = apID.OperationStatus;
                                result = true;
                                break;
                            }
                        }
                    }
                    finally
                    {
                        // Each OperationContext built by the Select is disposed here, including
                        // the one matched before the break.
                        operationContext?.Dispose();
                    }
                }// end foreach

                if (result == false)
                {
                    Logger.TraceSource.Warning($"No related operation record found for {appId}!");
                }
            }// end using

            return result;
        }
        #endregion
    }


/// <summary>
/// Forward-only cursor over a string that uses -1 for "before the first character" and Length for
/// "past the end". Reads outside the string return '\0' instead of throwing, and callers can peek,
/// skip or take several characters at once.
/// </summary>
public sealed class CharEnumerator : IEnumerator, ICloneable, IEnumerator<char>, IDisposable
{
private string _characters;

private int _index;

private char currentElement;

internal CharEnumerator(string characters)
{
// A null string is stored as empty, so the enumerator starts already exhausted after the first
// MoveNext.
this._characters = (characters ?? string.Empty);
this._index = -1;
}

public int Index
{
get
{
return this._index;
}
}

public bool IsEndOfString
{
get
{
return this._index >= this._characters.Length;
}
}

public object Clone()
{
// Shallow copy: the clone shares the same string but has its own index, so it can read ahead
// without moving the original.
return base.MemberwiseClone();
}

public bool MoveNext()
{
// On the last character, or an empty string, the index is pinned to Length so IsEndOfString turns
// true; e.g. "ab" at index 1 moves to 2 and returns false.
if (this._index < this._characters.Length - 1)
{
this._index++;
this.currentElement = this._characters[this._index];
return true;
}
this._index = this._characters.Length;
return false;
}

object IEnumerator.Current
{
get
{
return this.Current;
}
}

public void Reset()
{
this.currentElement = '\0';
this._index = -1;
}

public char Current
{
get
{
// Reading Current before any MoveNext advances to the first character, so for "ab" a fresh
// enumerator returns 'a' and Index becomes 0.
if (this._index == -1)
{
this.MoveNext();
}
if (this._index >= this._characters.Length)
{
return '\0';
}
return this.currentElement;
}
}

public void Dispose()
{
// Moves the cursor to the end before releasing the string.
if (this._characters != null)
{
this._index = this._characters.Length;
}
this._characters = null;
}

public bool IsIndexValid(int index)
{
return index >= 0 && index < this._characters.Length;
}

/// <summary>
/// Looks one character past the current position without moving; at index -1 this is the first
/// character.
/// </summary>
public bool PeekNext(out char ch)
{
if (this._index < this._characters.Length - 1)
{
ch = this._characters[this._index + 1];
return true;
}
ch = '\0';
return false;
}

public char PeekNext()
{
char result;
this.PeekNext(out result);
return result;
}

public bool PeekAt(int index, out char ch)
{
if (index >= 0 && index < this._characters.Length)
{
ch = this._characters[index];
return true;
}
ch = '\0';
return false;
}

public char PeekAt(int index)
{
char result;
this.PeekAt(index, out result);
return result;
}

/// <summary>
/// True only when all count characters were available; a shorter string is still returned through
/// chars.
/// </summary>
public bool Take(int count, out string chars)
{
chars = this.Take(count);
return chars.Length == count;
}

/// <summary>
/// Takes count characters starting at the current one, then advances by count even if the substring
/// call throws. For "hello" at index 1, Take(2) gives "el" and leaves index 3; Take(10) gives
/// "ello" and moves to the end.
/// </summary>
public string Take(int count)
{
if (this.IsEndOfString)
{
return string.Empty;
}
string result;
try
{
if (this._index < this._characters.Length - count)
{
result = this._characters.Substring(this._index, count);
}
else
{
result = this._characters.Substring(this._index);
}
}
finally
{
this.Move(count);
}
return result;
}

/// <summary>
/// Succeeds only if the target index stays inside the string; otherwise it jumps to the end. For
/// "hello" at index 3, Move(1) reaches 'o' at 4, and a second Move(1) returns false with the index
/// at 5.
/// </summary>
public bool Move(int count)
{
if (this._index < this._characters.Length - count)
{
this._index += count;
this.currentElement = this._characters[this._index];
return true;
}
this._index = this._characters.Length;
return false;
}

public override string ToString()
{
return this._characters;
}
}
}
