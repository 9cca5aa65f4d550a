using System;
using System.Threading.Tasks;
using EvteTo.Hub.ClientPlatform.CommonUtilities;
using EvteTo.Hub.SfdAgent.Configuration;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Interface for deployment manager event callbacks
    /// </summary>
    public interface IDeploymentManagerEvents
    {
        /// <summary>
        /// Called when deployment manager event(s) occur
        /// </summary>
        /// <param name="context"></param>
        /// <param name="eventId"></param>
        /// <param name="dmId"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        Task OnEventAsync(OperationContext context, ExecutionPlanEventId eventId, Guid dmId, uint state);

        /// <summary>
        /// Lets a listener decide whether the manager may wait the given milliseconds for this
        /// event.
        /// </summary>
        bool CanWait(OperationContext context, ExecutionPlanEventId eventId, int waitMs);
    }
}
