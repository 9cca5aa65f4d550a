using EvteTo.Hub.HubApi.Apps;
using EvteTo.Hub.SfdAgent.Deployment;
using OperationStatus = EvteTo.Hub.SfdAgent.Deployment.OperationStatus;

namespace EvteTo.Hub.SfdAgent.Hub
{
    /// <summary>
    /// The hub's names for an operation's type and status.
    /// </summary>
    public static class HubApiExtensions
    {
        public static DeploymentAction ToHubApiAction(this OperationType operationType)
        {
            switch (operationType)
            {
                case OperationType.Install: return DeploymentAction.Install;
                case OperationType.Uninstall: return DeploymentAction.Uninstall;
                case OperationType.Detect: return DeploymentAction.Detect;
                case OperationType.Update: return DeploymentAction.Update;
                default: return DeploymentAction.Unknown;
            }
        }

        /// <summary>
        /// The hub status of an operation status: suspended (or reboot required) when stopped,
        /// cancelled, then by the stage's result; the code is the status itself.
        /// </summary>
        public static DeploymentStatus ToDeploymentStatus(this OperationStatus status, bool isDependency, out string statusString)
        {
            var baseStatus = status & ~(OperationStatus.Stopped | OperationStatus.SystemCancelled | OperationStatus.SystemCancelledEmergency
                                        | OperationStatus.NotificationFlagFailed | OperationStatus.NotificationFlagNotified | OperationStatus.NotificationFlagSuspended);
            DeploymentStatusType type;
            if (baseStatus == OperationStatus.BcaVibsDetected_Reboot_Required || baseStatus == OperationStatus.RebootScheduled)
            {
                type = DeploymentStatusType.RebootRequired;
            }
            else if (status.HasFlag(OperationStatus.Stopped))
            {
                type = DeploymentStatusType.Suspended;
            }
            else if ((status & (OperationStatus.SystemCancelled | OperationStatus.SystemCancelledEmergency)) != 0 || baseStatus.GetState() == OperationStatus.Cancelled)
            {
                type = DeploymentStatusType.Cancelled;
            }
            else if (baseStatus.GetState() == OperationStatus.StateSuccess)
            {
                type = DeploymentStatusType.Succeeded;
            }
            else if (baseStatus.GetState() == OperationStatus.StateFailed)
            {
                type = DeploymentStatusType.FailedStatus;
            }
            else
            {
                type = baseStatus == OperationStatus.None ? DeploymentStatusType.Unknown : DeploymentStatusType.InProgress;
            }

            statusString = $"{type} (0x{(uint)status:X8})";
            return new DeploymentStatus { Code = (uint)status, Status = type, IsDependency = isDependency };
        }
    }

    /// <summary>
    /// The hub client plug-in: its name and the client it received.
    /// </summary>
    public interface ISfdHubClientPlugin
    {
        string Name { get; }

        ClientPlatform.Client.IClient Client { get; }
    }

    internal static class Utils
    {
        public static string GetCurrentMethod([System.Runtime.CompilerServices.CallerMemberName] string method = "") => method;
    }
}
