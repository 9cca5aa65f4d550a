/*
 * Step status reason: text plus arbitrary JSON details held as a JToken.
 */
using System;
using Newtonsoft.Json.Linq;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Workflow
{
    [Serializable]
    public sealed class WorkflowStepStatusReason
    {
        public string Reason { get; set; }
        public JToken AdditionalInformation { get; set; }
    }
}
