/*
 * Runs a plan's steps as execution records. EnqueueNextExecution appends records to a FIFO queue
 * that GetNextExecution drains while the plan is Running. OnAfterExecutionAsync pushes a copy of
 * each record whose item asks for rollback onto a stack, and GetNextRollbackExecution pops it,
 * newest first, once the plan is Aborted. Both collections share one lock, while the run state is
 * a plain field changed by SetState; enqueuing and every state change signal the optional control
 * event. Serialization keeps the id, the state and the rollback stack but not the queue, and
 * ResumeAsync clears the queue before setting Running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using EvteTo.Hub.SfdAgent.Diagnostics;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// The runtime of a plan: the records waiting to execute, the records of executed items to
    /// roll back in reverse order, the run state, and their persistence. Derived plans decide
    /// what to enqueue and build each record's item (GetExecution).
    /// </summary>
    public abstract class ExecutionPlan : IExecutionPlan
    {
        /// <summary>
        /// Guards the pending queue and the executed stack; the state field is read and written
        /// outside it.
        /// </summary>
        private readonly object sync = new object();
        private readonly Queue<ExecutionRecord> pending = new Queue<ExecutionRecord>();
        private readonly Stack<ExecutionRecord> executed = new Stack<ExecutionRecord>();
        private readonly IServiceProvider services;
        private readonly IExecutionPlanCallback callback;
        private ExecutionPlanState state = ExecutionPlanState.Unstarted;
        /// <summary>
        /// Optional; when it is null, enqueues and state changes signal nobody.
        /// </summary>
        private EventWaitHandle controlEvent;

        protected ExecutionPlan(Guid id, IServiceProvider services, IExecutionPlanCallback callback)
        {
            Id = id;
            this.services = services;
            this.callback = callback;
        }

        public Guid Id { get; private set; }

        public IExecutionFactory ExecutionFactory { get; set; }

        public IExecutionPlanCallback GetCallback() => callback;

        /// <summary>
        /// False when no provider was given.
        /// </summary>
        public bool GetService<T>(out T service) where T : class
        {
            service = null;
            return services != null && services.GetService(out service);
        }

        public bool GetDeploymentUser(bool isDependency, out SecurityIdentifier sid)
        {
            sid = null;
            // False when no ITargetUser is registered; which user is chosen is left to that
            // service.
            return GetService(out ITargetUser targetUser) && targetUser.GetDeploymentUser(isDependency, out sid);
        }

        public void SetControlEvent(EventWaitHandle eventHandle) => controlEvent = eventHandle;

        public void EnqueueNextExecution(Guid executionId, Guid stateId, Guid manifestId, Guid rootManifestId, uint argument, ulong context)
        {
            lock (sync)
            {
                pending.Enqueue(new ExecutionRecord
                {
                    ExecutionId = executionId,
                    StateId = stateId,
                    ManifestId = manifestId,
                    RootManifestId = rootManifestId,
                    Argument = argument,
                    Context = context,
                });
            }

            // Signalled after the lock is released, so a woken runner can dequeue at once.
            controlEvent?.Set();
        }

        /// <summary>
        /// Reports a failure of the deployment (or of one of its dependencies) to the callback.
        /// </summary>
        public void RaiseError(Guid manifestId, bool isDependency, string reason)
        {
            Logger.TraceSource.Error($"{Id}: {manifestId} {(isDependency ? "(dependency) " : string.Empty)}{reason}");
            // unchecked lets an error code whose unsigned value exceeds int.MaxValue convert to
            // its negative int bit pattern.
            callback?.OnFatalError(this, manifestId, isDependency, unchecked((int)ErrorCodes.E_FAIL), reason);
        }

        public abstract IExecutionItem GetExecution(ExecutionRecord executionRecord);

        public bool GetNextExecution(out IExecutionItem execution)
        {
            execution = null;
            // The state is checked again on every pass, so a Suspend, Abort or Complete from
            // another call stops the drain after the current record.
            while (IsRunning())
            {
                ExecutionRecord record;
                lock (sync)
                {
                    if (pending.Count == 0)
                    {
                        // An empty queue returns false while the plan still runs, so false does
                        // not mean the plan has finished; check the state as well.
                        return false;
                    }

                    record = pending.Dequeue();
                }

                // The item is built outside the lock, so records can still be enqueued while it is
                // built.
                execution = GetExecution(record);
                if (execution != null)
                {
                    return true;
                }

                // The dequeued record is discarded, not requeued, and the loop goes on to the next
                // one.
                Logger.TraceSource.Error($"{Id}: no execution for {record.ExecutionId}");
            }

            return false;
        }

        public bool GetNextRollbackExecution(out IExecutionItem execution)
        {
            execution = null;
            // Rollback runs only while Aborted. The stack pops the newest executed record first,
            // and a record with no item is dropped without a log line.
            while (IsAborted())
            {
                ExecutionRecord record;
                lock (sync)
                {
                    if (executed.Count == 0)
                    {
                        return false;
                    }

                    record = executed.Pop();
                }

                execution = GetExecution(record);
                if (execution != null)
                {
                    return true;
                }
            }

            return false;
        }

        public virtual Task OnBeforeExecutionAsync(IExecutionItem execution) => Task.CompletedTask;

        /// <summary>
        /// An item that asks for it is kept for rollback, when rollback is allowed.
        /// </summary>
        public virtual Task OnAfterExecutionAsync(IExecutionItem execution, bool allowRollback = true)
        {
            // Only records of items that report ShouldRollBack are kept; passing allowRollback as
            // false runs a step that rollback must skip.
            if (execution != null && allowRollback && execution.ShouldRollBack())
            {
                lock (sync)
                {
                    // A copy is pushed, so later changes to the item's own record don't alter the
                    // saved step.
                    executed.Push(execution.ExecutionRecord.Copy());
                }
            }

            return Task.CompletedTask;
        }

        public virtual void OnBeforeRollback(IExecutionItem execution) => Logger.TraceSource.Information($"{Id}: rolling back {execution?.GetType().Name}");

        public virtual void OnAfterRollback(IExecutionItem execution) => Logger.TraceSource.Information($"{Id}: rolled back {execution?.GetType().Name}");

        public void Complete() => SetState(ExecutionPlanState.Completed);

        public void Abort() => SetState(ExecutionPlanState.Aborted);

        /// <summary>
        /// Stops the run; the state the plan reached is kept for a later ResumeAsync.
        /// </summary>
        public bool Suspend()
        {
            // Sets Suspended from any state, Completed and Aborted included; the return value
            // tells whether a run was actually interrupted.
            var wasRunning = IsRunning();
            SetState(ExecutionPlanState.Suspended);
            return wasRunning;
        }

        /// <summary>
        /// Starts the plan, or continues a suspended one. Records queued before the suspension
        /// are dropped, since the derived plan enqueues its next steps again from its state.
        /// </summary>
        public virtual Task ResumeAsync()
        {
            lock (sync)
            {
                // Only the queue is cleared; the executed stack survives, so a rollback after a
                // resume still covers steps run before the suspension.
                pending.Clear();
            }

            SetState(ExecutionPlanState.Running);
            return Task.CompletedTask;
        }

        private void SetState(ExecutionPlanState newState)
        {
            // No transition is checked and no lock is taken, so the last writer wins.
            Logger.TraceSource.Information($"{Id}: {state} => {newState}");
            state = newState;
            controlEvent?.Set();
        }

        public ExecutionPlanState GetState() => state;

        public bool IsUnstarted() => state == ExecutionPlanState.Unstarted;

        public bool IsRunning() => state == ExecutionPlanState.Running;

        public bool IsCompleted() => state == ExecutionPlanState.Completed;

        public bool IsSuspended() => state == ExecutionPlanState.Suspended;

        public bool IsAborted() => state == ExecutionPlanState.Aborted;

        public byte[] Serialize()
        {
            using (var stream = new MemoryStream())
            {
                // Null when the protected Serialize reports failure.
                return Serialize(stream) ? stream.ToArray() : null;
            }
        }

        public bool Deserialize(byte[] bytes)
        {
            if (bytes == null)
            {
                // Null input is refused here rather than passed to MemoryStream, which would
                // throw.
                return false;
            }

            using (var stream = new MemoryStream(bytes))
            {
                return Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes the id, the state and the records kept for rollback; derived plans append theirs.
        /// </summary>
        protected virtual bool Serialize(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id.ToByteArray());
            writer.Write((int)state);
            lock (sync)
            {
                // The count is written as 4 bytes, then each record takes 76 bytes: four 16-byte
                // GUIDs, a 4-byte argument and an 8-byte context.
                writer.Write(executed.Count);
                // A Stack enumerates from the top, so the newest record is written first.
                foreach (var record in executed.ToArray())
                {
                    writer.Write(record.ExecutionId.ToByteArray());
                    writer.Write(record.StateId.ToByteArray());
                    writer.Write(record.ManifestId.ToByteArray());
                    writer.Write(record.RootManifestId.ToByteArray());
                    writer.Write(record.Argument);
                    writer.Write(record.Context);
                }
            }

            writer.Flush();
            return true;
        }

        /// <summary>
        /// Derived overrides must read their own data after calling this, in the order their
        /// Serialize appends it.
        /// </summary>
        public virtual bool Deserialize(Stream stream)
        {
            try
            {
                var reader = new BinaryReader(stream);
                Id = new Guid(reader.ReadBytes(16));
                // The saved state comes back as it was, so a plan saved while Running reads back
                // as Running.
                state = (ExecutionPlanState)reader.ReadInt32();
                var records = new List<ExecutionRecord>();
                // A negative count reads as no records.
                for (var count = reader.ReadInt32(); count > 0; count--)
                {
                    records.Add(new ExecutionRecord
                    {
                        ExecutionId = new Guid(reader.ReadBytes(16)),
                        StateId = new Guid(reader.ReadBytes(16)),
                        ManifestId = new Guid(reader.ReadBytes(16)),
                        RootManifestId = new Guid(reader.ReadBytes(16)),
                        Argument = reader.ReadUInt32(),
                        Context = reader.ReadUInt64(),
                    });
                }

                // Records are collected before the lock is taken, so a read that fails midway
                // leaves both collections unchanged, though Id and state may already be
                // overwritten.
                lock (sync)
                {
                    // Any queued records are dropped, since the queue is not persisted.
                    pending.Clear();
                    executed.Clear();
                    // Written top first, so pushing them back in reverse restores the order.
                    for (var i = records.Count - 1; i >= 0; i--)
                    {
                        executed.Push(records[i]);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.TraceSource.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// The base plan releases nothing here, the control event included.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
