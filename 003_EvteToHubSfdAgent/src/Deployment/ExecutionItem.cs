/*
 * Provides the base class for one deployment stage, which a subclass implements by overriding the
 * abstract ExecuteAsync that takes a token. The public ExecuteAsync runs that override and stores
 * its result, status and success flag. It then calls OnExecutionComplete on the callback, even
 * when the override threw. Cancel and the default RollbackAsync both cancel the same token source,
 * and Dispose releases it. Services and the deployment user are obtained through the owning plan
 * and its callback.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    ///     Base asynchronous execution item that can be used to handle a single stage in the deployment lifecycle.
    /// </summary>
    public abstract class ExecutionItem : IExecutionItem, IDisposable, IServiceProvider
    {
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly IExecutionPlan _executionPlan;
        private readonly IDeploymentLogger _logger;
        /// <summary>
        /// These three fields keep the outcome of the last run. They are set before the completion
        /// callback, so GetAsyncStatus already sees them when the callback runs.
        /// </summary>
        private uint _execResult;
        private uint _status;
        private bool _success;

        protected ExecutionItem(IExecutionPlan executionPlan, ExecutionRecord executionRecord)
        {
            _cancellationTokenSource = new CancellationTokenSource();
            _executionPlan = executionPlan;
            ExecutionRecord = executionRecord;
            // If the plan is null or the service lookup fails, _logger stays null. Subclasses must
            // allow ExecutionLogger to be null.
            if (executionPlan is null || !executionPlan.GetService(out _logger))
            {
                Logger.TraceSource.Error($"GetService ILogger failed");
            }
        }

        protected IDeploymentLogger ExecutionLogger { get => _logger; }

        public IExecutionPlan ExecutionPlan { get => _executionPlan; }

        public ExecutionRecord ExecutionRecord { get; private set; }

        protected CancellationToken CancellationToken { get => _cancellationTokenSource.Token; }

        public virtual void Cancel()
        {
            _cancellationTokenSource.Cancel();
        }

        public async Task<uint> ExecuteAsync(IExecutionCallback executionCallback)
        {
            try
            {
                (_execResult, _status, _success) = await ExecuteAsync(_cancellationTokenSource.Token).SuppressContextFlow();
                executionCallback?.OnExecutionComplete(this);
                return _execResult;
            }
            catch (Exception e)
            {
                Logger.TraceSource.Error(e);
                // When the override throws, the result is forced to this constant. _status and
                // _success keep their earlier values, which are 0 and false on a first run. As a
                // result, ShouldRollBack then returns false.
                _execResult = 0x80004005;
                executionCallback?.OnExecutionComplete(this);
                return _execResult;
            }
        }

        public uint GetAsyncStatus(out uint status, out bool success)
        {
            status = _status;
            success = _success;
            return _execResult;
        }

        /// <summary>
        /// By default, rollback only cancels the token. Subclasses that undo work need to override
        /// this method.
        /// </summary>
        public virtual async Task RollbackAsync()
        {
            _cancellationTokenSource.Cancel();
            await Task.CompletedTask.SuppressContextFlow();
        }

        public virtual bool ShouldRollBack()
        {
            return _success;
        }

        public bool GetService<T>(out T service) where T : class
        {
            service = null;
            // The service is looked up through the plan's callback. The result is false with a
            // null service if there is no callback or the callback declines the request.
            return GetCallback(out IExecutionPlanCallback callback) && callback.OnQueryDeploymentServices(_executionPlan, out service);
        }

        protected bool GetDeploymentUser(out SecurityIdentifier sid)
        {
            // The flag passed to the plan is true when the record's ManifestId differs from its
            // RootManifestId. For example, it is false when both ids are equal.
            return _executionPlan.GetDeploymentUser(ExecutionRecord.ManifestId != ExecutionRecord.RootManifestId, out sid);
        }

        protected bool GetCallback(out IExecutionPlanCallback callback)
        {
            callback = _executionPlan?.GetCallback();
            return callback != null;
        }

        public abstract Task<(uint, uint, bool)> ExecuteAsync(CancellationToken cancellationToken);

        #region IDispose

        public bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    _cancellationTokenSource.Dispose();
                }
                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDispose
    }
}
