using System;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Workflow
{
    /// <summary>
    /// WorkflowSelectiveStatusMessageSample provides the status of user specified workflows which are updated after last hoursSince execution.
    /// </summary>
    [Serializable]
    public sealed class WorkflowSelectiveStatusMessageSample : WorkflowStatusMessageSample
    {
    }
}
