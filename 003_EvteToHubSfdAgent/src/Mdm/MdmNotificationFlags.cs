/*
 * Keeps one bit per deployment state in a uint to record which states have been notified, with bit
 * n standing for state value n.
 */
using EvteTo.Hub.SfdAgent.Deployment;
namespace EvteTo.Hub.SfdAgent.Mdm
{
    public static class MdmNotificationFlags
    {
        public static bool HasNotifiedFlag(this DeploymentState deploymentState, uint notificationFlags)
        {
            return (notificationFlags & (1 << (int) deploymentState)) != 0;
        }

        public static uint IncludeNotifiedFlag(this DeploymentState deploymentState, uint currentNotificationFlags)
        {
            // For example, adding state 3 to flags 1 returns 9, because the state sets the bit
            // with value 8.
            return currentNotificationFlags |= (uint)(1 << (int)deploymentState);
        }
    }
}
