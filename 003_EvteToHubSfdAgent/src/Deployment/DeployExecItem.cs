/*
 * Runs one deployment step from an execution record. It loads the manifest, maps the record's
 * action (possibly reversed) to a manifest method, and loads a plugin handler for it. It then
 * switches the process working directory into the content cache, runs the handler, and restores
 * the directory. The public ExecuteAsync wraps each run in a hidden flag file named after the
 * manifest id and opened with DeleteOnClose; if that file already exists at start, the previous
 * run is treated as interrupted and reversed through RollbackAsync first. For detection items the
 * outcome is stored as an IsInstalled value in a per-user state-store record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Utils;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// A deploy ExecutionItem
    /// </summary>
    public class DeployExecItem : ExecutionItem, IDetectExecutionPlanItem
    {
        /// <summary>
        /// Standard COM HRESULT values for success and generic failure, returned as the first
        /// element of every result tuple.
        /// </summary>
        private const uint S_OK = 0;
        private const uint E_FAIL = 0x80004005;
        /// <summary>
        /// Size argument passed to SysIO.CreateFile when the interruption flag file is created.
        /// </summary>
        private const int flagFileMinSize = 4096;

        /// <summary>
        /// Whether it is a detection item.
        /// </summary>
        public bool IsDetection { get; set; }

        /// <summary>
        /// Has the DepolymentList.
        /// </summary>
        public IDeploymentObjectCache DeploymentObjectCache { get; set; }

        /// <summary>
        /// These dependencies are assigned after construction and must be set before ExecuteAsync;
        /// StateStore is read by UpdateIsInstalled and AddInstallDeferralSettings.
        /// </summary>
        public IStateStore StateStore { get; set; }

        public IAccessControl AccessControl { get; set; }

        /// <summary>
        /// Supplies the temp folder for the flag file and is passed to the default CacheUtility.
        /// </summary>
        public IAppDataFolder AppDataFolder { get; set; }

        /// <summary>
        /// Sys and WindowsIdentity are handed to the ExecutionHandler built for the "Exec" plugin
        /// type.
        /// </summary>
        public ISys Sys { get; set; }

        public IWindowsIdentity WindowsIdentity { get; set; }

        private readonly ICacheUtility deploymentCacheUtility;

        public DeployExecItem(IExecutionPlan executionPlan, ExecutionRecord executionRecord, ICacheUtility cacheUtility = null) : base(executionPlan, executionRecord)
        {
            // If no cache utility is supplied, a CacheUtility is built from the property values
            // held when the cache is first needed.
            this.deploymentCacheUtility = cacheUtility;
        }

        /// <summary>
        /// Called only from SetCurrentDirectoryAsCache; without an injected utility, a new
        /// CacheUtility is created on each call.
        /// </summary>
        private ICacheUtility GetCacheUtility()
        {
            return deploymentCacheUtility ?? new CacheUtility(this.DeploymentObjectCache, AccessControl, AppDataFolder);
        }

        /// <summary>
        /// Runs the private ExecuteAsync with rollback set, so the record's action is reversed; the
        /// result tuple is discarded and no flag file is created.
        /// </summary>
        public override async Task RollbackAsync()
        {
            await ExecuteAsync(true, CancellationToken.None).SuppressContextFlow();
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        /// <returns></returns>
        public override async Task<(uint, uint, bool)> ExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Rollback potentially unclean execution on restart
                var tempFolder = string.Empty;
                if (!this.AppDataFolder.GetPath(Common.SfdConstants.Folder.Temp, true, out tempFolder))
                {
                    Logger.TraceErr("Couldn't create app temp folder.");

                    return (E_FAIL, (uint)ExecutionStatus.Failed, false);
                }

                // One flag file per manifest, so an interrupted run is detected only when the same
                // manifest id is executed again.
                var tempFlagFile = Path.Combine(tempFolder, this.ExecutionRecord.ManifestId.AsString(false));
                if (SysIO.Exists(tempFlagFile))
                {
                    Logger.TraceWarn("Prior execution may be interrupted abruptly. Try to reverse it now.");
                    // The rollback must finish before the stale flag is deleted; deleting first
                    // would lose the interruption marker if the rollback itself were cut short.
                    await RollbackAsync().SuppressContextFlow();

                    // always clear the temp flag file
                    SysIO.Delete(tempFlagFile);
                }

                // create flag file in temp folder
                if (!SysIO.CreateFile(tempFlagFile, out var tempFlagFileStream, flagFileMinSize, FileOptions.DeleteOnClose, FileAttributes.Hidden))
                {
                    Logger.TraceErr($"{tempFlagFile} - Failed to create temp execution mark file.");

                    return (E_FAIL, (uint)ExecutionStatus.Failed, false);
                }

                // Disposing the stream after the inner run closes the handle, and DeleteOnClose
                // then removes the flag file.
                using (tempFlagFileStream)
                {
                    return await ExecuteAsync(false, cancellationToken).SuppressContextFlow();
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the temp folder lookup, the rollback or the flag file are all
                // reported as a failed execution.
                Logger.TraceErr(ex);

                return (E_FAIL, (uint)ExecutionStatus.Failed, false);
            }
        }


        /// <summary>
        /// Shared by normal runs and rollbacks; every return path except the missing-method case
        /// also records the installed state through UpdateIsInstalled.
        /// </summary>
        private async Task<(uint resultStatus, uint executionStatus, bool isInstalled)> ExecuteAsync(bool rollback, CancellationToken cancellationToken)
        {
            try
            {
                if (!this.DeploymentObjectCache.GetDeploymentManifest(ExecutionRecord.ManifestId, out var deploymentManifest))
                {
                    Logger.TraceErr($"GetDeploymentManifest({ExecutionRecord.ManifestId}) Failed!");
                    UpdateIsInstalled(false);
                    return (resultStatus: E_FAIL, executionStatus: (uint)ExecutionStatus.Failed, false);
                }

                DeploymentManifestMethodID methodId;
                // Example: Argument Install with rollback true selects Uninstall, and Argument
                // UnInstall with rollback true selects Install; CacheCleanup selects Cleanup
                // whether or not rollback is set.
                if ((rollback && ExecutionRecord.Argument == (uint)ExecutionAction.UnInstall)
                    || (!rollback && ExecutionRecord.Argument == (uint)ExecutionAction.Install))
                {
                    // An install is being run, or an uninstall is being reversed
                    methodId = DeploymentManifestMethodID.Install;
                }
                else if ((rollback && ExecutionRecord.Argument == (uint)ExecutionAction.Install)
                         || (!rollback && ExecutionRecord.Argument == (uint)ExecutionAction.UnInstall))
                {
                    // An uninstall is being run, or an install is being reversed
                    methodId = DeploymentManifestMethodID.Uninstall;
                }
                else if (ExecutionRecord.Argument == (uint)ExecutionAction.CacheCleanup)
                {
                    methodId = DeploymentManifestMethodID.Cleanup;
                }
                else
                {
                    Logger.TraceErr($"Invalid ExecutionRecord.Argument: {ExecutionRecord.Argument}");
                    UpdateIsInstalled(false);
                    return (resultStatus: E_FAIL, executionStatus: (uint)ExecutionStatus.Failed, false);
                }

                // When the manifest has no entry for the chosen method, the execution status is
                // Failed but isInstalled is reported true, and the result is S_OK only if the
                // IsInstalled value could be written.
                if (!deploymentManifest.GetMethod(methodId, out var pluginPackageType, out var parameters))
                {
                    if (UpdateIsInstalled(true))
                    {
                        return (S_OK, (uint)ExecutionStatus.Failed, true);
                    }

                    return (E_FAIL, (uint)ExecutionStatus.Failed, true);
                }

                PluginFlags flags = PluginFlags.Default;
                if (Environment.Is64BitOperatingSystem && deploymentManifest.Identity.Architecture == DeploymentManifestIdentityArchitecture.x86)
                {
                    // 32-bit applications on 64-bit OS should use WOW64 for certain registory hive paths
                    flags |= PluginFlags.ArchitectureWoW64;
                }

                // Only the "Exec" package type yields a handler; any other type fails the run
                // before the working directory is changed.
                if (!GetExecutionHandler(pluginPackageType, out IExecutionHandler executionHandler))
                {
                    Logger.TraceErr("Failed to load deployment plugin");
                    UpdateIsInstalled(false);
                    return (resultStatus: E_FAIL, executionStatus: (uint)ExecutionStatus.Failed, false);
                }

                // currentDir receives the directory in effect before the switch so it can be
                // restored after the handler runs.
                if (!SetCurrentDirectoryAsCache(out string currentDir))
                {
                    Logger.TraceErr($"Unable to set directory to cache");
                    UpdateIsInstalled(false);
                    return (resultStatus: E_FAIL, executionStatus: (uint)ExecutionStatus.Failed, false);
                }

                //This method will add the 'DeferralExitCodeList' key to the parameters.
                if (!AddInstallDeferralSettings(ExecutionRecord.ManifestId, parameters))
                {
                    Logger.TraceWarn($"{nameof(AddInstallDeferralSettings)}({ExecutionRecord.ManifestId}) failed.");
                }

                (uint resultStatus, uint executionStatus)= await executionHandler.RunAsync(flags, parameters, this, cancellationToken).SuppressContextFlow();
                // isInstalled is set only when the handler returns S_OK and its execution status
                // includes Succeeded; this rule is the same for install, uninstall and cleanup
                // runs.
                bool isInstalled = false;
                if (resultStatus == S_OK && ExecutionStatus.Succeeded.IsIn(executionStatus))
                {
                    isInstalled = true;
                }

                //Change back to original directory.
                if(!string.IsNullOrEmpty(currentDir))
                {
                    Logger.TraceInfo("Resetting current directory to: " + currentDir);
                    // The working directory is process-wide, so it is restored before the
                    // state-store write and the return.
                    Directory.SetCurrentDirectory(currentDir);
                }

                // A failed IsInstalled write turns the result into E_FAIL but leaves the handler's
                // execution status and isInstalled unchanged.
                if (!UpdateIsInstalled(isInstalled))
                {
                    resultStatus = E_FAIL;
                }

                return (resultStatus: resultStatus, executionStatus: executionStatus, isInstalled: isInstalled);
            }
            catch (Exception ex)
            {
                Logger.TraceErr(ex);
                // Update the IsInstalled registry value, this is the final failure state
                UpdateIsInstalled(false);
                return (E_FAIL, (uint)ExecutionStatus.Failed, false);
            }
        }

        /// <summary>
        /// Writes the value only for detection items; other items return true without touching the
        /// state store. The record is opened under the deployment user's SID and keyed by the
        /// manifest id string.
        /// </summary>
        private bool UpdateIsInstalled(bool success)
        {
            if (IsDetection)
            {
                try
                {
                    if (GetDeploymentUser(out var deploymentUserSid)
                        && StateStore.OpenRecord(deploymentUserSid.Value, this.ExecutionRecord.ManifestId.AsString(false), false, true, out var record))
                    {
                        using (record)
                        {
                            if (record.SetValue<bool>("IsInstalled", success))
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.TraceErr(ex);
                }
                // Reached when the user lookup, the record open or SetValue fails, or when any of
                // them throws.
                Logger.TraceErr("Failed to write IsInstalled field to registry");
                return false;
            }

            return true;
        }

        /// <summary>
        /// The type match ignores case, so "exec" and "EXEC" also select ExecutionHandler.
        /// </summary>
        private bool GetExecutionHandler(string type, out IExecutionHandler execHandler)
        {
            execHandler = null;
            if (string.IsNullOrEmpty(type))
            {
                Logger.TraceErr("type cannot be null or empty.");
                return false;
            }

            if (string.Equals(type, "Exec", StringComparison.InvariantCultureIgnoreCase))
            {
                execHandler = new ExecutionHandler(Sys, WindowsIdentity);
            }
            else
            {
                Logger.TraceErr($"Unknown type: {type}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the "Policy" record for the specified manifest out of the state store.
        /// Reads the AppDeferrals.ExitCodes value, and stores it as a field to be injected into the plugin params
        /// </summary>
        /// <param name="manifestId"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        private bool AddInstallDeferralSettings(Guid manifestId, IDictionary<string, object> settings)
        {
            if (StateStore.OpenRecord("Policy", manifestId.AsString(false), true, out var policyRecord))
            {
                using (policyRecord)
                {
                    if (policyRecord.GetValue<string>("AppDeferrals.ExitCodes", out var exitCodeDeferrals))
                    {
                        Logger.TraceInfo($"Loaded PolicyAppDeferral options for {manifestId}");
                        // Uses Add, so a DeferralExitCodeList key already present in the method
                        // parameters raises an exception, which the caller's catch turns into a
                        // failed run.
                        settings.Add("DeferralExitCodeList", exitCodeDeferrals);
                        return true;
                    }
                }
            }
            Logger.TraceInfo($"Could not get PolicyAppDeferral options for {manifestId}");
            return false;
        }

        /// <summary>
        /// Ensures the content cache exists for the deployment user, then makes its path the
        /// current directory; returns false at the first failing step.
        /// </summary>
        private bool SetCurrentDirectoryAsCache(out string currentDir)
        {
            bool rc = false;
            currentDir = null;
            try
            {
                // Stays the empty Guid unless the manifest's content id parses.
                Guid content = default;
                string cachePath;
                var cacheUtility = GetCacheUtility();
                if (!DeploymentObjectCache.GetDeploymentManifest(ExecutionRecord.ManifestId, out var deploymentManifest))
                {
                    return false;
                }
                else if(!GuidExtensions.FromString(deploymentManifest.ContentManifest?.Id, ref content))
                {
                    return false;
                }
                else if (!GetDeploymentUser(out var deploymentUserSecurityIdentifier))
                {
                    Logger.TraceErr("GetDeploymentSID failed");
                    return false;
                }
                else if (!cacheUtility.CreateCache(content, deploymentUserSecurityIdentifier, out _))
                {
                    Logger.TraceErr("CreateCache failed");
                    return false;
                }
                else if (!cacheUtility.GetCache(content, out cachePath))
                {
                    Logger.TraceErr("GetCache failed");
                    return false;
                }

                // Captured only after every check has passed, so on failure currentDir stays null
                // and the caller has nothing to restore.
                currentDir = Directory.GetCurrentDirectory();
                Logger.TraceInfo("Setting current directory to: " + cachePath);
                Directory.SetCurrentDirectory(cachePath);
                rc = true;
            }
            catch (Exception ex)
            {
                Logger.TraceErr(ex);
            }

            return rc;
        }
    }
}
