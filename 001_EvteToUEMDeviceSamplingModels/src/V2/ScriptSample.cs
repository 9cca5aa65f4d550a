/*
 * Reports script run results as a data-contract object whose members serialize under snake_case
 * names such as is_partial. Hash text is built from the sample type, the partial flag, both
 * transaction ids and eight fields of each script. The validator hands each script to the shared
 * ScriptAttributes validator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using FluentValidation;
using EvteTo.UEM.DeviceSampling.Models.V2.Scripts;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [DataContract]
    public class ScriptSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType
        {
            get { return SampleTypes.ScriptSample; }
        }

        [DataMember(Name = "is_partial")]
        public bool IsPartial { get; set; }

        [DataMember(Name = "current_transaction_id")]
        public Guid CurrentTransactionId { get; set; }

        [DataMember(Name = "previous_transaction_id")]
        public Guid PreviousTransactionId { get; set; }

        [DataMember(Name = "scripts")]
        public List<ScriptAttributes> Scripts { get; set; }

        /// <summary>
        /// Each script adds eight values in a fixed order, so changing the order or the set of
        /// properties changes every hash text for this sample type. Text already in the builder is
        /// part of the returned string.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(IsPartial);
            stringBuilder.Append(this.CurrentTransactionId);
            stringBuilder.Append(this.PreviousTransactionId);
            // A null Scripts list contributes nothing, the same as an empty one.
            if (this.Scripts != null)
            {
                foreach (var value in this.Scripts)
                {
                    stringBuilder.Append(value.WorkflowUuid);
                    stringBuilder.Append(value.ScriptUuid);
                    stringBuilder.Append(value.Version);
                    stringBuilder.Append(value.Name);
                    stringBuilder.Append(value.ReturnCode);
                    stringBuilder.Append(value.ExecutedAt);
                    stringBuilder.Append(value.ExecutionTime);
                    stringBuilder.Append(value.Status);
                }
            }
            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<ScriptSample>
        {
            Validator()
            {
                // The When guard lets a null Scripts list pass validation without an error.
                RuleForEach(s => s.Scripts).SetValidator(ScriptAttributes.Validator.Instance).When(s => s.Scripts != null);
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
