namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using FluentValidation;

    /// <summary>
    /// A device interrogator sample class for queuing on-device compliance sample action from iOS UEMv2 devices.
    /// </summary>
    [Serializable]
    public class OnDeviceComplianceSampleAction
    {
        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        public ComplianceActionType Action { get; set; }

        /// <summary>
        /// Gets or sets the action uuid.
        /// </summary>
        public Guid ActionUuid { get; set; }

        /// <summary>
        /// Gets or sets the action id.
        /// </summary>
        public int? ActionId { get; set; }

        /// <summary>
        /// Shared singleton used by the action set validator for each action.
        /// </summary>
        internal sealed class Validator : AbstractValidator<OnDeviceComplianceSampleAction>
        {
            internal static Validator Instance { get; } = new Validator();

            private Validator()
            {
                // Only the action type is checked. The uuid and id are not validated.
                this.RuleFor(s => s.Action).IsInEnum().WithName(nameof(OnDeviceComplianceSampleAction.Action));
            }
        }
    }
}
