/*
 * Runs a detection step for one deployment manifest by handing it to a condition-evaluation or
 * deploy execution item taken from the execution plan. It then scans the state store for other
 * apps that share the manifest's upgrade code. Initialize loads the manifest into
 * _deploymentManifest and builds _execution, and ExecuteAsync, RollbackAsync and Cancel each call
 * it first. For each matching app record, detection is run again under the logged-on token for
 * that record's SID. The code then updates the record's IsInstalled value, may remove the app's
 * cached content, and clears its required flag. If a failed dependency has a higher version
 * already installed, its result is turned into success.
 */
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Common.Converters;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Utils;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Its collaborators are set through properties rather than the constructor, so they must be
    /// assigned before any execution method runs.
    /// </summary>
    public class DetectionExecItem : ExecutionItem
    {
        /// <summary>
        /// Stays null until Initialize finds the manifest for ExecutionRecord.ManifestId in
        /// DeploymentObjectCache.
        /// </summary>
        private DeploymentManifest _deploymentManifest;

        /// <summary>
        /// A non-null value marks the item as initialized, so later Initialize calls return early
        /// and reuse it.
        /// </summary>
        private IExecutionItem _execution;

        public IDeploymentObjectCache DeploymentObjectCache { get; set; }

        public ICacheUtility DeploymentCacheUtility { get; set; }

        public IStateStore StateStore { get; set; }

        public IAccessControl AccessControl { get; set; }

        public IAppDataFolder AppDataFolder { get; set; }

        public ISys Sys { get; set; }

        public IRuleEvaluator RuleEvaluator { get; set; }

        public DetectionExecItem(IExecutionPlan executionPlan, ExecutionRecord executionRecord) :
            base(executionPlan, executionRecord)
        {
        }

        /// <summary>
        /// Gives "Conditional" or "Deploy" for log text, or an empty string while the manifest is
        /// not loaded.
        /// </summary>
        private string Detection => GetDetection(_deploymentManifest);

        /// <summary>
        /// True only when a root manifest is recorded and differs from this manifest, e.g. root A
        /// installing dependency B.
        /// </summary>
        private bool IsDependency => !ExecutionRecord.RootManifestId.IsEmpty() &&
                                     ExecutionRecord.ManifestId != ExecutionRecord.RootManifestId;

        /// <summary>
        /// Returns the inner item's (result, status, success) tuple, or (E_FAIL, 0, false) when
        /// initialization fails or any exception is thrown.
        /// </summary>
        public override async Task<(uint, uint, bool)> ExecuteAsync(
            CancellationToken cancellationToken)
        {
            try
            {
                if (!Initialize())
                    return (ErrorCodes.E_FAIL, 0, false);

                ExecutionLogger?.Log(SeverityType.Info, $"Running {Detection} detection {ExecutionRecord.ManifestId}");

                var (result, status, success) =
                    await _execution.ExecuteAsync(cancellationToken).SuppressContextFlow();

                // The version scan always runs after the inner execution, but older products may
                // be removed from the cache only when the inner run succeeded and the record's
                // state is Installed.
                if (await DetectAppVersionsAsync(ExecutionRecord.ManifestId,
                        success && ExecutionRecord.GetState() == DeploymentState.Installed).SuppressContextFlow())
                {
                    // The record's Argument is read as a bool flag here; the override applies only
                    // to failed dependencies with that flag set.
                    if (!success && IsDependency && ExecutionRecord.Argument.CastTo<bool>())
                    {
                        // For example, if dependency B fails detection but another record shares
                        // B's upgrade code, was detected, and has a higher version, then B counts
                        // as satisfied when B is NotInstalled or its dependency state is Updating.
                        if (ExecutionRecord.GetState() == DeploymentState.NotInstalled ||
                            ExecutionRecord.GetDependencyState() == DeploymentState.Updating)
                        {
                            Logger.TraceSource.Information(
                                $"Higher version of the product found for dependent's {ExecutionRecord.RootManifestId} dependency {ExecutionRecord.ManifestId}.");

                            return (0, 0, true);
                        }
                    }
                }

                return (result, status, success);
            }
            catch (Exception e)
            {
                // Any exception, including one from the inner item, is logged and reported as a
                // plain failure rather than passed on to the caller.
                Logger.TraceSource.Error(e);
                return (ErrorCodes.E_FAIL, 0, false);
            }
        }

        /// <summary>
        /// Detection always asks for rollback, whatever its outcome.
        /// </summary>
        public override bool ShouldRollBack()
        {
            return true;
        }

        public override async Task RollbackAsync()
        {
            if (!Initialize())
                return;

            ExecutionLogger?.Log(SeverityType.Info, $"Running {Detection} rollback {ExecutionRecord.ManifestId}");

            // The base rollback runs before the inner item's rollback.
            await base.RollbackAsync().SuppressContextFlow();

            if (_execution != null)
                await _execution.RollbackAsync().SuppressContextFlow();
        }

        /// <summary>
        /// When initialization fails there is nothing to cancel, so the call does nothing.
        /// </summary>
        public override void Cancel()
        {
            if (!Initialize())
                return;

            _execution.Cancel();
        }

        /// <summary>
        /// The deployment manifest passed in decides the label, so it can describe both the current
        /// app and the older apps found by the scan.
        /// </summary>
        private string GetDetection(DeploymentManifest deploymentManifest)
        {
            if (deploymentManifest == null)
                return "";

            return deploymentManifest.IsDetectionMethodCondition() ? "Conditional" : "Deploy";
        }

        /// <summary>
        /// Returns true when _execution is ready, either from an earlier call or from a new build
        /// here.
        /// </summary>
        private bool Initialize()
        {
            if (_execution != null)
            {
                Logger.TraceSource.Warning($"{_execution} already initialized!");
                return true;
            }

            if (!DeploymentObjectCache.GetDeploymentManifest(ExecutionRecord.ManifestId, out _deploymentManifest))
            {
                ExecutionLogger?.Log(SeverityType.Info, $"Failed to load deployment manifest");
                return false;
            }

            // The inner item gets a copy of the record whose Argument and ExecutionId both follow
            // the manifest's detection method, so condition manifests go to the condition-eval
            // execution and other manifests go to the deploy execution.
            var rec = ExecutionRecord.Copy();
            rec.Argument = (uint)(_deploymentManifest.IsDetectionMethodCondition()
                ? DetectionExecutionType.CONDITION_EVAL
                : DetectionExecutionType.DEPLOY);
            rec.ExecutionId = _deploymentManifest.IsDetectionMethodCondition()
                ? ExecutionGuids.ConditionEvalExecution
                : ExecutionGuids.DeployExecution;

            _execution = (ExecutionItem)ExecutionPlan.GetExecution(rec);
            ((IDetectExecutionPlanItem)_execution).IsDetection = true;
            return true;
        }

        /// <summary>
        /// Returns true when any other app record with the same upgrade code is detected as
        /// installed at a higher version than the current manifest; it returns false on setup
        /// failures.
        /// </summary>
        private async Task<bool> DetectAppVersionsAsync(Guid currAppDeploymentId, bool deleteOldProducts)
        {
            if (!_deploymentManifest.GetUpgradeCode(out var currAppUpgradeCode))
            {
                Logger.TraceSource.Error($"Failed to fetch the upgrade code for currentApp {currAppDeploymentId}");
                return false;
            }

            if (!StateStore.OpenRecord(out var stateRecord))
            {
                Logger.TraceSource.Error($"OpenRecord failed");
                return false;
            }

            // When parsing fails, currentAppVersion is left null, and the higher-version check in
            // DetectAppAsync then never succeeds.
            if (!VersionConverter.TryParse(_deploymentManifest.Identity?.Version, out var currentAppVersion))
            {
                Logger.TraceSource.Warning(
                    $"Unable to convert '{_deploymentManifest.Identity?.Version}' to Version for app {_deploymentManifest.Identity?.Id}.");
            }

            using (stateRecord)
            {
                var higherVersion = false;

                foreach (var sidRecord in stateRecord)
                {
                    using (sidRecord)
                    {
                        // Only child records whose names start with "S-" are treated as per-user
                        // SID records; other children are skipped.
                        if (!sidRecord.Name.StartsWith("S-"))
                            continue;

                        foreach (var appRecord in sidRecord.GetRecords())
                        {
                            using (appRecord)
                            {
                                // Each app record's name is parsed as the deployment id of an app
                                // installed for that SID.
                                var appDeploymentId = appRecord.Name.FromString();

                                // The current deployment is skipped so that it is never compared
                                // with itself.
                                if (appDeploymentId == currAppDeploymentId)
                                    continue;

                                if (!DeploymentObjectCache.GetDeploymentManifest(appDeploymentId, out var deploymentManifest))
                                {
                                    Logger.TraceSource.Error($"Failed to load deployment manifest for {appDeploymentId}");
                                    continue;
                                }

                                if (!deploymentManifest.GetUpgradeCode(out var upgradeCode))
                                {
                                    Logger.TraceSource.Error($"Failed to fetch upgrade code for {appDeploymentId}");
                                    continue;
                                }

                                // A shared upgrade code marks a different version of the same
                                // product.
                                if (upgradeCode == currAppUpgradeCode)
                                {
                                    if (!Sids.GetSid(sidRecord.Name, out var targetSid))
                                    {
                                        Logger.TraceSource.Error($"SidStringToCSid failed");
                                        continue;
                                    }

                                    // Every matching record is checked, even after a higher
                                    // version has been found, so each one gets its IsInstalled
                                    // value updated.
                                    if (await DetectAppAsync(
                                            deleteOldProducts,
                                            currAppUpgradeCode,
                                            currentAppVersion,
                                            targetSid,
                                            appRecord,
                                            appDeploymentId,
                                            deploymentManifest).ConfigureAwait(false))
                                    {
                                        higherVersion = true;
                                    }

                                    // Once its SID string converts, each matching app record loses
                                    // its required flag whatever the detection result was.
                                    DisableRequiredAppCheck(appRecord);
                                }
                            }
                        }
                    }
                }

                return higherVersion;
            }
        }

        /// <summary>
        /// Returns true only when the older app is still detected and its stored Version is above
        /// currentAppVersion.
        /// </summary>
        private async Task<bool> DetectAppAsync(
            bool deleteOldProducts,
            Guid currAppUpgradeCode,
            Version currentAppVersion,
            SecurityIdentifier targetSid,
            IStateRecord appRecord,
            Guid appDeploymentId,
            DeploymentManifest deploymentManifest)
        {
            if (!appRecord.GetValue("IsInstalled", out bool isInstalled))
            {
                Logger.TraceSource.Error($"Reading install status failed");
                return false;
            }

            var result = false;
            var detected = false;

            // Detection is run again only for records marked installed; for records not marked
            // installed, detected stays false.
            if (isInstalled)
            {
                ExecutionLogger?.Log(SeverityType.Info,
                    $"Running {GetDetection(deploymentManifest)} detection for a previous app version. " +
                    $"AppID: {appDeploymentId}, TargetSID: {targetSid.Value}");

                (result, detected) =
                    await RunAppDetectionAsync(appDeploymentId, targetSid, deploymentManifest).SuppressContextFlow();

                // IsInstalled is overwritten only when the detection actually ran, so a token or
                // service failure leaves the stored value unchanged.
                if (result)
                    appRecord.SetValue("IsInstalled", detected);
            }

            // The version branch is skipped when an installed app's detection could not run.
            if ((!isInstalled || result) &&
                appRecord.GetValue("Version", out Version oldAppVersion))
            {
                // Content is removed only for apps no longer detected, e.g. current 2.0 and stored
                // 1.5 with deleteOldProducts set.
                if (!detected && deleteOldProducts)
                    DeleteOldAppFromCache(
                        deploymentManifest,
                        currentAppVersion,
                        oldAppVersion,
                        currAppUpgradeCode
                    );

                // Example: current version 2.0, stored version 3.0 and detected gives true.
                if (detected && currentAppVersion != null && oldAppVersion > currentAppVersion)
                {
                    Logger.TraceSource.Information(
                        $"Higher version ({oldAppVersion}) product found for app {_deploymentManifest.Identity?.Id}. Current Deployment Version: {currentAppVersion}"
                    );

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The required bit is cleared inside the stored InstallCount and written back only when it
        /// was set.
        /// </summary>
        private void DisableRequiredAppCheck(IStateRecord appRecord)
        {
            if (appRecord.GetValue("InstallCount", out uint installCount))
            {
                if(InstallCountFlags.IsRequired(installCount))
                {
                    InstallCountFlags.ClearRequired(ref installCount);
                    appRecord.SetValue("InstallCount", installCount);
                }
            }
        }

        private bool DeleteOldAppFromCache(
            DeploymentManifest deploymentManifest,
            Version appVersion,
            Version oldAppVersion,
            Guid upgradeCode)
        {
            // Cache removal requires the new version to be strictly greater; equal or lower stored
            // versions are kept.
            if (appVersion > oldAppVersion)
            {
                if (deploymentManifest.GetContentManifestId(out var conentId))
                {
                    // The content manifest id from the old manifest picks the cache entry to
                    // remove, and the return value reports whether removal happened.
                    var removed = DeploymentCacheUtility.RemoveCache(conentId);

                    Logger.TraceSource.Information(
                        $"App (UpgradeCode: {upgradeCode}, ProductCode: {deploymentManifest?.Identity?.Id}) removed from cache: {removed}");

                    return removed;
                }
                else
                {
                    Logger.TraceSource.Error(
                        $"Not removing app (UpgradeCode: {upgradeCode}, ProductCode: {deploymentManifest?.Identity?.Id} from cache. Unable to get GetContentManifestId.");
                }
            }
            else
            {
                Logger.TraceSource.Warning(
                    $"App (UpgradeCode: {upgradeCode}, ProductCode: {deploymentManifest?.Identity?.Id} version {oldAppVersion}) is higher than current version {appVersion}. Not removing cache.");
            }

            return false;
        }

        /// <summary>
        /// Result tells whether detection could run at all; Detected is the inner item's success
        /// value.
        /// </summary>
        private async Task<(bool Result, bool Detected)> RunAppDetectionAsync(
            Guid appDeploymentId,
            SecurityIdentifier targetSid,
            DeploymentManifest deploymentManifest)
        {
            if (!GetService(out ITargetUser targetUser))
            {
                Logger.TraceSource.Error($"QUERY_DEPLOYMENT_HOST ITargetUser failed");
                return (false, false);
            }

            // The target SID must belong to a logged-on user, otherwise detection cannot run and
            // both values are false.
            if (!targetSid.QueryUserLoggedOnToken(out var currentAccessToken))
            {
                Logger.TraceSource.Error($"QueryUserLoggedOnToken failed for {targetSid}");
                return (false, false);
            }

            // Declared outside the try so that the finally block can restore the original token
            // and dispose the item.
            var originalTargetToken = default(Microsoft.Win32.SafeHandles.SafeAccessTokenHandle);
            var execItem = default(IExecutionItem);

            try
            {
                if (!targetUser.SetAccessToken(currentAccessToken, out originalTargetToken))
                {
                    Logger.TraceSource.Error($"SetAccessToken failed");
                    return (false, false);
                }

                // The record is built the same way as in Initialize, but from the older app's
                // manifest and deployment id.
                var rec = new ExecutionRecord
                {
                    ManifestId = appDeploymentId,
                    Argument = (uint)(deploymentManifest.IsDetectionMethodCondition()
                        ? DetectionExecutionType.CONDITION_EVAL
                        : DetectionExecutionType.DEPLOY)
                };

                rec.ExecutionId = deploymentManifest.IsDetectionMethodCondition()
                    ? ExecutionGuids.ConditionEvalExecution
                    : ExecutionGuids.DeployExecution;

                execItem = ExecutionPlan.GetExecution(rec);
                ((IDetectExecutionPlanItem)execItem).IsDetection = true;

                // This runs with the item's own CancellationToken property, not the token passed
                // to ExecuteAsync.
                var (result, status, success) = await execItem.ExecuteAsync(CancellationToken).SuppressContextFlow();

                return (true, success);
            }
            finally
            {
                // The original token is restored and the temporary handles are disposed on every
                // path, including early returns and exceptions.
                targetUser.SetAccessToken(originalTargetToken, out _);
                currentAccessToken?.Dispose();
                execItem?.Dispose();
            }
        }
    }
}
