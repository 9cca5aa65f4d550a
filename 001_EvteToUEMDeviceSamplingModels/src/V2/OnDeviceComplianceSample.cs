namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using FluentValidation;

    /// <summary>
    /// A device interrogator sample class for queuing on-device compliance from iOS UEMv2 devices.
    /// </summary>
    [Serializable]
    public class OnDeviceComplianceSample : InterrogatorTypedSample
    {
        /// <summary>
        /// Gets the sample type.
        /// </summary>
        public override SampleTypes SampleType => SampleTypes.ApplicationReport;

        /// <summary>
        /// Gets or sets the device compliance status.
        /// </summary>
        public DeviceComplianceStatus ApplicationComplianceStatus { get; set; }

        /// <summary>
        /// Gets or sets the status reason.
        /// </summary>
        public string StatusReason { get; set; }

        /// <summary>
        /// Gets or sets the compliance sample type.
        /// </summary>
        public ApplicationComplianceSampleType ComplianceSampleType { get; set; }

        /// <summary>
        /// Gets or sets the compliance evaluation time.
        /// </summary>
        public DateTime ComplianceEvaluationTime { get; set; }

        /// <summary>
        /// Gets or sets the bundle id.
        /// </summary>
        public string BundleId { get; set; }

        /// <summary>
        /// Gets or sets the policy samples.
        /// </summary>
        public List<OnDeviceComplianceSamplePolicy> PolicySamples { get; set; }

        /// <summary>
        /// Gets or sets the device UDID.
        /// </summary>
        public string DeviceUdid { get; set; }

        /// <summary>
        /// Gets or sets the organization group.
        /// </summary>
        public string OrganizationGroup { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the out dated policies.
        /// </summary>
        public List<Guid> OutDatedPolicies { get; set; }

        /// <summary>
        /// Gets or sets the un resolved policies.
        /// </summary>
        public List<Guid> UnResolvedPolicies { get; set; }

        /// <summary>
        /// Gets or sets the un resolved action sets.
        /// </summary>
        public List<Guid> UnResolvedActionSets { get; set; }

        /// <summary>
        /// Gets or sets the un resolved actions.
        /// </summary>
        public List<Guid> UnResolvedActions { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is current sample.
        /// </summary>
        public bool IsCurrentSample { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether policy action sets' actions matching.
        /// </summary>
        public bool ArePolicyActionSetsActionsMatching { get; set; }

        /// <summary>
        /// Gets the sample value to calculate hash.
        /// </summary>
        /// <param name="stringBuilder">The string builder to append the values with.</param>
        /// <returns>The sample value to calculate hash.</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            // The appended order is part of the hash input, so reordering or inserting values
            // changes the hash of every unchanged sample. Values are joined with no separator, so
            // "ab"+"c" and "a"+"bc" give the same text.
            stringBuilder.Append(this.SampleType);
            stringBuilder.Append(this.ApplicationComplianceStatus);
            // A null string appends nothing, so null and empty StatusReason hash alike.
            stringBuilder.Append(this.StatusReason);
            stringBuilder.Append(this.ComplianceSampleType);
            // DateTime is appended through its culture-dependent ToString, so the same time can
            // give different text under different cultures.
            stringBuilder.Append(this.ComplianceEvaluationTime);
            stringBuilder.Append(this.BundleId);
            // A null list and an empty list both contribute nothing, so they hash alike.
            if (this.PolicySamples != null)
            {
                // List order is hashed, so the same policies in a different order give a different
                // hash.
                foreach (var policySample in this.PolicySamples)
                {
                    stringBuilder.Append(policySample.PolicyName);
                    stringBuilder.Append(policySample.PolicyUuid);
                    stringBuilder.Append(policySample.ComplianceStatus);
                    stringBuilder.Append(policySample.ReasonForAction);
                    stringBuilder.Append(policySample.PolicyModifiedOn);
                    // The lines below run only when ActionSets is non-null, so a null ActionSets
                    // leaves out PolicyId and IsCurrentPolicy as well as the action sets.
                    if (policySample.ActionSets != null)
                    {
                        foreach (var actionSetsSample in policySample.ActionSets)
                        {
                            stringBuilder.Append(actionSetsSample.ActionTakenTime);
                            stringBuilder.Append(actionSetsSample.ActionSetUuid);
                            // A null int? appends nothing, so a missing id and the next value
                            // simply run together.
                            stringBuilder.Append(actionSetsSample.ActionSetId);
                            if (actionSetsSample.Actions != null)
                            {
                                foreach (var action in actionSetsSample.Actions)
                                {
                                    stringBuilder.Append(action.Action);
                                    stringBuilder.Append(action.ActionUuid);
                                    stringBuilder.Append(action.ActionId);
                                }
                            }
                        }

                        stringBuilder.Append(policySample.PolicyId);
                        stringBuilder.Append(policySample.IsCurrentPolicy);
                    }
                }
            }

            // These scalars follow all the nested policy data, whatever the policy count.
            stringBuilder.Append(this.DeviceUdid);
            stringBuilder.Append(this.OrganizationGroup);
            // ErrorCode always appends digits, so 0 still shows as "0".
            stringBuilder.Append(this.ErrorCode);
            stringBuilder.Append(this.ErrorMessage);

            // The four Guid lists are appended back to back with no marker. The same Guid moved
            // from one list to the next can yield the same text.
            if (this.OutDatedPolicies != null)
            {
                foreach (var policy in this.OutDatedPolicies)
                {
                    stringBuilder.Append(policy);
                }
            }

            if (this.UnResolvedPolicies != null)
            {
                foreach (var policy in this.UnResolvedPolicies)
                {
                    stringBuilder.Append(policy);
                }
            }

            if (this.UnResolvedActionSets != null)
            {
                foreach (var actionSet in this.UnResolvedActionSets)
                {
                    stringBuilder.Append(actionSet);
                }
            }

            if (this.UnResolvedActions != null)
            {
                foreach (var action in this.UnResolvedActions)
                {
                    stringBuilder.Append(action);
                }
            }

            // The bools append as "True" or "False".
            stringBuilder.Append(this.IsCurrentSample);
            stringBuilder.Append(this.ArePolicyActionSetsActionsMatching);
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Shared singleton built once. The private constructor keeps it the only instance.
        /// </summary>
        internal sealed class Validator : AbstractValidator<OnDeviceComplianceSample>
        {
            internal static Validator Instance { get; } = new Validator();

            private Validator()
            {
                // IsInEnum rejects numbers cast to the enum that match no defined member.
                this.RuleFor(s => s.ApplicationComplianceStatus).IsInEnum().WithName(nameof(OnDeviceComplianceSample.ApplicationComplianceStatus));
                this.RuleFor(s => s.ComplianceSampleType).IsInEnum().WithName(nameof(OnDeviceComplianceSample.ComplianceSampleType));
                // The When clause skips the rule for a null list. Each policy is then checked by
                // the policy validator, which cascades to action sets and actions.
                this.RuleForEach(s => s.PolicySamples).SetValidator(OnDeviceComplianceSamplePolicy.Validator.Instance)
                    .When(s => s.PolicySamples != null);
            }
        }
    }
}
