using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.ClientPlatform.CommonUtilities;
using EvteTo.Hub.SfdAgent.Configuration;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IDeploymentManager
    {
        /// <summary>
        /// Execute deployment manager. Should only be called once
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<bool> RunAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Stop the deployment manager thread
        /// </summary>
        /// <returns></returns>
        Task<bool> StopAsync();

        /// <summary>
        /// Register deployment manager event listener
        /// </summary>
        /// <param name="eventsCallback"></param>
        void Advise(IDeploymentManagerEvents eventsCallback);

        /// <summary>
        /// Wake deployment manager to check system state. This is called
        /// by deployment manager clients when they changes the system
        /// state, such as change in operation state
        /// </summary>
        void SignalSystemChange();

        /// <summary>
        /// Return highest priority execution from the state store. Returns
        /// false if none are found
        /// </summary>
        /// <param name="executionPlan"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        bool GetNextOperation(out IExecutionPlan executionPlan, out OperationContext context);

        /// <summary>
        /// Generates an execution plan for a manifest.  Returns the 
        /// execution plan if one is generated
        /// </summary>
        /// <param name="context"></param>
        /// <param name="executionPlan"></param>
        /// <param name="wakeHintMs"></param>
        /// <param name="pending"></param>
        /// <returns></returns>
        bool CreateExecPlan(OperationContext context, out IExecutionPlan executionPlan, out int wakeHintMs, out bool pending);

        /// <summary>
        /// Return an enumeration of all execution plans
        /// </summary>
        /// <param name="readOnly"></param>
        /// <returns></returns>
        IEnumerable<OperationContext> GetOperationContexts(bool readOnly = false);

        /// <summary>
        /// The returned Guid identifies the new operation; immediate and wait control how soon it
        /// runs and whether the call waits for it.
        /// </summary>
        Task<Guid> CreateOperationAsync(Guid manifestId, string userSid, string mdmAccountId, OperationType type, IStateStore stateStore, OperationFlags flags, bool immediate, bool wait);
    }
}
