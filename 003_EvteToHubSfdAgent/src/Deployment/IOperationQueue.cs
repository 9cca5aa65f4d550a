/*
 * Manages deployment operations. It builds execution plans from OperationContext records, hands
 * out the next plan together with its context, and exposes the contexts. It also declares most
 * IExecutionPlanCallback members with matching signatures but does not inherit that interface, so
 * by type it is not an IExecutionPlanCallback. Detection-state members such as OnQueryIsInstalled,
 * OnQueryLastDetectionTime and OnFinalDetectionSucceeded are not among them. RunAsync and
 * StopAsync drive it, and it is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IOperationQueue : IDisposable
    {
        bool IsDisposed { get; }

        /// <summary>
        /// Besides the plan, it returns wakeHintMs and a pending flag, and an implementation must
        /// assign both even when no plan is produced, because C# requires every out parameter to be
        /// set.
        /// </summary>
        bool CreateExecPlan(OperationContext context, out IExecutionPlan executionPlan, out int wakeHintMs, out bool pending);

        bool GetNextOperation(out IExecutionPlan executionPlan, out OperationContext context);

        /// <summary>
        /// readOnly defaults to false. For calls made through IOperationQueue, that default comes
        /// from this declaration, not from any default an implementing class declares.
        /// </summary>
        IEnumerable<OperationContext> GetOperationContexts(bool readOnly = false);

        Task OnAfterExecutionAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode);

        void OnAfterRollback(IExecutionPlan executionPlan);

        Task OnBeforeExecutionAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode);

        Task OnDeploymentFinalStateAsync(IExecutionPlan executionPlan, Guid dmId, uint stateCode);
        
        bool OnDownloadFailed(IExecutionPlan executionPlan, Guid dmId, Guid cmId, uint retryInterval, uint retryCount);

        void OnDownloadProgress(IExecutionPlan executionPlan, Guid contentId, long bytesTransferred, long bytesTotal, global::EvteTo.Hub.HubApi.Apps.SourceType sourceType, string sourceUrl);

        bool OnExecutionDeferral(IExecutionPlan executionPlan, Guid dmId);

        bool OnExecutionFailed(IExecutionPlan executionPlan, Guid dmId, uint retryInterval, uint retryCount, uint status);

        void OnFatalError(IExecutionPlan executionPlan, Guid dmId, bool isDependency, int error, string errorDesc);

        bool OnFirstDetectionFailed(IExecutionPlan executionPlan, Guid dmId);

        bool OnFirstDetectionSucceeded(IExecutionPlan executionPlan, Guid dmId, bool isDependency, bool isInstallOp);

        void OnInitializing(IExecutionPlan executionPlan);

        bool OnQueryAllowUserInstall(IExecutionPlan executionPlan);

        bool OnQueryCanDownload(IExecutionPlan executionPlan);

        bool OnQueryCanExecute(IExecutionPlan executionPlan, bool isDependency);

        uint OnQueryDependencyInstallCount(IExecutionPlan executionPlan, Guid dmId);

        bool OnQueryDeploymentServices<T>(IExecutionPlan executionPlan, out T service) where T : class;

        bool OnQueryHideNotifications(IExecutionPlan executionPlan);

        uint OnQueryInstallCount(IExecutionPlan executionPlan);

        bool OnQueryIsRequiredApp(IExecutionPlan executionPlan);

        bool OnQueryReferencedDependencies(IExecutionPlan executionPlan, out IEnumerable<Guid> dependencies);

        bool OnQueryAllowRollback(IExecutionPlan executionPlan);

        PendingState OnQuerySuspendState(IExecutionPlan executionPlan);

        bool OnRebootRequired(IExecutionPlan executionPlan, Guid dmId, bool performReboot);

        void OnStartExecuting(IExecutionPlan executionPlan);

        void OnStartRollback(IExecutionPlan executionPlan);

        Task OnStopExecutingAsync(IExecutionPlan executionPlan);

        void OnStopRollback(IExecutionPlan executionPlan);

        Task OnSyncContextAsync(IExecutionPlan executionPlan, Guid dmId, uint state);

        /// <summary>
        /// RunAsync observes a CancellationToken, but StopAsync takes none, so stopping is its own
        /// separate call.
        /// </summary>
        Task<bool> RunAsync(CancellationToken cancellationToken);

        Task<bool> StopAsync();
    }
}
