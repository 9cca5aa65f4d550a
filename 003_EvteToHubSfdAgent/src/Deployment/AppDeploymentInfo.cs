/*
 * Holds one app's report fields, plus an extension that turns an OperationType into the text
 * stored as an app's last action.
 */
namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// An app as the GetApp and GetApps commands report it.
    /// </summary>
    public class AppDeploymentInfo
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string UpgradeCode { get; set; }

        public string Hash { get; set; }

        public uint Status { get; set; }

        public uint InstallCount { get; set; }

        public uint AppInstallCount { get; set; }

        public uint AppUninstallCount { get; set; }

        public bool IsInstalled { get; set; }

        public bool IsReinstalled { get; set; }

        public bool IsUserUninstalled { get; set; }

        public bool IsDependencyMissing { get; set; }

        public bool UserApp { get; set; }

        public string LastAction { get; set; }

        public int LastError { get; set; }

        public string LastErrorDesc { get; set; }

        public string LastParentId { get; set; }

        public string QueuedExecutionState { get; set; }
    }

    public static class OperationTypeExtensions
    {
        /// <summary>
        /// The action an operation type reports as an app's last action.
        /// </summary>
        public static string ToAction(this OperationType operationType)
        {
            // Aliases share a value, so InstallApp and INSTALL land on the Install case and give
            // "Install". An explicit name is needed because Enum.ToString may return any of the
            // names that share a value.
            switch (operationType)
            {
                case OperationType.Install: return nameof(OperationType.Install);
                case OperationType.Uninstall: return nameof(OperationType.Uninstall);
                case OperationType.Detect: return nameof(OperationType.Detect);
                // Undefined numbers come back as their digits, and Unknown may print as either of
                // its two names.
                default: return operationType.ToString();
            }
        }
    }
}
