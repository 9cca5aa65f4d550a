/*
 * Receives deployment manager events. Progress requests go to CanWait, and every other event goes
 * to the WS1 notification center. CanWait always refuses the wait and stores the requested
 * milliseconds in WaitTime. It then signals an auto-reset handle, so a thread blocked on
 * GetStoppedWaitHandle wakes once for each refusal and can read WaitTime. Dispose releases that
 * handle.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.WS1;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    using LogHelper = Logger;

    public class DeploymentEventSink : IDeploymentManagerEvents, IDisposable
    {
        /// <summary>
        /// A waitbale handle that gets signalled when the DM is done.
        /// </summary>
        private readonly EventWaitHandle _stoppedWaitHandle;
        private readonly WS1NotificationCenter wS1NotificationCenter;



        public DeploymentEventSink(WS1NotificationCenter wS1NotificationCenter)
        {
            this.wS1NotificationCenter = wS1NotificationCenter;
            // Starts at -1, and each CanWait call overwrites it.
            WaitTime = -1;
            // Starts unsignalled; each Set releases one waiter and then resets on its own.
            _stoppedWaitHandle = new AutoResetEvent(false);
        }
        public int WaitTime { get; set; }

        public async Task OnEventAsync(OperationContext context, ExecutionPlanEventId eventId, Guid dmId, uint stateCode)
        {
            if (eventId == ExecutionPlanEventId.ProgressRequest)
            {
                LogHelper.TraceSource.Warning($"ExecutionPlanEventId: {eventId}");
                // Progress requests pass -1, so WaitTime becomes -1, the handle is signalled and
                // WS1 is not notified.
                CanWait(context, eventId, -1);
                return;
            }
            await wS1NotificationCenter.NotifyWs1EventAsync(context, eventId, dmId, stateCode).SuppressContextFlow();
        }

        public bool CanWait(OperationContext context, ExecutionPlanEventId eventId, int waitMs)
        {
            LogHelper.TraceSource.Information($"DM asking if it can sleep for {waitMs}ms on event {eventId}, " +
                                              $"telling it no!");
            WaitTime = waitMs;
            // Set comes after WaitTime is stored, so a woken waiter sees the new value.
            _stoppedWaitHandle.Set();
            return false;
        }

        public EventWaitHandle GetStoppedWaitHandle()
        {
            return _stoppedWaitHandle;
        }

        #region IDisposable

        public bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            // Later Dispose calls do nothing.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    _stoppedWaitHandle?.Dispose();
                }
                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
        }
        #endregion
    }
}
