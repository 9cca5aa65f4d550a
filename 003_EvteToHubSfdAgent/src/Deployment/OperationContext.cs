using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Text;
using EvteTo.Hub.HubApi.Apps;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Represent an install operation.
    /// </summary>
    public class OperationContext : OperationContextBase<DependencyContext>, IOperationContext, IServiceProvider
    {
        private readonly StringBuilder _log;

        private bool _deleteOnClose;

        private DeploymentServices _deploymentServices;


        /// <summary>
        /// Create a new operation context, open an existing one, or attach to an existing 
        /// record.
        /// </summary>
        /// <param name="isVolatile">Instead of opening a persistent, on the registry record for this operation, open an volatile which is stored in memory.</param>
        public OperationContext(IStateStore stateStore, bool isVolatile = false) :
            this(stateStore, Guid.NewGuid(), false, !isVolatile, isVolatile) { }

        /// <summary>
        /// Create a new operation context, open an existing one, or attach to an existing 
        /// record.
        /// </summary>
        /// <param name="isVolatile">Instead of opening a persistent, on the registry record for this operation, open an volatile which is stored in memory.</param>
        public OperationContext(IStateStore stateStore, Guid operationId, bool isVolatile = false) :
            this(stateStore, operationId, false, false, isVolatile) { }

        /// <summary>
        /// Create a new operation context, open an existing one, or attach to an existing 
        /// record.
        /// </summary>
        /// <param name="isVolatile">Instead of opening a persistent, on the registry record for this operation, open an volatile which is stored in memory.</param>
        public OperationContext(IStateStore stateStore, Guid operationId, bool readOnly, bool create, bool isVolatile)
        {
            _log = new StringBuilder();
            OperationId = operationId;

            if (isVolatile)
            {
                // The volatile record key uses the default AsString form, while the persistent key
                // uses AsString(false).
                if (!stateStore.OpenVolatileRecord("Queue", OperationId.AsString(), out _record))
                {
                    Logger.TraceSource.Error($"Unable to create volatile Operation Context for id: {operationId}", "OperationContext", ".ctor", 43);
                    // On failure the constructor returns early, leaving the record unopened; the
                    // log buffer and OperationId are already set.
                    return;
                }
            }
            else
            {
                if (!stateStore.OpenRecord("Queue", operationId.AsString(false), readOnly, create, out _record))
                {
                    Logger.TraceSource.Error($"Unable to open Operation Context for id: {operationId}", "OperationContext", ".ctor", 47);
                    return;
                }
            }

            // Restore log
            if (!isVolatile && _record.GetValue("Log", out string operationLog) && !string.IsNullOrEmpty(operationLog))
                _log.Append(operationLog);
        }

        /// <summary>
        /// Create operation context based on an base <see cref="IStateRecord"/>.
        /// </summary>
        public OperationContext(IStateRecord operationRecord) : base(operationRecord)
        {
            _log = new StringBuilder();
            OperationId = _record.Name.FromString();

            // Restore log
            if (_record.GetValue("Log", out string operationLog) && !string.IsNullOrEmpty(operationLog))
                _log.Append(operationLog);
        }

        /// <summary>
        /// Created a new OperationContext for a manifesetId and operationType. Updates the persisted state to an intialized state ready for execution.
        /// </summary>
        public OperationContext(Guid manifestId, OperationType operationType, IStateStore stateStore, OperationFlags operationFlags = OperationFlags.None) : this(stateStore)
        {
            ManifestId = manifestId;
            OperationType = operationType;
            // Sets the execution state back to its default value so the operation starts from the
            // beginning.
            ExecutionState = default;
            CreationTime = DateTime.UtcNow;
            OperationFlags = operationFlags;
        }

        /// <summary>
        /// The unique identifier for this Operation.
        /// </summary>
        public Guid OperationId { get; private set; }

        /// <summary>
        /// Gets ot sets the manifestId for the Application.
        /// </summary>
        public Guid ManifestId
        {
            get => GuidExtensions.FromString(_record.GetValue<string>("ManifestId", null));
            set => CheckAndSet("ManifestId", value);
        }

        public OperationFlags OperationFlags
        {
            get => _record.GetValue("OperationFlags", default(OperationFlags));
            set => _record.SetValue("OperationFlags", (uint)value);
        }

        /// <summary>
        /// Gets or sets the Execution state for this Operation.
        /// </summary>
        public ExecutionPlanState ExecutionState
        {
            get => _record.GetValue("ExecutionState", default(ExecutionPlanState));
            // The uint.MaxValue argument is passed to CheckAndSet along with the new state.
            set => CheckAndSet("ExecutionState", (uint)value, uint.MaxValue);
        }
        /// <summary>
        /// Gets the Download Source Type for the application.
        /// </summary>
        public SourceType DownloadSourceType
        {
            get => Enum.TryParse(_record.GetValue<string>("DownloadSourceType", null), true, out SourceType type) ? type : default(SourceType);
            set => CheckAndSet("DownloadSourceType", value.ToString());
        }

        /// <summary>
        /// Gets the Source Path for application.
        /// </summary>
        public string SourceUrl
        {
            get => _record.GetValue<string>("SourceUrl", null);
            set => CheckAndSet("SourceUrl", value.ToString());
        }
        /// <summary>
        /// Gets the time in which the operation was Suspended.
        /// </summary>
        public DateTime SuspendedTime
        {
            // A missing value reads back as DateTime.MaxValue, so callers see "never" rather than
            // the file time epoch.
            get => DateTime.FromFileTimeUtc(_record.GetValue("PendingTime", DateTime.MaxValue.ToFileTimeUtc()));
            set
            {
                // Suspended time returns default, we don't want to store it.
                if (!value.IsDefault())
                {
                    _record.SetValue("PendingTime", value.ToFileTimeUtc());
                }
                else
                {
                    _record.DeleteValue("PendingTime");
                }
            }
        }

        public DateTime WakeTime
        {
            get => DateTime.FromFileTimeUtc(_record.GetValue("WakeTime", DateTime.MaxValue.ToFileTimeUtc()));
            // The false argument goes with the UTC file time getter; ExecutionStartTime and
            // ExecutionEndTime pass true and read with local FromFileTime.
            set => CheckAndSet("WakeTime", value, false);
        }

        /// <summary>
        /// Gets the time in which the application was added to the queue.
        /// </summary>
        public DateTime CreationTime
        {
            get => DateTime.FromFileTimeUtc(_record.GetValue("CreationTime", DateTime.MaxValue.ToFileTimeUtc()));
            set => CheckAndSet("CreationTime", value, false);
        }

        /// <summary>
        /// True only for install operations that carry the HideInstallNotifications flag; other
        /// operation types ignore the flag.
        /// </summary>
        public bool IsInstallAppNotificationsHidden => OperationType == OperationType.Install && (OperationFlags & OperationFlags.HideInstallNotifications) == OperationFlags.HideInstallNotifications;

        /// <summary>
        /// Gets if this app is currently suspended.
        /// </summary>
        public bool IsSuspended => SuspendState != PendingState.None;

        /// <summary>
        /// Gets or sets the current state of any displayed notifications for this operation
        /// </summary>
        public uint NotificationFlags
        {
            get => _record.GetValue("NotificationFlags", 0u);
            set => _record.SetValue("NotificationFlags", value);
        }

        /// <summary>
        /// Gets the number of times this apps download has failed. Used to determine the toast displayed and to suspend the operation if beyond a threshold.
        /// </summary>
        public uint DownloadFailureCount
        {
            get => _record.GetValue("DownloadFailureCount", 0u);
            set => CheckAndSet("DownloadFailureCount", value, 0u);
        }

        /// <summary>
        /// Gets the number of times this apps execution has failed.
        /// </summary>
        public uint ExecFailureCount
        {
            get => _record.GetValue("ExecFailureCount", 0u);
            set => CheckAndSet("ExecFailureCount", value, 0u);
        }

        /// <summary>
        /// Gets or sets the related app manifest.
        /// </summary>
        public Guid RelatedManifestId
        {
            get => _record.GetValue<string>("RelatedManifestId", null).FromString();
            set => _record.SetValue("RelatedManifestId", value.AsString(false));
        }

        /// <summary>
        /// Gets or sets the Account Id associated with this app.
        /// </summary>
        public string MdmAccountId
        {
            get => _record.GetValue<string>("MdmAccountId", null);
            set => CheckAndSet("MdmAccountId", value);
        }

        /// <summary>
        /// Gets or sets the sid of the user to execute this operation as. If null, the operation should be a user context.
        /// </summary>
        public string UserSid
        {
            get => _record.GetValue<string>("UserSid", null);
            set => CheckAndSet("UserSid", value);
        }

        /// <summary>
        /// Gets or sets the Exec time.
        /// </summary>
        public DateTime ExecutionStartTime
        {
            // Unlike the UTC timestamps above, these use local file time conversion in both
            // directions.
            get => DateTime.FromFileTime(_record.GetValue("ExecutionStartTime", DateTime.MaxValue.ToFileTime()));
            set => CheckAndSet("ExecutionStartTime", value, true);
        }

        public DateTime ExecutionEndTime
        {
            get => DateTime.FromFileTime(_record.GetValue("ExecutionEndTime", DateTime.MaxValue.ToFileTime()));
            set => CheckAndSet("ExecutionEndTime", value, true);
        }

        /// <summary>
        /// Gets or sets the remaining number of times the user can deferral a restart message.
        /// </summary>
        public uint DeferralCurrentCount
        {
            get => _record.GetValue("DeferralCurrentCount", 0u);
            set => CheckAndSet("DeferralCurrentCount", value, uint.MaxValue);
        }

        public uint DeferralLimit
        {
            get => _record.GetValue("DeferralLimit", 0u);
            set => CheckAndSet("DeferralLimit", value, uint.MaxValue);
        }

        public uint DeferralInterval
        {
            get => _record.GetValue("DeferralInterval", 0u);
            set => CheckAndSet("DeferralInterval", value, uint.MaxValue);
        }

        /// <summary>
        /// Gets or sets the last operation related to this operation.
        /// </summary>
        public Guid LastOperationId { get; set; }

        /// <summary>
        /// Gets or sets the previous last operation related to this operation.
        /// </summary>
        public Guid PreviousLastOperationId { get; set; }

        /// <summary>
        /// Kept in memory only; Suspend sets it but Save does not write it.
        /// </summary>
        public Guid? SuspendStateRelatedCmId { get; set; }

        /// <summary>
        /// Gets the dependent operations related to this operation.
        /// </summary>
        public IEnumerable<DependencyContext> Dependencies
        {
            // Lazy enumeration: child records are read again on every pass, with write access.
            get
            {
                foreach (var record in _record.GetRecords(false))
                    yield return DependencyContext.FromRecord(record);
            }
        }

        /// <summary>
        /// Returns the dependencies for a specific operation context.
        /// </summary>
        public IEnumerable<DependencyContext> DependenciesReadOnly
        {
            get
            {
                // The same as Dependencies, but the child records are opened read-only.
                foreach (var record in _record.GetRecords(true))
                    yield return DependencyContext.FromRecord(record);
            }
        }

        public void Log(int level, string message, [System.Runtime.CompilerServices.CallerFilePath] string source = "", [System.Runtime.CompilerServices.CallerMemberName] string method = "", [System.Runtime.CompilerServices.CallerLineNumber] int lineNumber = 0)
        {
            Logger.TraceSource.Information($"DEPLOYMENT LOG | {method} | {message}");

            // Entries are stamped in round-trip UTC format and reach the record only when Save
            // runs.
            _log.AppendLine($"{DateTime.UtcNow:O} {method}: {message}");
        }

        /// <summary>
        /// Returns a new <see cref="OperationContext"/> instance for an operation record.
        /// </summary>
        /// <returns>An operation context for the record.</returns>
        public static OperationContext FromRecord(IStateRecord operationRecord)
        {
            return new OperationContext(operationRecord);
        }

        /// <summary>
        /// Gets the status of this operation
        /// </summary>
        public OperationStatus GetStatusFromState()
        {
            return OperationType.ToStatus(this.State, this.ExecutionState, this.SuspendState);
        }

        /// <summary>
        /// Gets the serialized execution plan for this operation, if available.
        /// </summary>
        /// <param name="serializedPlan">The serialized plan, if available.</param>
        /// <returns>True if a serialized plan is available, otherwise false.</returns>
        public bool GetSerializedPlan(out byte[] serializedPlan)
        {
            // A stored but empty array counts as no plan.
            return _record.GetValue("ExecutionSerialized", out serializedPlan) && !serializedPlan.IsNullOrEmpty();
        }

        /// <summary>
        /// Set the serialized plan for this operation, if available.
        /// </summary>
        /// <param name="serializedPlan">The serialized plan, if available.</param>
        public void SetSerializedPlan(byte[] serializedPlan)
        {
            _record.SetValue("ExecutionSerialized", serializedPlan);
        }

        public string GetLog()
        {
            return _log.ToString();
        }

        /// <summary>
        /// Gets all the dependencies for this operation.
        /// </summary>
        /// <returns>An Enumerable of dependencies.</returns>
        public IEnumerable<DependencyContext> GetDependencies(bool readOnly = true)
        {
            foreach (var record in _record.GetRecords(readOnly))
                yield return DependencyContext.FromRecord(record);
        }

        /// <summary>
        /// Finds whether an application specified by a manifestId exists on the record
        /// </summary>
        /// <param name="manifestId">Guid of the app that is to be looked for</param>
        /// <returns>true if object is found else false</returns>
        public bool HasDependency(Guid manifestId)
        {
            return _record.HasRecord(manifestId.AsString(false));
        }

        /// <summary>
        /// Gets a dependency from a manifestid.
        /// </summary>
        /// <param name="manifestId">The dependency's manifestId.</param>
        /// <param name="dependency">The dependency operation if it exists.</param>
        /// <returns>True if the dependency is found, false otherwise.</returns>
        public bool GetDependency(Guid manifestId, bool readOnly, out DependencyContext dependency)
        {
            try
            {
                if (!_record.GetRecord(manifestId.AsString(false), readOnly, out IStateRecord record))
                {
                    dependency = default;
                    return false;
                }

                dependency = DependencyContext.FromRecord(record);
                return true;
            }
            catch (Exception e)
            {
                Logger.TraceSource.Error(e);
                dependency = default;
                return false;
            }
        }

        /// <summary>
        /// Gets an existing dependency from a specific manifest (app). If one doesn't exist, this will create 
        /// one and return it.
        /// </summary>
        /// <param name="manifestId">The manifest of the app to get dependency information for.</param>
        /// <param name="dependency">The dependency for the specified app</param>
        /// <returns>True if successfully gets/creates a dependency, false otherwise</returns>
        public bool GetOrAddDependency(Guid manifestId, out DependencyContext dependency)
        {
            try
            {
                dependency = DependencyContext.FromRecord(_record.GetOrCreateRecord(manifestId.AsString(false)));
                return true;
            }
            catch (Exception e)
            {
                Logger.TraceSource.Error(e);
                dependency = default;
                return false;
            }
        }

        /// <summary>
        /// Delete a dependency if found.
        /// </summary>
        /// <param name="manifestId">The dependency's manifestId.</param>
        /// <returns>True if the dependency is deleted, false otherwise.</returns>
        public bool DeleteDependency(Guid manifestId)
        {
            return _record.DeleteRecord(manifestId.AsString(false));
        }

        /// <summary>
        /// Reset the dependencies on this operation.
        /// </summary>
        public void ResetDependencies()
        {
            // Clears the related manifest, then returns each dependency to its initial state while
            // keeping the record. Each dependency takes this operation's type. Changes are written
            // only by Save.
            RelatedManifestId = Guid.Empty;

            foreach (var dependency in Dependencies)
            {
                dependency.OperationStatus = default;
                dependency.State = 0;
                dependency.OperationType = OperationType;
                dependency.LastError = 0;
                dependency.LastErrorDesc = string.Empty;
            }
        }

        public override bool Save()
        {
            try
            {
                // The in-memory log is written back first so the text gathered since opening is
                // kept even if a later step throws.
                _record.SetValue("Log", _log.ToString());

                // Wake and pending times only mean something while suspended, so an unsuspended
                // operation drops both values when saved.
                if (SuspendState == PendingState.None)
                {
                    // Ensure these, if set are, all cleared out.
                    _record.DeleteValue("WakeTime");
                    _record.DeleteValue("PendingTime");
                }

                // Apply dependency changes back persisted to the registry.
                foreach (var dependency in Dependencies)
                {
                    dependency.Save();
                }

                return base.Save();
            }
            catch (Exception e)
            {
                Logger.TraceSource.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Record the related id and state before the times. A wakeInMs of zero means no timed wake
        /// and leaves any existing WakeTime as it is.
        /// </summary>
        public void Suspend(PendingState pendingState, uint wakeInMs = 0, Guid? relatedCmId = null)
        {
            SuspendStateRelatedCmId = relatedCmId;
            SuspendState = pendingState;
            SuspendedTime = DateTime.UtcNow;
            if (wakeInMs > 0)
                WakeTime = DateTime.UtcNow.AddMilliseconds(wakeInMs);
        }

        public void CreateDeploymentServices(SafeAccessTokenHandle accessTokenHandle)
        {
            // Replaces any earlier services object without disposing it.
            _deploymentServices = new DeploymentServices(ManifestId, UserSid, accessTokenHandle);
        }

        public void SetExecutionPlan(IExecutionPlan executionPlan)
        {
            // Does nothing until CreateDeploymentServices has been called.
            _deploymentServices?.SetExecutionPlan(executionPlan);
        }

        public bool GetService<T>(out T service) where T : class
        {
            // The context itself is checked first, so interfaces it implements come from it before
            // the deployment services are asked.
            if (this is T opContext)
            {
                service = opContext;
                return true;
            }

            if (_deploymentServices is T deploymentService)
            {
                service = deploymentService;
                return true;
            }

            service = default;
            return false;
        }

        public bool DeleteOnClose()
        {
            // The assignment always returns true.
            return _deleteOnClose = true;
        }
        public void Close(bool delete = false)
        {
            // The argument overrides any earlier DeleteOnClose call; Close() with no argument
            // cancels deletion.
            _deleteOnClose = delete;

            Dispose(true);
        }

        public bool IsDisposed { get; private set; }

        protected override void OnDispose()
        {
            // The flag is set before cleanup, so it reads true even if a later step throws.
            IsDisposed = true;

            // Deletion needs all three: a close or DeleteOnClose request, a record that still
            // exists, and no Persistent flag, so persistent operations survive even a delete
            // request.
            if (_deleteOnClose && _record.Exists() && !OperationFlags.HasFlag(OperationFlags.Persistent))
            {
                _record.Delete();
                Logger.TraceSource.Information($"Deleting operation {OperationId}");
            }

            _deploymentServices?.Dispose();

            base.OnDispose();
        }
    }
}
