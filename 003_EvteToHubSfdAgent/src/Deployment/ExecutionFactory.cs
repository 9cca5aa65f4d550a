/*
 * Turns an execution record's ExecutionId into a new execution item for the given plan and record.
 * Each item gets only those services, from the ones the factory was constructed with, that its
 * type takes. The known ids are compared in sequence and the first match wins; an id that matches
 * none is logged and yields null instead of an exception. A new item is built on every call, so
 * calls share nothing except the injected services.
 */
using System;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Deployment.Cache;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Downloader;
using EvteTo.Hub.SfdAgent.Security;
using EvteTo.Hub.SfdAgent.Utils;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Builds the item an execution record names (ExecutionGuids) and gives it the services its
    /// properties ask for.
    /// </summary>
    public class ExecutionFactory : IExecutionFactory
    {
        /// <summary>
        /// These are held for the factory's lifetime and handed to every item it builds, so all
        /// items share the same instances.
        /// </summary>
        private readonly IDeploymentObjectCache deploymentObjectCache;
        private readonly IStateStore stateStore;
        private readonly IAccessControl accessControl;
        private readonly IAppDataFolder appDataFolder;
        private readonly ISys sys;
        private readonly IRuleEvaluator ruleEvaluator;
        private readonly IWindowsIdentity windowsIdentity;
        private readonly ICacheUtility cacheUtility;
        /// <summary>
        /// Only download items receive the concrete downloader.
        /// </summary>
        private readonly ContentDownloader contentDownloader;

        public ExecutionFactory(IDeploymentObjectCache deploymentObjectCache, IStateStore stateStore, IAccessControl accessControl, IAppDataFolder appDataFolder,
            ISys sys, IRuleEvaluator ruleEvaluator, IWindowsIdentity windowsIdentity, ICacheUtility cacheUtility, ContentDownloader contentDownloader)
        {
            this.deploymentObjectCache = deploymentObjectCache;
            this.stateStore = stateStore;
            this.accessControl = accessControl;
            this.appDataFolder = appDataFolder;
            this.sys = sys;
            this.ruleEvaluator = ruleEvaluator;
            this.windowsIdentity = windowsIdentity;
            this.cacheUtility = cacheUtility;
            this.contentDownloader = contentDownloader;
        }

        /// <summary>
        /// The manager the reference-count items work with; it is built with this factory, so it
        /// is set once both exist.
        /// </summary>
        public DeploymentManager DeploymentManager { get; set; }

        public IExecutionItem GetExecution(ExecutionPlan executionPlan, ExecutionRecord executionRecord)
        {
            // Only the id is examined; the plan and the record pass unchanged to the item's
            // constructor.
            var id = executionRecord.ExecutionId;
            if (id == ExecutionGuids.ConditionEvalExecution)
            {
                return new ConditionEvalExecItem(executionPlan, executionRecord)
                {
                    DeploymentObjectCache = deploymentObjectCache, StateStore = stateStore, AccessControl = accessControl,
                    AppDataFolder = appDataFolder, Sys = sys, RuleEvaluator = ruleEvaluator,
                };
            }

            if (id == ExecutionGuids.DownloadExecution)
            {
                return new DownloadExecItem(executionPlan, executionRecord) { ContentDownloader = contentDownloader, DeploymentObjectCache = deploymentObjectCache };
            }

            if (id == ExecutionGuids.SanitizeCacheExecution)
            {
                return new SanitizeCacheExecItem(executionPlan, executionRecord) { DeploymentCacheUtility = cacheUtility, DeploymentObjectCache = deploymentObjectCache, StateStore = stateStore };
            }

            if (id == ExecutionGuids.TransformCacheExecution)
            {
                return new TransformCacheExecItem(executionPlan, executionRecord) { DeploymentCacheUtility = cacheUtility, DeploymentObjectCache = deploymentObjectCache, StateStore = stateStore };
            }

            if (id == ExecutionGuids.CacheConsistencyExecution)
            {
                return new CacheConsistencyExecItem(executionPlan, executionRecord) { DeploymentCacheUtility = cacheUtility, DeploymentObjectCache = deploymentObjectCache };
            }

            if (id == ExecutionGuids.DeployExecution)
            {
                // The deploy item takes the cache utility through its constructor, while the cache
                // items take it as the DeploymentCacheUtility property.
                return new DeployExecItem(executionPlan, executionRecord, cacheUtility)
                {
                    DeploymentObjectCache = deploymentObjectCache, StateStore = stateStore, AccessControl = accessControl,
                    AppDataFolder = appDataFolder, Sys = sys, WindowsIdentity = windowsIdentity,
                };
            }

            if (id == ExecutionGuids.RefCountEvalExecution)
            {
                // DeploymentManager is read when the item is built, so an item built before that
                // property is set holds null.
                return new RefCountEvalExecItem(executionPlan, executionRecord) { DeploymentManager = DeploymentManager, StateStore = stateStore };
            }

            if (id == ExecutionGuids.DetectionExecution)
            {
                // Detection gets the rule evaluator, as condition evaluation does, plus the cache
                // utility.
                return new DetectionExecItem(executionPlan, executionRecord)
                {
                    DeploymentObjectCache = deploymentObjectCache, DeploymentCacheUtility = cacheUtility, StateStore = stateStore,
                    AccessControl = accessControl, AppDataFolder = appDataFolder, Sys = sys, RuleEvaluator = ruleEvaluator,
                };
            }

            // Callers get null for an unknown id and must handle it.
            Logger.TraceSource.Error($"Unknown execution {id}");
            return null;
        }
    }
}
