using System;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// The operations the queue runs. Each has more than one spelling in the code; the spellings
    /// share a value, so an operation queued under one is found under the others.
    /// </summary>
    public enum OperationType
    {
        Unknown = 0,
        UNKNOWN = Unknown,
        Install = 1,
        INSTALL = Install,
        InstallApp = Install,
        Uninstall = 2,
        UninstallApp = Uninstall,
        Detect = 3,
        DetectApp = Detect,
        Update = 4,
        UpdateInstall = 5,
        ImageCompliance = 6,
    }

    /// <summary>
    /// Options of a queued operation, kept as a uint.
    /// </summary>
    [Flags]
    public enum OperationFlags : uint
    {
        None = 0,
        Immediate = 0x1,
        Silent = 0x2,
        Persistent = 0x4,
        AllowUserInstall = 0x8,
        Required = 0x10,
        RequiredApp = Required,
        HideNotifications = 0x20,
        HideInstallNotifications = HideNotifications,
        AssumeManagement = 0x40,
        IgnoreReboot = 0x80,
        SuppressReboot = 0x100,
        IgnoreRollback = 0x200,
        DeleteCacheOnComplete = 0x400,
        DisableRetries = 0x800,
        InstallerHideNotification = 0x1000,
        SuppressNotifications = 0x2000,
        HideToasts = 0x4000,
        HideInfoBar = 0x8000,
        UiOpTask = 0x10000,
        RunAsSystem = 0x20000,
        RunDetectionJobs = 0x40000,
        NewSource = 0x80000,
        NewJson = 0x100000,
        SyncAppDataPending = 0x200000,
        SyncAppOperationPending = 0x400000,
    }

    /// <summary>
    /// A plan's run state. -1 (None) marks a state not recorded. Waiting is the state of a newly
    /// queued operation; Aborted and the states after it are final.
    /// </summary>
    public enum ExecutionPlanState
    {
        None = -1,
        EXEC_PLAN_UNKNOWN = None,
        Unstarted = 0,
        EXEC_PLAN_UNSTARTED = Unstarted,
        Waiting = Unstarted,
        PENDING = Unstarted,
        Running = 1,
        Suspended = 2,
        EXEC_PLAN_SUSPENDED = Suspended,
        Paused = Suspended,
        STOPPED = Suspended,
        Aborted = 3,
        EXEC_PLAN_DROPPED = Aborted,
        Failed = Aborted,
        Complete = 4,
        Completed = Complete,
        EXEC_PLAN_COMPLETED = Complete,
        Success = Complete,
        Canceled = 5,
        Cancelled = Canceled,
        USER_CANCELED = Aborted,
        SYSTEM_CANCELED = 6,
        SYSTEM_EMERGENCY_CANCELLED = 7,
    }

    /// <summary>
    /// Why an operation is suspended. The queue's names and the manager's name the same waits.
    /// </summary>
    public enum PendingState : uint
    {
        None = 0,
        NONE = None,
        Unknown = None,
        NetworkWait = 1,
        ContentDownload = NetworkWait,
        AppRetryWait = 2,
        RetryExec = AppRetryWait,
        AppDeferralWait = 3,
        Defer = AppDeferralWait,
        RebootWait = 4,
        Reboot = RebootWait,
        ServicePolicyWait = 5,
        Schedule = ServicePolicyWait,
        DeferralCountWait = 6,
        Retry = DeferralCountWait,
        Dependency = 7,
        RestartRequired = 8,
        RepairImages = 9,
        Broken = 10,
        Blocked = 11,
        CannotResume = 12,
        Restarted = 13,
        Startup = 14,
    }

    /// <summary>
    /// An operation's status: the stage in bits 8-15, the stage's result in bits 0-7, and
    /// notification and cancel flags above.
    /// </summary>
    [Flags]
    public enum OperationStatus : uint
    {
        None = 0,
        Unknown = None,
        OPER_UNKNOWN = None,
        OperationStatusUninitialized = None,
        StateUninitialized = None,
        StateSuccess = 0x01,
        StateFailed = 0x02,
        Success = StateSuccess,
        Error = StateFailed,
        Cancelled = 0x04,
        Cache_Success = 0x101,
        PreInstall_Success = 0x201,
        PreInstall_Error = 0x202,
        PreInstall_Cancelled = 0x204,
        PreInstall_Script_Success = 0x301,
        PreInstall_Script_Error = 0x302,
        PreInstall_Script_Cancelled = 0x304,
        PendingUpdate_Success = 0x401,
        PendingUpdate_Error = 0x402,
        Success_DownloadComplete = 0x403,
        PendingUpdate_Cancelled = 0x404,
        Install_Success = 0x501,
        Install_Error = 0x502,
        Install_Cancelled = 0x504,
        BcaVibsDetected_Reboot_Required = 0x600,
        VmtoolsDependency_Repair_Required = 0x602,
        PostInstall_Success = 0x701,
        PostInstall_Error = 0x702,
        PostInstall_Cancelled = 0x704,
        SfdAgent_Currently_Executing_Another_Deployment_Plan = 0x800,
        Cannot_Resume_Compatibility_Issues = 0x802,
        Cannot_Resume_Disabled = 0x805,
        Cannot_Resume_Restart_Detected = 0x806,
        PostInstall_Script_Success = 0x901,
        PostInstall_Script_Error = 0x902,
        PostInstall_Script_Cancelled = 0x904,
        Validation_Success = 0xA01,
        Validation_Error = 0xA02,
        Validation_Cancelled = 0xA04,
        Done_Success = 0xB01,
        Done_Error = 0xB02,
        Done_Cancelled = 0xB04,
        RebootScheduled = 0xC01,
        NotificationFlagSuspended = 0x10000,
        NotificationFlagFailed = 0x20000,
        NotificationFlagNotified = 0x40000,
        Stopped = 0x100000,
        SystemCancelled = 0x200000,
        SystemCancelledEmergency = 0x400000,
    }

    public static class OperationStatusCodeExtensions
    {
        /// <summary>
        /// The stage part (bits 8-15).
        /// </summary>
        public static OperationStatus GetOperation(this OperationStatus status) => status & (OperationStatus)0xFF00;

        /// <summary>
        /// The result part (bits 0-7).
        /// </summary>
        public static OperationStatus GetState(this OperationStatus status) => status & (OperationStatus)0xFF;
    }

    /// <summary>
    /// Stages of a deployment, each a 2-bit slot of a packed uint (16 slots). The plans, the
    /// manager, the status mapping and the notifications name the slots in their own words;
    /// names of one slot share its index. Ranges the code walks (Deployment to Timeout,
    /// CacheRequirement to Done) are contiguous. The status mapping lets the last of
    /// CacheRequirement to Done that has a result decide, so the plan's stages sit on those slots
    /// in the order the plan runs them: requirements, dependencies, cache sanitize, cache check,
    /// transform, execution, final detection. The download sits outside them: a failed download
    /// leaves the cache check before it failed.
    /// </summary>
    public enum DeploymentState
    {
        Devicecontainerenrollfailed = 0,
        READY = 0,
        QueryInstall = 0,
        Detection = 0,
        Deployment = 0,
        Target = 0,
        NotInstalled = 0,
        REFERENCE_COUNT = 1,
        DownloadContent = 2,
        CacheRequirement = 3,
        REQUIREMENTS_EVAL = 3,
        Requirements = 3,
        PreRequirement = 4,
        DEPENDENCIES = 4,
        Dependency = 4,
        Init = 4,
        PreScript = 5,
        SanitizeCache = 5,
        PendingUpdate = 6,
        CacheConsistency = 6,
        DOWNLOAD = 6,
        Notification = 6,
        ApplyUpdate = 7,
        PostDownload = 7,
        PostRequirement = 8,
        EXEC_DEPLOYMENT = 8,
        Execution = 8,
        PostScript = 9,
        Validation = 10,
        Done = 11,
        FINAL_DETECTION = 11,
        Installed = 11,
        DependencyDeployment = 12,
        DEPEND_AUTO = 12,
        DependencyDetection = 12,
        OperationPrepared = 12,
        DependencyExecution = 13,
        DEPEND_NON_AUTO = 13,
        Updating = 13,
        OperationUnlocked = 13,
        OperationCanceled = 14,
        OperationCompleted = 15,
        Timeout = 15,
    }

    /// <summary>
    /// The value of a stage slot. The four values carry one name per vocabulary: not started,
    /// in progress, done (succeeded, installed) and aborted (failed, not installed).
    /// </summary>
    public enum State : uint
    {
        RetrieveRequired = 0,
        IDLE = 0,
        Waiting = 0,
        NotDone = 0,
        NotApplicable = 0,
        Uninitialized = 0,
        Required = 1,
        ACTIVE = 1,
        Executing = 1,
        Processing = 1,
        Cancelled = 1,
        Done = 2,
        COMPLETED = 2,
        INSTALLED = 2,
        Complete = 2,
        Success = 2,
        Successful = 2,
        Aborted = 3,
        FAILED = 3,
        NOT_INSTALLED = 3,
        Failed = 3,
        Error = 3,
    }

    /// <summary>
    /// Status bits of a run (bits 0-7 of the status a deploy item reports; bits 8-31 carry the
    /// retry information, see RetryStatus).
    /// </summary>
    [Flags]
    public enum ExecutionStatus : uint
    {
        Failed = 0,
        CS_SUCCEEDED = 0x01,
        Succeeded = CS_SUCCEEDED,
        CS_REBOOT_SCHED = 0x02,
        RebootSuccess = CS_REBOOT_SCHED,
        CS_REBOOT_WAIT = 0x04,
        InGroupAction = CS_REBOOT_WAIT,
        Deferred = 0x08,
        CS_RUNNING = 0x10,
        ResultMsiInProgress = CS_RUNNING,
    }

    public static class ExecutionStatusExtensions
    {
        /// <summary>
        /// True when all of the flag's bits are set in status.
        /// </summary>
        public static bool IsIn(this ExecutionStatus flag, uint status) => (status & (uint)flag) == (uint)flag;
    }

    /// <summary>
    /// Events of an operation and its plan. The deployment manager raises them under the names of
    /// its callbacks, the notification center reads them under the names of the context and item
    /// changes they are: each pair shares one value. The events that send a download event to the
    /// hub share theirs with the download state they report (queued, started, completed).
    /// </summary>
    public enum ExecutionPlanEventId
    {
        Wait = 1,
        Canceled,
        Cancellable,
        CatalogChanged,
        CatalogFailed,
        CatalogLoaded,
        ContextCompleted,
        ContextCreated,
        Queued = ContextCreated,
        ContextExecutionStateChanged,
        DeploymentFinalState = ContextExecutionStateChanged,
        ContextInProgressChanged,
        ContextLoaded,
        ContextStateChanged,
        ContextSuspendStateChanged,
        DeploymentFailed = ContextSuspendStateChanged,
        DependencyProgressed,
        DeploymentSyncContext = DependencyProgressed,
        DeploymentStopExecution = DependencyProgressed,
        ItemProgressed,
        DeploymentAfterExecution = ItemProgressed,
        OperationProgressed,
        DeploymentDownloadProgress = OperationProgressed,
        OperationDownloadStarted = OperationProgressed,
        DeploymentAfterRollback,
        DeploymentBeforeExecution,
        DownloadCanceled,
        DownloadFailed,
        DownloadSucceeded,
        ItemCanceled,
        ItemFailed,
        ItemQueued,
        ItemSkipped,
        ItemStarted,
        ItemSucceeded,
        OperationCanceled,
        OperationPrepared,
        OperationQueued = OperationPrepared,
        OperationSucceeded,
        OperationDownloadCompleted = OperationSucceeded,
        ProgressRequest,
    }

    /// <summary>
    /// What a detection runs: a condition evaluation or a deploy item.
    /// </summary>
    public enum DetectionExecutionType : uint
    {
        CONDITION_EVAL = EvaluationType.sfdEvaluationTypeInstallDetection,
        DEPLOY = DeployArguments.Detect,
    }

    /// <summary>
    /// Which rules a condition evaluation reads (ConditionEvalArguments).
    /// </summary>
    public enum EvaluationType : uint
    {
        sfdEvaluationTypeRequirements = ConditionEvalArguments.Requirements,
        sfdEvaluationTypeInstallDetection = ConditionEvalArguments.Detection,
        sfdEvaluationTypeDependency = ConditionEvalArguments.Dependency,
    }

    /// <summary>
    /// What a deploy item runs (DeployArguments).
    /// </summary>
    public enum ExecutionAction : uint
    {
        Install = DeployArguments.Install,
        UnInstall = DeployArguments.Uninstall,
        CacheCleanup = 3,
    }

    public enum ExecutionArgument : uint
    {
        /// <summary>
        /// Evaluates whether an app is installed.
        /// </summary>
        GetCompliance = EvaluationType.sfdEvaluationTypeInstallDetection,
    }

    public enum InstallStatus : uint
    {
        Success = 0,
        RebootPending = 1,
    }

    public enum ApplicationPolicyMessage : uint
    {
        Cancel = 2,
    }

    public enum HRESULT : uint
    {
        S_OK = 0,
        E_FAIL = 0x80004005,
    }

    public static class ReturnCodes
    {
        public const uint SFD_S_OK = (uint)HRESULT.S_OK;
    }

    public static class ResultCodes
    {
        public const uint S_OK = (uint)HRESULT.S_OK;
        public const uint E_FAIL = (uint)HRESULT.E_FAIL;
    }

    public static class ErrorCodes
    {
        public const uint E_FAIL = (uint)HRESULT.E_FAIL;
    }

    public static class ErrorCode
    {
        public const uint SUCCESS = (uint)HRESULT.S_OK;
    }

    /// <summary>
    /// Levels of the deployment log (IDeploymentLogger.Log) under the names its callers use:
    /// 0 trace, 1 information, 3 error.
    /// </summary>
    public enum SFDExecutionLogLevel
    {
        SFD_EXECUTION_LOG_LEVEL_TRACE = 0,
        SFD_EXECUTION_LOG_LEVEL_INFO = 1,
    }

    public static class SeverityType
    {
        public const int Info = (int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_INFO;
    }

    public static class Severity
    {
        public const int Verbose = (int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_TRACE;
    }

    public static class LogLevelType
    {
        public const int Debug = (int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_TRACE;
    }

    public static class LogLevel
    {
        public const int Trace = (int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_TRACE;
        public const int Info = (int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_INFO;
    }

    public static class DeploymentLogLevel
    {
        public const int Info = (int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_INFO;
        public const int ERROR = 3;
    }

    public static class ILogger
    {
        public const int TRACE = (int)SFDExecutionLogLevel.SFD_EXECUTION_LOG_LEVEL_TRACE;
    }
}
