using System;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Contains the hardcoded GUIDs for all the supported execution types in the
    /// deployment lifecycle. These GUIDs identify the execution state within a
    /// deployment record. They are hardcoded because they are the persisted representation
    /// of the executions in the database.
    ///
    /// Do not change these values. They are integrally tied to the implementation
    /// of the deployment system and any change here will break things.
    /// </summary>
    public static class ExecutionGuids
    {
        /// <summary>
        /// GUID for the <c>ConditionEvalExecution</c> class
        /// </summary>
        public static readonly Guid ConditionEvalExecution = new Guid(ConditionEvalExecutionAsString);

        /// <summary>
        /// GUID for the <c>DownloadExecution</c> class
        /// </summary>
        public static readonly Guid DownloadExecution = new Guid(DownloadExecutionAsString);

        /// <summary>
        /// GUID for the <c>SanitizeCacheExecution</c> class.
        /// </summary>
        public static readonly Guid SanitizeCacheExecution = new Guid(SanitizeCacheExecutionAsString);

        /// <summary>
        /// GUID for the <c>TransformCacheExecution</c> class.
        /// </summary>
        public static readonly Guid TransformCacheExecution = new Guid(TransformCacheExecutionAsString);

        /// <summary>
        /// GUID for the <c>CacheConsistencyExecution</c> class.
        /// </summary>
        public static readonly Guid CacheConsistencyExecution = new Guid(CacheConsistencyExecutionAsString);

        /// <summary>
        /// GUID for the <c>DeployExecution</c> class
        /// </summary>
        public static readonly Guid DeployExecution = new Guid(DeployExecutionAsString);

        /// <summary>
        /// GUID for the <c>RefCountEvalExecution</c> class
        /// </summary>
        public static readonly Guid RefCountEvalExecution = new Guid(RefCountEvalExecutionAsString);

        /// <summary>
        /// GUID for the <c>DetectionExecution</c> class
        /// </summary>
        public static readonly Guid DetectionExecution = new Guid(DetectionExecutionAsString);

        // Unique guids for each type of Execution item added to the execution pipline.
        // Note: AVOID updating or removing GUID entries here as they are persisted.

        /// <summary>
        /// GUID (as a string) for the <c>ConditionEvalExecution</c> class
        /// </summary>
        public const string ConditionEvalExecutionAsString = "FA5BBDDB-72E3-4668-ACCB-C83D7409EC75"; // Used to evaluate the entire DesiredStateExpression.

        /// <summary>
        /// GUID (as a string) for the <c>DownloadExecution</c> class
        /// </summary>
        public const string DownloadExecutionAsString = "B3404BDA-E5C2-40AA-980D-DEADAE6DCD06"; // Used to evaluate the entire ConvergenceExpression.

        /// <summary>
        /// GUID (as a string) for the <c>SanitizeCacheExecution</c> class.
        /// </summary>
        public const string SanitizeCacheExecutionAsString = "9E3FC939-1517-45DD-9EEB-C09D943C183B"; // Used to remove any unexpected files from the cache.

        /// <summary>
        /// GUID (as a string) for the <c>TransformCacheExecution</c> class.
        /// </summary>
        public const string TransformCacheExecutionAsString = "CA57AFFB-4512-49C2-A048-C7D76826364F";

        /// <summary>
        /// GUID (as a string) for the <c>CacheConsistencyExecution</c> class.
        /// </summary>
        public const string CacheConsistencyExecutionAsString = "86F015B1-7076-4125-89BC-A7EB552F3C34";

        /// <summary>
        /// GUID (as a string) for the <c>DeployExecution</c> class
        /// </summary>
        public const string DeployExecutionAsString = "7FFD4465-8D86-4EB3-8C15-D2BA59CF2AB7";

        /// <summary>
        /// GUID (as a string) for the <c>RefCountEvalExecution</c> class
        /// </summary>
        public const string RefCountEvalExecutionAsString = "07089917-3758-4250-9E0E-C13EF38F0385";

        /// <summary>
        /// GUID (as a string) for the <c>DetectionExecution</c> class
        /// </summary>
        public const string DetectionExecutionAsString = "CAE94EF9-6FD5-40CD-8A94-1578E42D77B1";
    }
}
