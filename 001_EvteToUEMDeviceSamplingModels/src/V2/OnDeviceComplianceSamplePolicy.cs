namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using FluentValidation;

    /// <summary>
    /// A device interrogator sample class for queuing on-device compliance sample policyUuid from iOS UEMv2 devices.
    /// </summary>
    [Serializable]
    public class OnDeviceComplianceSamplePolicy
    {
        /// <summary>
        /// Gets or sets the policy name.
        /// </summary>
        public string PolicyName { get; set; }

        /// <summary>
        /// Gets or sets the policy uuid.
        /// </summary>
        public Guid PolicyUuid { get; set; }

        /// <summary>
        /// Gets or sets the compliance status.
        /// </summary>
        public DeviceComplianceStatus ComplianceStatus { get; set; }

        /// <summary>
        /// Gets or sets the reason for action.
        /// </summary>
        public string ReasonForAction { get; set; }

        /// <summary>
        /// Gets or sets the policy modified on date.
        /// </summary>
        public DateTime PolicyModifiedOn { get; set; }

        /// <summary>
        /// Gets or sets the action sets.
        /// </summary>
        public List<OnDeviceComplianceSampleActionSet> ActionSets { get; set; }

        /// <summary>
        /// Gets or sets the policy id.
        /// </summary>
        public int? PolicyId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is current policy.
        /// </summary>
        public bool IsCurrentPolicy { get; set; }

        /// <summary>
        /// Shared singleton used by the compliance sample validator for each policy.
        /// </summary>
        internal sealed class Validator : AbstractValidator<OnDeviceComplianceSamplePolicy>
        {
            internal static Validator Instance { get; } = new Validator();

            private Validator()
            {
                // Rejects a status value outside the defined DeviceComplianceStatus members.
                this.RuleFor(s => s.ComplianceStatus).IsInEnum().WithName(nameof(OnDeviceComplianceSamplePolicy.ComplianceStatus));
                // A null ActionSets list passes. Otherwise each action set, and through it each
                // action, is validated.
                this.RuleForEach(s => s.ActionSets).SetValidator(OnDeviceComplianceSampleActionSet.Validator.Instance)
                    .When(s => s.ActionSets != null);
            }
        }
    }
}
