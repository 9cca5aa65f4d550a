namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using FluentValidation;

    /// <summary>
    /// A device interrogator sample class for queuing on-device compliance sample action sets from iOS UEMv2 devices.
    /// </summary>
    [Serializable]
    public class OnDeviceComplianceSampleActionSet
    {
        /// <summary>
        /// Gets or sets the action taken time.
        /// </summary>
        public DateTime ActionTakenTime { get; set; }

        /// <summary>
        /// Gets or sets the action set uuid.
        /// </summary>
        public Guid ActionSetUuid { get; set; }

        /// <summary>
        /// Gets or sets the action set id.
        /// </summary>
        public int? ActionSetId { get; set; }

        /// <summary>
        /// Gets or sets the actions.
        /// </summary>
        public List<OnDeviceComplianceSampleAction> Actions { get; set; }

        /// <summary>
        /// Shared singleton used by the policy validator for each action set.
        /// </summary>
        internal sealed class Validator : AbstractValidator<OnDeviceComplianceSampleActionSet>
        {
            internal static Validator Instance { get; } = new Validator();

            private Validator()
            {
                // A null Actions list is skipped. Each present action must carry a defined
                // ComplianceActionType.
                this.RuleForEach(s => s.Actions).SetValidator(OnDeviceComplianceSampleAction.Validator.Instance)
                    .When(s => s.Actions != null);
            }
        }
    }
}
