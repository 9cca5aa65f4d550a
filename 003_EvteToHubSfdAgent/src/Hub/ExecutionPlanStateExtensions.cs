/*
 * Translates a deployment execution-plan state into the matching Hub operation state, one to one
 * for Waiting, Running, Success, Failed and Canceled.
 */
namespace EvteTo.Hub.SfdAgent.Hub
{
    public static class ExecutionPlanStateExtensions
    {
        public static HubApi.Apps.OperationStateType ToHubApiExecutionState(this Deployment.ExecutionPlanState executionPlanState)
        {
            switch (executionPlanState)
            {
                case Deployment.ExecutionPlanState.Waiting:
                    return HubApi.Apps.OperationStateType.Waiting;
                case Deployment.ExecutionPlanState.Running:
                    return HubApi.Apps.OperationStateType.Running;
                case Deployment.ExecutionPlanState.Success:
                    return HubApi.Apps.OperationStateType.Success;
                case Deployment.ExecutionPlanState.Failed:
                    return HubApi.Apps.OperationStateType.Failed;
                case Deployment.ExecutionPlanState.Canceled:
                    return HubApi.Apps.OperationStateType.Canceled;
                // Every other value, including ones added to ExecutionPlanState later, reports
                // None rather than throwing.
                default:
                    return HubApi.Apps.OperationStateType.None;
            }
        }
    }
}
