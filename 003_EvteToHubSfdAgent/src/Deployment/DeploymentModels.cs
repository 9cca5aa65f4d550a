using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Schema;
using System.Xml.Serialization;
using EvteTo.Hub.ClientPlatform.CommonUtilities;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Schemas;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    #region Enums

    /// <summary>
    /// Flags combine bitwise, for example ForceReboot | CheckExitCode gives 0x03.
    /// </summary>
    [Flags]
    public enum ExecutionFlags
    {
        None = 0,
        ForceReboot = 0x01,
        CheckExitCode = 0x02,
        PerformReboot = 0x04,
        CreateElevatedToken = 0x08,
    }

    public enum DependencyAction
    {
        CheckAvailable = 0,
        Check = 1,
        Add = 2,
        Remove = 3,
        RemoveAll = 4,
    }

    #endregion

    #region Interfaces
    /// <summary>
    /// Passed as uint selectors telling which kind of condition is being evaluated; the values must
    /// stay distinct.
    /// </summary>
    public static class ConditionEvalArguments
    {
        public const uint Requirements = 0;
        public const uint Detection = 1;
        public const uint Dependency = 2;
    }

    /// <summary>
    /// Operation selectors passed as uint; Install is 0, so an unset value also means install.
    /// </summary>
    public static class DeployArguments
    {
        public const uint Install = 0;
        public const uint Uninstall = 1;
        public const uint Detect = 2;
    }

    public interface IExecutionFactory
    {
        IExecutionItem GetExecution(
            ExecutionPlan executionPlan,
            ExecutionRecord executionRecord);
    }

    public interface IExecutionHandler
    {
        /// <summary>
        /// Returns a pair of uint values that the handler's callers interpret.
        /// </summary>
        Task<(uint, uint)> RunAsync(PluginFlags flags, IDictionary<string, object> properties, IServiceProvider serviceProvider, CancellationToken cancellationToken);
    }

    public interface IExecutionItem : IDisposable
    {
        /// <summary>
        /// Execution record
        /// </summary>
        ExecutionRecord ExecutionRecord { get; }

        /// <summary>
        /// Execute a deployment asynchronously (non-blocking)
        /// </summary>
        /// <param name="executionCallback"></param>
        /// <returns></returns>
        Task<uint> ExecuteAsync(IExecutionCallback executionCallback);

        /// <summary>
        /// Execute a deployment asynchronously (non-blocking)
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Item[0]: execution status. Item[1]: execution error code.</returns>
        Task<(uint, uint, bool)> ExecuteAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Check the execution status without blocking
        /// </summary>
        /// <param name="status">Execution status</param>
        /// <param name="success">Whether or not the execution was successful</param>
        /// <returns>Execution return value. For a scripted plugin (such as a Powershell app), it could be its exit code</returns>
        uint GetAsyncStatus(out uint status, out bool success);

        /// <summary>
        /// Rollback an execution
        /// </summary>
        Task RollbackAsync();

        /// <summary>
        /// Return true if the execution requires rollback, otherwise
        /// return false
        /// </summary>
        /// <returns></returns>
        bool ShouldRollBack();

        /// <summary>
        /// Requests a stop of a running execution.
        /// </summary>
        void Cancel();
    }

    /// <summary>
    /// A plan is also a service provider, so executions can resolve services from the plan that
    /// owns them.
    /// </summary>
    public interface IExecutionPlan : IServiceProvider, IDisposable
    {
        Guid Id { get; }

        IExecutionPlanCallback GetCallback();

        /// <summary>
        /// Serializes [de-serializes] an execution plan to a byte array [from
        /// a byte array]
        /// </summary>
        byte[] Serialize();

        /// <summary>
        /// Returns false when the bytes cannot be restored into a plan.
        /// </summary>
        bool Deserialize(byte[] bytes);

        /// <summary>
        /// Returns an execution object given the serialized input
        /// </summary>
        /// <param name="executionRecord"></param>
        IExecutionItem GetExecution(ExecutionRecord executionRecord);

        /// <summary>
        /// Returns next execution in the plan list unless we are rolling back
        /// </summary>
        /// <param name="execution"></param>
        /// <returns></returns>
        bool GetNextExecution(out IExecutionItem execution);

        /// <summary>
        /// Notify the plan that the execution has begun
        /// </summary>
        /// <param name="execution"></param>
        Task OnBeforeExecutionAsync(IExecutionItem execution);

        /// <summary>
        /// Notify the plan that the execution is complete
        /// </summary>
        /// <param name="execution"></param>
        /// <param name="allowRollback">Set to false to ignore rollback from plan level (still allowed from execution level)</param>
        Task OnAfterExecutionAsync(IExecutionItem execution, bool allowRollback = true);

        /// <summary>
        /// Called around each rollback step, in pairs with OnAfterRollback.
        /// </summary>
        void OnBeforeRollback(IExecutionItem execution);

        void OnAfterRollback(IExecutionItem execution);

        /// <summary>
        /// Returns next execution in the plan list only in rollback mode
        /// </summary>
        bool GetNextRollbackExecution(out IExecutionItem execution);

        void SetControlEvent(EventWaitHandle eventHandle);

        /// <summary>
        /// The dependency flag selects which user the plan deploys as; false means no user was
        /// resolved.
        /// </summary>
        bool GetDeploymentUser(bool isDependency, out SecurityIdentifier sid);

        /// <summary>
        /// True when the plan was running.
        /// </summary>
        bool Suspend();

        void Abort();

        Task ResumeAsync();

        bool IsUnstarted();

        bool IsRunning();

        bool IsCompleted();

        bool IsSuspended();

        bool IsAborted();

        ExecutionPlanState GetState();
    }

    /// <summary>
    /// Marks plan items that are run for detection rather than install or uninstall.
    /// </summary>
    public interface IDetectExecutionPlanItem
    {
        bool IsDetection { get; set; }
    }

    #endregion
}
