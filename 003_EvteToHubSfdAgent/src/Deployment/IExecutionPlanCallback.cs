/*
 * Defines the hooks an execution plan calls back into as it runs. These include lifecycle notices
 * for initializing, executing, rolling back and reaching a final state, and reports on detection,
 * download progress and failures. It also has queries that let the host decide whether
 * downloading, executing, rollback or user install may go ahead. Every member takes the
 * IExecutionPlan that raised it as its first argument, so one implementation can tell several
 * plans apart. Ids arrive as dmId, cmId or contentId Guids, depending on what the event concerns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IExecutionPlanCallback
    {
        Task OnSyncContextAsync(IExecutionPlan executionPlan, Guid dmId, uint state);
        /// <summary>
        /// Has the same out-parameter shape as Deployment.IServiceProvider.GetService, with T
        /// limited to reference types by the class constraint.
        /// </summary>
        bool OnQueryDeploymentServices<T>(IExecutionPlan executionPlan, out T service) where T : class;
        void OnStartExecuting(IExecutionPlan executionPlan);
        Task OnStopExecutingAsync(IExecutionPlan executionPlan);
        void OnStartRollback(IExecutionPlan executionPlan);
        void OnStopRollback(IExecutionPlan executionPlan);
        void OnAfterRollback(IExecutionPlan executionPlan);
        Task OnAfterExecutionAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode);
        Task OnBeforeExecutionAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode);
        Task OnDeploymentFinalStateAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode);
        bool OnExecutionDeferral(IExecutionPlan executionPlan, Guid dmId);
        bool OnRebootRequired(IExecutionPlan executionPlan, Guid dmId, bool performReboot);
        /// <summary>
        /// error is a signed int, unlike the uint state codes used elsewhere, and together with
        /// errorDesc it matches the types of IOperationContext.LastError and LastErrorDesc.
        /// </summary>
        void OnFatalError(IExecutionPlan executionPlan, Guid dmId, bool isDependency, int error, string errorDesc);
        bool OnQueryCanDownload(IExecutionPlan executionPlan);
        bool OnDownloadFailed(IExecutionPlan executionPlan, Guid dmId, Guid cmId, uint retryInterval, uint retryCount);
        bool OnQueryCanExecute(IExecutionPlan executionPlan, bool isDependency);
        PendingState OnQuerySuspendState(IExecutionPlan executionPlan);
        bool OnQueryAllowUserInstall(IExecutionPlan executionPlan);
        bool OnQueryIsRequiredApp(IExecutionPlan executionPlan);
        bool OnQueryHideNotifications(IExecutionPlan executionPlan);
        uint OnQueryInstallCount(IExecutionPlan executionPlan);
        uint OnQueryDependencyInstallCount(IExecutionPlan executionPlan, Guid dmId);
        bool OnQueryReferencedDependencies(IExecutionPlan executionPlan, out IEnumerable<Guid> dependencies);
        bool OnQueryAllowRollback(IExecutionPlan executionPlan);
        bool OnExecutionFailed(IExecutionPlan executionPlan, Guid dmId, uint retryInterval, uint retryCount, uint status);
        bool OnFirstDetectionFailed(IExecutionPlan executionPlan, Guid dmId);
        bool OnFirstDetectionSucceeded(IExecutionPlan executionPlan, Guid dmId, bool isDependency, bool isInstallOp);
        bool OnFinalDetectionSucceeded(IExecutionPlan executionPlan, Guid dmId);
        bool OnAssumeManaged(IExecutionPlan executionPlan, Guid dmId);
        void OnInitializing(IExecutionPlan executionPlan);
        /// <summary>
        /// The global:: prefix resolves SourceType from the root namespace, so no SourceType type
        /// in an enclosing namespace can take its place.
        /// </summary>
        void OnDownloadProgress(IExecutionPlan executionPlan, Guid contentId, long bytesTransferred, long bytesTotal, global::EvteTo.Hub.HubApi.Apps.SourceType sourceType, string sourceUrl);
        bool OnQueryIsInstalled(IExecutionPlan executionPlan, Guid dmId);
        bool OnQueryDependencyIsInstalled(IExecutionPlan executionPlan, Guid dmId);
        DateTime OnQueryLastDetectionTime(IExecutionPlan executionPlan, Guid dmId);
        void OnDependencyDetectionStateUpdated(IExecutionPlan executionPlan, Guid dmId, bool isInstalled);
        void OnDependencyDetectionCompleted(IExecutionPlan executionPlan, Guid dmId, bool isInstalled);
    }
}
