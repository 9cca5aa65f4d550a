/*
 * Exposes one operation's tracked state. ManifestId is read-only, while status, type, state,
 * suspend state and the last error details are settable.
 */
using System;

namespace EvteTo.Hub.SfdAgent.Deployment
{
    public interface IOperationContext
    {
        Guid ManifestId { get; }
        OperationStatus OperationStatus { get; set; }
        OperationType OperationType { get; set; }
        uint State { get; set; }
        PendingState SuspendState { get; set; }
        int LastError { get; set; }
        string LastErrorDesc { get; set; }
    }
}
