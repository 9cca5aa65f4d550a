/*
 * Sample holding a list of workflow statuses, and WorkflowSelectiveStatusMessageSample derives
 * from it unchanged. Its override appends the SampleType name. Then, for each workflow, it appends
 * the uuid, version, status and update time, then each step's fields, and finally the operation,
 * walking every list in order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Workflow
{
    /// <summary>
    /// WorkflowStatusMessageSample provides the status of all workflows on the device.
    /// </summary>
    [Serializable]
    public class WorkflowStatusMessageSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.Unknown;
        public List<WorkflowStatus> WorkflowStatuses { get; set; }
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            // A null list returns just the type name. List entries are dereferenced, so they must
            // not be null.
            if (WorkflowStatuses is null)
            {
                return stringBuilder.ToString();
            }
            foreach (var status in WorkflowStatuses)
            {
                stringBuilder.Append(status.WorkflowUuid);
                stringBuilder.Append(status.Version);
                stringBuilder.Append(status.Status);
                // DateTime values are rendered by ToString under the current culture, so the same
                // time can yield different text on differently configured machines.
                stringBuilder.Append(status.StatusUpdatedOn);
                if (status.Steps != null)
                {
                    foreach (var step in status.Steps)
                    {
                        stringBuilder.Append(step.StepName);
                        stringBuilder.Append(step.Status);
                        stringBuilder.Append(step.Reason);
                        stringBuilder.Append(step.StatusUpdatedOn);
                        if (step.StepStatusReason != null)
                        {
                            stringBuilder.Append(step.StepStatusReason.Reason);
                            if (step.StepStatusReason.AdditionalInformation is object)
                            {
                                // Formatting.None writes compact JSON without whitespace. A null
                                // reason string does not stop the details from being appended.
                                stringBuilder.Append(step.StepStatusReason.AdditionalInformation.ToString(Formatting.None));
                            }
                        }
                    }
                }
                stringBuilder.Append(status.Operation);
            }
            return stringBuilder.ToString();
        }
    }
}
