/*
 * Evaluates one group of manifest rules (requirements, the install-detection rules of the
 * PowerShell method, or one dependency's conditions) against a table of named lazy property
 * getters. The group is chosen by the execution record's argument. ExecuteAsync first calls
 * InitializeAsync, which resets and fills the rule list and property table and fetches the
 * target-user service. Rules are then evaluated in order, stopping at the first false or failed
 * one. On every exit path ExecuteAsync also calls UpdateIsInstalled, which for detection items
 * writes the outcome as IsInstalled into the state store under the deployment user's SID.
 * RollbackAsync reruns the evaluation after the base rollback.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Utils;
using Logger = EvteTo.Hub.SfdAgent.Diagnostics.Logger;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Used for evaluating deployment manifest rules such as requirements, dependencies, and objects.
    /// </summary>
    public class ConditionEvalExecItem : ExecutionItem, IDetectExecutionPlanItem
    {
        private const uint E_FAIL = 0x80004005;

        /// <summary>
        /// Maps property names to getters that are invoked only when a rule reads them; built by
        /// GetDeploymentManifestProperties and extended with one entry per dependency.
        /// </summary>
        private IDictionary<string, Func<object>> _properties = null;
        /// <summary>
        /// Stays null when no rule group applies, which ExecuteAsync treats as a pass.
        /// </summary>
        private IEnumerable<string> _rules = null;
        private ITargetUser _userService = null;

        /// <summary>
        /// Designates whether the condition application is a detection mechanism.  This will be true for requirements and install detection rules.
        /// </summary>
        public bool IsDetection { get; set; } = false;

        /// <summary>
        /// The deployment object cache.
        /// </summary>
        public IDeploymentObjectCache DeploymentObjectCache { get; set; }

        /// <summary>
        /// State store utility.
        /// </summary>
        public IStateStore StateStore { get; set; }

        /// <summary>
        /// Access control service.
        /// </summary>
        public IAccessControl AccessControl { get; set; }

        /// <summary>
        /// Object that handles the application data folder.
        /// </summary>
        public IAppDataFolder AppDataFolder { get; set; }

        /// <summary>
        /// Service that gathers system information
        /// </summary>

        public ISys Sys { get; set; }

        /// <summary>
        /// Contract for objects that can evaluate deployment manifest rules.
        /// </summary>
        public IRuleEvaluator RuleEvaluator { get; set; }


        /// <summary>
        /// Creates an instance of ConditionEvalExecItem with the specified parameters.
        /// </summary>
        /// <param name="executionPlan"></param>
        /// <param name="executionRecord"></param>
        public ConditionEvalExecItem(IExecutionPlan executionPlan, ExecutionRecord executionRecord)
            : base(executionPlan, executionRecord)
        {
        }

        /// <summary>
        /// Called to execute an item in an execution plan.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override async Task<(uint, uint, bool)> ExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                // A failed setup is reported as not installed, with E_FAIL and a false result.
                if (!await InitializeAsync().ConfigureAwait(false))
                {
                    UpdateIsInstalled(false);
                    return (E_FAIL, 0, false);
                }
                // No rules, for example a dependency without a condition, counts as satisfied.
                if (_rules == null)
                {
                    if (!UpdateIsInstalled(true))
                    {
                        // The result stays true because the rules passed; E_FAIL here only reports
                        // that IsInstalled could not be written.
                        return (E_FAIL, 0, true);
                    }
                    return (ReturnCodes.SFD_S_OK, 0, true);
                }
                SecurityIdentifier sid;
                // A missing SID is only logged and evaluation continues, so sid may be null below,
                // hence sid?.Value in the messages.
                if (!_userService.GetDeploymentUser(false , out sid))
                {
                    Logger.TraceSource.Error("GetDeploymentUser failed.");
                }
                // Rules are combined as a logical AND: with rules A true, B false, C unknown, C is
                // never evaluated and the item returns (S_OK, 0, false).
                foreach (string rule in _rules)
                {
                    bool condition;
                    // An evaluation error is kept apart from a false outcome: an error returns
                    // E_FAIL, while a false outcome returns S_OK with a false result.
                    if (!RuleEvaluator.EvaluateRule(rule, _properties, out condition))
                    {
                        Logger.TraceSource.Error("EvaluateRule(" + rule + ") failed.");
                        ExecutionLogger?.Log((int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_INFO, "EvaluateRule(" + rule + ") Failed");
                        UpdateIsInstalled(false);
                        return (E_FAIL, 0, false);
                    }
                    Logger.TraceSource.TraceInformation($"{ExecutionRecord.ManifestId} TargetSID: {sid?.Value} Rule: {rule}, Result: {condition}");
                    ExecutionLogger?.Log((int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_INFO,
                        $"Evaluate({rule}) {(condition ? "SUCCESS" : "FAILURE")}. {ExecutionRecord.ManifestId} TargetSID: {sid?.Value}");

                    if (!condition)
                    {
                        // E_FAIL is returned only when recording the not-installed state fails;
                        // otherwise unmet rules are a normal S_OK outcome.
                        if (!UpdateIsInstalled(false))
                        {
                            return (E_FAIL, 0, false);
                        }
                        return (ReturnCodes.SFD_S_OK, 0, false);
                    }
                }
                if (!UpdateIsInstalled(true))
                {
                    return (E_FAIL, 0, true);
                }
                return (ReturnCodes.SFD_S_OK, 0, true);
            }
            catch (Exception ex)
            {
                // Any exception is recorded as not installed and reported as a failure.
                Logger.TraceSource.Error(ex);
                UpdateIsInstalled(false);
                return (E_FAIL, 0, false);
            }
        }

        /// <summary>
        /// Does nothing and returns true for non-detection items; for detection items it returns
        /// true only if the SID, the state record (keyed by SID and manifest id string) and the
        /// IsInstalled write all succeed.
        /// </summary>
        private bool UpdateIsInstalled(bool success)
        {
            if (IsDetection)
            {
                try
                {
                    SecurityIdentifier sid;
                    IStateRecord isir = null;
                    if (GetDeploymentUser(out sid))
                    {
                        if (StateStore.OpenRecord(sid.Value, ExecutionRecord.ManifestId.AsString(false), false, true, out isir))
                        {
                            if (isir.SetValue<bool>("IsInstalled", success) == true)
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions fall through to the shared failure log and the false return
                    // below.
                    Logger.TraceSource.Error(ex);
                }
                Logger.TraceSource.Error($"{ExecutionRecord.ManifestId} - Failed to write IsInstalled field to registry");
                return false;
            }
            return true;
        }

        private async Task<bool> InitializeAsync()
        {
            // Clearing both fields first keeps results from an earlier run, such as the one before
            // a rollback, from leaking into this evaluation.
            _properties = null;
            _rules = null;
            if (!GetService<ITargetUser>(out _userService))
            {
                Logger.TraceSource.Error($"GetServiceOfITargetUser Failed!");
                return false;
            }
            DeploymentManifest deploymentManifest;
            if (!DeploymentObjectCache.GetDeploymentManifest(ExecutionRecord.ManifestId, out deploymentManifest))
            {
                Logger.TraceSource.Error($"GetDeploymentManifest Failed!");
                return false;
            }
            // An argument matching none of the three types leaves _rules null but still builds
            // properties, and ExecuteAsync then reports success.
            if (ExecutionRecord.Argument == (uint)EvaluationType.sfdEvaluationTypeRequirements)
            {
                _rules = deploymentManifest.Requirements;
            }
            else if (ExecutionRecord.Argument == (uint)EvaluationType.sfdEvaluationTypeInstallDetection)
            {
                // A detection item whose manifest has no condition-based detection method fails
                // setup.
                if (!deploymentManifest.IsDetectionMethodCondition())
                {
                    return false;
                }
                string path;
                // Only the rule list is used; the path output is discarded.
                if (!deploymentManifest.GetMethod(DeploymentManifestMethodID.PowerShell, out path, out _rules))
                {
                    Logger.TraceSource.Error($"GetMethod failed - {ExecutionRecord.ManifestId}");
                    return false;
                }
            }
            else if (ExecutionRecord.Argument == (uint)EvaluationType.sfdEvaluationTypeDependency)
            {
                DeploymentManifestDependency dependency = null;
                // If the dependency lookup fails or it has no condition, setup returns early
                // without building properties, since nothing will be evaluated.
                if (deploymentManifest.GetDependencyInfo(ExecutionRecord.GetDependencyIndex(), ref dependency))
                {
                    _rules = dependency.Condition;
                }
                if (_rules == null)
                {
                    return true;
                }
            }
            if (!GetDeploymentManifestProperties(deploymentManifest, out _properties))
            {
                Logger.TraceSource.Error($"GetDeploymentManifestProperties failed - {ExecutionRecord.ManifestId}");
                return false;
            }
            if (!await AddDependencyPropertiesAsync(deploymentManifest, _properties).SuppressContextFlow())
            {
                Logger.TraceSource.Error($"AddDependencyPropertiesAsync failed - {ExecutionRecord.ManifestId}");
                return false;
            }
            return true;
        }

        private bool GetDeploymentManifestProperties(DeploymentManifest deploymentManifest, out IDictionary<string, Func<object>> properties)
        {
            // System properties form the base table; manifest properties and dependency results
            // are added on top of it.
            if (!Sys.GetSystemProperties(out properties))
            {
                return false;
            }
            bool is32bit = false;
            // is32bit is true only for an x86 manifest on a 64-bit OS; on a 32-bit OS it stays
            // false whatever the manifest architecture.
            if (Environment.Is64BitOperatingSystem)
            {
                is32bit = (deploymentManifest.Identity.Architecture == DeploymentManifestIdentityArchitecture.x86);
            }
            SafeAccessTokenHandle token;
            if (!_userService.GetAccessToken( out token))
            {
                Logger.TraceSource.Error("GetAccessToken failed.");
                return false;
            }
            // The evaluator is built from the target user's access token and disposed once its
            // getters have been copied into the table.
            using (var evaluator = new ManifestPropertyEvaluator(token, is32bit, Sys))
            {
                if (!evaluator.CopyPropertyEvaluators(deploymentManifest.Properties, properties))
                {
                    return false;
                }
            }
            return true;
        }

        private async Task<bool> AddDependencyPropertiesAsync(DeploymentManifest deploymentManifest, IDictionary<string, Func<object>> properties)
        {
            try
            {
                if (deploymentManifest.Dependencies != null)
                {
                    foreach (var dependency in deploymentManifest.Dependencies)
                    {
                        // Each dependency gets a full evaluation through a new DeploymentEvaluator
                        // over the same plan and cache.
                        var evaluator = new DeploymentEvaluator(ExecutionPlan, dependency.DeploymentManifestId.FromString(), DeploymentObjectCache);
                        // CancellationToken.None means dependency evaluation cannot be cancelled
                        // from here.
                        bool success = (await evaluator.EvaluateAsync(CancellationToken.None).SuppressContextFlow()).success;
                        // The result is captured once, so the getter returns this fixed value
                        // rather than reevaluating the dependency.
                        properties.Add(dependency.Id, () => success);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception during dependency evaluation makes setup fail.
                Logger.TraceSource.Error(ex);
            }
            return false;
        }

        public override async Task RollbackAsync()
        {
            await base.RollbackAsync().SuppressContextFlow();
            // Running the evaluation again after the rollback refreshes IsInstalled to reflect the
            // rolled-back state.
            await ExecuteAsync(CancellationToken.None).SuppressContextFlow();
        }
    }
}
