/*
 * Serializable state of one workflow step: name, status and reason text, update time, and an
 * optional structured status reason.
 */
using System;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Workflow
{
    [Serializable]
    public sealed class WorkflowStepState
    {
        public string StepName { get; set; }
        public string Status { get; set; }
        public string Reason { get; set; }
        public DateTime StatusUpdatedOn { get; set; }
        public WorkflowStepStatusReason StepStatusReason { get; set; }
    }
}
