/*
 * Holds per-item status as plain data: nested structs carry retry settings, a reboot flag, a
 * dependency flag, a failure code and message, and download progress.
 */
namespace EvteTo.Hub.SfdAgent.WS1
{
    /// <summary>
    /// This class keeps track of execution, reboot, policy, failure and download info per item
    /// </summary>
    public class ItemStatusInfo
    {
        /// <summary>
        /// The info types are structs, so each getter returns a copy; assign a whole new struct
        /// rather than setting a member through the property.
        /// </summary>
        public ExecutionInfo Execution { get; set; }
        public RebootInfo Reboot { get; set; }
        public PolicyInfo Policy { get; set; }
        public FailureInfo Failure { get; set; }
        /// <summary>
        /// Independent of Policy.IsDependency; setting one leaves the other unchanged.
        /// </summary>
        public bool IsDependency { get; set; }
        public bool Action { get; set; }

        public DownloadInfo Download { get; set; }

        #region InfoTypes

        public struct ExecutionInfo
        {
            public uint RetryInterval { get; set; }
            /// <summary>
            /// A byte, so the count runs from 0 to 255.
            /// </summary>
            public byte RetryCount { get; set; }
        }

        public struct RebootInfo
        {
            public bool PerformReboot { get; set; }
        }

        public struct PolicyInfo
        {
            public bool IsDependency { get; set; }
        }

        public struct FailureInfo
        {
            public int ErrorCode { get; set; }
            public string ErrorMessage { get; set; }
        }

        public struct DownloadInfo
        {
            public uint BytesTransferred { get; set; }
            /// <summary>
            /// Both counts are uint, so totals above 4,294,967,295 bytes do not fit.
            /// </summary>
            public uint BytesTotal { get; set; }
            public System.Guid ContentId { get; set; }
        }
        #endregion
    }
}
