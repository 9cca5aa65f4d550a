/*
 * Runs the execution items of one plan concurrently and then, if the plan was aborted, rolls them
 * back one at a time. RunAsync takes items from the plan, starts each without awaiting it and
 * passes the engine in as the callback. Each finished item is put on a concurrent queue and
 * signals a shared AutoResetEvent. The loop drains that queue and sleeps on the event when a pass
 * did nothing. SetExecutionPlan must be called before RunAsync, because RunAsync and the callback
 * use the plan without a null check. It also hands the same event to the plan, so the plan can
 * wake the loop too.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    ///     Execute non-interacting tasks (also called Execution Items) on multithreaded background threads.
    /// </summary>
    /// <remarks>
    ///     This engine is not thread-safe. Only the background threads would get notified after new work is added.
    /// </remarks>
    public class ExecutionEngine : IExecutionCallback, IDisposable
    {
        /// <summary>
        /// Item threads fill this queue through OnExecutionComplete, and only the RunAsync loop
        /// empties it.
        /// </summary>
        private readonly ConcurrentQueue<IExecutionItem> _completed;
        /// <summary>
        /// An auto-reset event stays signalled when Set is called with no waiter. So a completion
        /// that arrives after the queue was drained but before the wait still releases the next
        /// WaitOneAsync, and that completion is not lost.
        /// </summary>
        private readonly AutoResetEvent _controlEvent;
        /// <summary>
        /// Items that were started but not yet seen complete. Only the RunAsync loop reads or
        /// changes this list.
        /// </summary>
        private readonly List<IExecutionItem> _pending;
        private IExecutionPlan _executionPlan;

        public ExecutionEngine()
        {
            _completed = new();
            _pending = new List<IExecutionItem>();
            _controlEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// This runs on the item's own thread. The item is enqueued before the event is set, so a
        /// loop woken by Set always finds it in the queue.
        /// </summary>
        public void OnExecutionComplete(IExecutionItem execution)
        {
            _completed.Enqueue(execution);
            Logger.TraceSource.Verbose($"{_executionPlan.Id}: {execution.GetType().Name}");
            _controlEvent.Set();
        }

        public async Task RunAsync()
        {
            _executionPlan.GetCallback()?.OnStartExecuting(_executionPlan);

            bool sentCancellations = false;
            // The loop keeps going after the plan stops running until every started item has
            // reported back. This means cancelled items are still waited for, disposed and passed
            // to OnAfterExecutionAsync.
            while (_executionPlan.IsRunning() || _pending.Count > 0)
            {
                bool startWork = false;

                // Abort the execution, send cancellation to all pending executions.
                if (!_executionPlan.IsRunning() && !sentCancellations)
                {
                    foreach (IExecutionItem item in _pending)
                    {
                        item.Cancel();
                    }
                    sentCancellations = true;
                    startWork = true; // Make sure we'll process the cancellation that just completed (if any).
                }

                // Enqueue all available work and wait until the execution is done.
                if (_executionPlan.IsRunning())
                {
                    while (_executionPlan.GetNextExecution(out IExecutionItem execution))
                    {
                        Logger.TraceSource.Verbose($"Execution Queue: {execution.GetType().Name}");
                        // The before-hook is awaited before the item starts. The item is added to
                        // _pending before ExecuteAsync, so a completion that comes back at once is
                        // still recognised below.
                        await _executionPlan.OnBeforeExecutionAsync(execution).SuppressContextFlow();
                        _pending.Add(execution);
                        execution.ExecuteAsync(this).Forget();
                        startWork = true;
                    }
                }

                // Check completion status.
                while (GetNextCompletion(out IExecutionItem execution))
                {
                    // A completion is handled only if its item is still pending. Each pending item
                    // is therefore removed, reported and disposed once.
                    if (_pending.Contains(execution))
                    {
                        _pending.Remove(execution);
                        await _executionPlan.OnAfterExecutionAsync(execution, true).SuppressContextFlow();
                        execution.Dispose();
                        startWork = true;
                    }
                }

                // Wait for completion callback to trigger when all enqueued executions are done.
                if (!startWork)
                {
                    Logger.TraceSource.Verbose($"{_executionPlan.Id} - Wait for more work.");
                    // The wait only happens after a pass that started, finished and cancelled
                    // nothing. The next wake-up comes from an item completion or from the plan
                    // setting the shared event.
                    await _controlEvent.WaitOneAsync().SuppressContextFlow();
                    Logger.TraceSource.Information($"{_executionPlan.Id} - Wait done.");
                }
            }

            // Handle execution rollback.
            if (_executionPlan.IsAborted())
            {
                Logger.TraceSource.Information("Execution Aborted");
                _executionPlan.GetCallback()?.OnStartRollback(_executionPlan);
                // Rollback runs one item at a time in the order the plan gives. Each rollback is
                // awaited and the item is disposed before the next one is requested.
                while (_executionPlan.GetNextRollbackExecution(out IExecutionItem execution))
                {
                    _executionPlan.OnBeforeRollback(execution);
                    await execution.RollbackAsync().SuppressContextFlow();
                    _executionPlan.OnAfterRollback(execution);
                    execution.Dispose();
                }
                _executionPlan.GetCallback()?.OnStopRollback(_executionPlan);
            }

            if (_executionPlan.GetCallback() is { } callback)
            {
                await callback.OnStopExecutingAsync(_executionPlan).SuppressContextFlow();
            }
        }

        /// <summary>
        /// A null plan is stored without error, but RunAsync will then fail on its first use of the
        /// plan.
        /// </summary>
        public void SetExecutionPlan(IExecutionPlan executionPlan)
        {
            _executionPlan = executionPlan;
            _executionPlan?.SetControlEvent(_controlEvent);
        }

        private bool GetNextCompletion(out IExecutionItem execution)
        {
            return _completed.TryDequeue(out execution);
        }

        #region IDispose

        public bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    _controlEvent?.Dispose();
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
