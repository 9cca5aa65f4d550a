/*
 * Data contract for one script execution record, serialized under snake_case keys such as
 * workflow_uuid. It holds ids, a Guid version, a name, an integer return code, two long timing
 * values and a ScriptStatus. A nested singleton validator checks only that Status is a defined
 * ScriptStatus value, naming the property Status in its messages.
 */
using System;
using System.Runtime.Serialization;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2.Scripts
{
    [Serializable, DataContract]
    public sealed class ScriptAttributes
    {
        [DataMember(Name = "workflow_uuid")]
        public Guid WorkflowUuid { get; set; }

        [DataMember(Name = "script_uuid")]
        public Guid ScriptUuid { get; set; }

        [DataMember(Name = "version")]
        public Guid Version { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "return_code")]
        public int ReturnCode { get; set; }

        [DataMember(Name = "executed_at")]
        public long ExecutedAt { get; set; }

        [DataMember(Name = "execution_time")]
        public long ExecutionTime { get; set; }

        [DataMember(Name = "status")]
        public ScriptStatus Status { get; set; }

        internal sealed class Validator : AbstractValidator<ScriptAttributes>
        {
            private Validator()
            {
                RuleFor(s => s.Status).IsInEnum().WithName(nameof(Status));
            }
            internal static Validator Instance { get; } = new Validator();
        }
    }
}
