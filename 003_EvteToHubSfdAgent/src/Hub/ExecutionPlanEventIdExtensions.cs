/*
 * Maps deployment execution-plan events to Hub download states, covering queued, download started
 * and download completed.
 */
namespace EvteTo.Hub.SfdAgent.Hub
{
    public static class ExecutionPlanEventIdExtensions
    {
        public static HubApi.Apps.DownloadState ToDownloadState(this Deployment.ExecutionPlanEventId eventId)
        {
            switch (eventId)
            {
                case Deployment.ExecutionPlanEventId.OperationQueued:
                    return HubApi.Apps.DownloadState.Queued;
                case Deployment.ExecutionPlanEventId.OperationDownloadStarted:
                    return HubApi.Apps.DownloadState.Asking;

                case Deployment.ExecutionPlanEventId.OperationDownloadCompleted:
                    return HubApi.Apps.DownloadState.Finished;
            }

            // Any other event id yields the enum's zero value.
            return default;
        }
    }
}
