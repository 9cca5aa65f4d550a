using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using EvteTo.Hub.ClientPlatform.CommonUtilities;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Configuration;
using EvteTo.Hub.SfdAgent.Diagnostics;
using EvteTo.Hub.SfdAgent.Extensions;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    /// <summary>
    /// Base class for OperationContext
    /// </summary>
    public abstract class OperationContextBase<T> : DisposableBase where T : IOperationContext
    {
        /// <summary>
        /// Backing store for every persisted property; assigned only through Load, so the
        /// parameterless constructor leaves it null until a derived class calls Load.
        /// </summary>
        protected IStateRecord _record;

        protected OperationContextBase()
        {
            // Setting the status writes nothing here: the value equals the Unknown default that
            // CheckAndSet skips, and with no record loaded yet no write is attempted.
            OperationStatus = OperationStatus.Unknown;
        }

        /// <summary>
        /// Constructor to load operaiton context with a state record
        /// </summary>
        protected OperationContextBase(IStateRecord record)
        {
            Load(record);
        }

        /// <summary>
        /// Constructor to load operaiton context with a manifest id
        /// </summary>
        protected OperationContextBase(IStateRecord record, Guid manifestId)
        {
            // Each operation lives in a child record keyed by its manifest id, created on first
            // use.
            Load(record.GetOrCreateRecord(manifestId.AsString()));
        }

        public bool IsReadOnly => _record.IsReadOnly;

        /// <summary>
        /// Gets or sets the parent manifest id of the operation
        /// </summary>
        public Guid ParentManifestId
        {
            get => _record.GetValue("ParentManifestId", Guid.Empty.AsString()).FromString();
            set => CheckAndSet("ParentManifestId", value);
        }

        /// <summary>
        /// Gets or sets the <see cref="Deployment.OperationType"/>
        /// </summary>
        public OperationType OperationType
        {
            get => _record.GetValue("OperationType", OperationType.Unknown);
            set => CheckAndSet("OperationType", (int)value, (int)OperationType.Unknown);
        }

        /// <summary>
        /// Gets or sets the <see cref="Deployment.OperationStatus"/>
        /// </summary>
        public OperationStatus OperationStatus
        {
            get => _record.GetValue("StatusCode", OperationStatus.Unknown);
            set => CheckAndSet("StatusCode", (uint)value, (uint)OperationStatus.Unknown);
        }

        /// <summary>
        /// Gets or sets the pending state of the operation
        /// </summary>
        public PendingState SuspendState
        {
            get => _record.GetValue("PendingState", PendingState.Unknown);
            set
            {
                if (value != PendingState.Unknown)
                {
                    _record.SetValue("PendingState", (uint)value);
                }
                else
                {
                    // A top-level operation (no parent) drops its pending and wake times along
                    // with the state; a child operation keeps those times and loses only the
                    // state.
                    if(ParentManifestId.IsEmpty())
                    {
                        _record.DeleteValue("PendingState");
                        _record.DeleteValue("PendingTime");
                        _record.DeleteValue("WakeTime");
                    }
                    else
                    {
                        _record.DeleteValue("PendingState");
                    }
                }
            }
        }

        /// <summary>
        /// LastError HRESULT
        /// </summary>
        public int LastError
        {
            get => _record.GetValue("LastErrorHRESULT", 0);
            set
            {
                // Zero clears the error, so the description is removed too and an old message
                // never outlives its code.
                if (value != 0)
                {
                    _record.SetValue("LastErrorHRESULT", value);
                }
                else
                {
                    _record.DeleteValue("LastErrorHRESULT");
                    _record.DeleteValue("LastErrorDesc");
                }
            }
        }

        /// <summary>
        /// LastError description
        /// </summary>
        public string LastErrorDesc
        {
            get => _record.GetValue<string>("LastErrorDesc", null);
            set
            {
                // Null and empty both delete the value, so reading it back gives null rather than
                // an empty string.
                if (!value.IsNullOrEmpty())
                {
                    _record.SetValue("LastErrorDesc", value);
                }
                else
                {
                    _record.DeleteValue("LastErrorDesc");
                }    
            }
        }

       

        /// <summary>
        /// Held in memory only; unlike the other properties it is never written to the record.
        /// </summary>
        public uint State { get; set; }

        /// <summary>
        /// Checks the where value to be saved is not null of empty string
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        protected void CheckAndSet(string name, string value)
        {
            if (!value.IsNullOrEmpty())
            {
                _record.SetValue(name, value);
            }
        }

        /// <summary>
        /// Checks the where value to be saved is not with default
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        protected void CheckAndSet(string name, uint value, uint defaultValue = uint.MaxValue)
        {
            // The default acts as "not set": a matching value is skipped, not written, so a stored
            // value is never reset through this path.
            if (value != defaultValue)
            {
                _record.SetValue(name, value);
            }
        }
    
        protected void CheckAndSet(string name, int value, int defaultValue = int.MaxValue)
        {
            if (value != defaultValue)
            {
                _record.SetValue(name, value);
            }
        }

        /// <summary>
        /// Checks the where value to be saved is not empty
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        protected void CheckAndSet(string name, Guid value)
        {
            if (value != Guid.Empty)
            {
                _record.SetValue(name, value.AsString());
            }
        }

        /// <summary>
        /// Check to the date-time value to be saved is not default (DatetTime.MinValue)
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <param name="isLocalTime"></param>
        protected void CheckAndSet(string name, DateTime value, bool isLocalTime = false)
        {
            if (!value.IsDefault())
            {
                // Stored as a Windows file time; local and UTC file times differ by the machine's
                // offset, so readers must use the same flag.
                _record.SetValue(name, isLocalTime ? value.ToFileTime() : value.ToFileTimeUtc());
            }
        }

        /// <summary>
        /// Virtual method called to initialize operation context
        /// </summary>
        /// <param name="record"></param>
        protected virtual bool Load(IStateRecord record)
        {
            _record = record;

            return true;
        }

        /// <summary>
        /// Virtual method called to save operation context
        /// </summary>
        public virtual bool Save()
        {
            // The null-conditional guards only the log line; with no record loaded the calls below
            // throw and Save returns false.
            Logger.TraceSource.Information($"Saving Operation: {_record?.Name}");

            try
            {
                // Deletes are repeated here so a record saved with stale keys is cleaned before it
                // is written.
                if (LastError == 0)
                {
                    _record.DeleteValue("LastErrorHRESULT");
                    _record.DeleteValue("LastErrorDesc");
                }
                if(SuspendState == PendingState.Unknown)
                {
                    _record.DeleteValue("PendingState");
                }
                return _record.Save();
            }
            catch (Exception e)
            {
                // Failures are logged and reported as false; callers see no exception.
                Logger.TraceSource.Error(e);
                return false;
            }
        }

        protected override void OnDispose()
        {
            // The record is owned by this context and disposed with it.
            _record?.Dispose();

            base.OnDispose();
        }
    }

    /// <summary>
    /// Sorts pending operations so the one to run first comes first; nulls sort last.
    /// </summary>
    internal class OperationContextComparer : IComparer<OperationContext>
    {
        public int Compare(OperationContext x, OperationContext y)
        {
            if (x == y)
            {
                return 0;
            }

            if (x == null)
            {
                return 1;
            }

            if (y == null)
            {
                return -1;
            }

            // Scheduled timing decides first; state and age only break ties or apply when no
            // operation has a start time.
            if (CompareSchedule(x, y, out int result))
            {
                return result;
            }

            // Operations equal in state, creation time and suspended time compare as equal.
            if (x.ExecutionState == y.ExecutionState &&
                x.CreationTime == y.CreationTime &&
                x.SuspendedTime == y.SuspendedTime)
            {
                return 0;
            }
            if (x.ExecutionState <= y.ExecutionState && 
                x.CreationTime >= y.CreationTime && 
                x.SuspendedTime >= y.SuspendedTime)
            {
                return -1;
            }
            return 1;
        }

        private bool CompareSchedule(OperationContext op1, OperationContext op2, out int result)
        {
            result = 0;
            var c1 = !op1.ExecutionStartTime.IsDefault();
            var c2 = !op2.ExecutionStartTime.IsDefault();
            if (!c1 && !c2)
            {
                return false;
            }

            // Local time, matching windows read as local values; a window is open when start <=
            // now < end.
            var now = DateTime.Now;
            var c1Secheduling = op1.ExecutionStartTime <= now && now < op1.ExecutionEndTime;
            var c2Secheduling = op2.ExecutionStartTime <= now && now < op2.ExecutionEndTime;
            // Both open: the earlier end runs first (end 10:00 before 11:00); equal ends fall
            // through to the state rules. Neither open: the earlier start runs first, and equal
            // starts fall through to the state rules.
            if (c1 && c2)
            {
                if (!c1Secheduling && !c2Secheduling)
                {
                    if (op1.ExecutionStartTime < op2.ExecutionStartTime)
                    {
                        result = -1;
                        return true;
                    }
                    if (op1.ExecutionStartTime > op2.ExecutionStartTime)
                    {
                        result = 1;
                        return true;
                    }

                    return false;
                }
                if (c1Secheduling && c2Secheduling)
                {
                    if (op1.ExecutionEndTime < op2.ExecutionEndTime)
                    {
                        result = -1;
                        return true;
                    }
                    if (op1.ExecutionEndTime > op2.ExecutionEndTime)
                    {
                        result = 1;
                        return true;
                    }

                    return false;
                }
                if (c1Secheduling)
                {
                    result = -1;
                    return true;
                }
                if (c2Secheduling)
                {
                    result = 1;
                    return true;
                }
            }
            // Only one operation is scheduled: it runs first while its window is open and after
            // the unscheduled one otherwise.
            if (c1)
            {
                result = c1Secheduling ? -1 : 1;
                return true;
            }
            if (c2)
            {
                result = c2Secheduling ? 1 : -1;
                return true;
            }
            return false;
        }
    }
}
