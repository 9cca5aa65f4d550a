/*
 * Serializable record of one workflow's state: uuid, version, status text, last update time,
 * ordered step states and an operation string.
 */
using System;
using System.Collections.Generic;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Workflow
{
    [Serializable]
    public sealed class WorkflowStatus
    {
        public Guid WorkflowUuid { get; set; }
        public string Version { get; set; }
        public string Status { get; set; }
        public DateTime StatusUpdatedOn { get; set; }
        public IList<WorkflowStepState> Steps { get; set; }
        public string Operation { get; set; }
    }
}
