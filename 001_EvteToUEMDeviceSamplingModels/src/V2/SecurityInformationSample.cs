/*
 * Describes a device's security state (passcode, encryption, firewall, antivirus, updates,
 * recovery keys, enrollment, boot levels and bootstrap token settings) and flattens every value
 * into hash text in a fixed order. Many fields are nullable, so the model can tell an unreported
 * value from false or zero, although a null adds nothing to the hash text. The validator checks
 * only the three enum-typed statuses, and only when they are set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class SecurityInformationSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType
        {
            get { return SampleTypes.SecurityInformationSamples; }
        }

        /// <summary>
        /// Stored as a plain integer that the validator does not range-check.
        /// </summary>
        public int HardwareEncryptionCaps { get; set; }

        public bool PasscodeCompliant { get; set; }

        public bool PasscodeCompliantWithProfiles { get; set; }

        public bool? PasscodePresent { get; set; }

        public bool? EncryptionStatus { get; set; }

        public SecurityComponentState? FirewallStatus { get; set; }

        public SecurityComponentState? AntivirusStatus { get; set; }

        public SecurityUpdateState? AutoUpdateStatus { get; set; }

        public bool FDEHasPersonalRecoveryKey { get; set; }

        public bool FDEHasInstitutionalRecoveryKey { get; set; }

        public int? PasscodeLockGracePeriod { get; set; }

        public int? PasscodeLockGracePeriodEnforced { get; set; }

        public string PersonalRecoveryKeyDeviceKey { get; set; }

        public bool? UserApprovedEnrollment { get; set; }

        public bool? EnrolledViaDEP { get; set; }

        public string ExternalBootLevel { get; set; }

        public string SecureBootLevel { get; set; }

        public bool? IsActivationLockManageable { get; set; }

        public bool? AuthenticatedRootVolumeEnabled { get; set; }

        public string BootstrapTokenAllowedForAuthentication { get; set; }

        public bool? BootstrapTokenRequiredForKernelExtensionApproval { get; set; }

        public bool? BootstrapTokenRequiredForSoftwareUpdate { get; set; }

        /// <summary>
        /// Appends 23 values with no separators: the sample type, then each property in declaration
        /// order. Booleans append as True or False, enums as their member names, and a null
        /// nullable appends nothing. For example, PasscodePresent null followed by EncryptionStatus
        /// true gives the same text as PasscodePresent true followed by EncryptionStatus null.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(HardwareEncryptionCaps);
            stringBuilder.Append(PasscodeCompliant);
            stringBuilder.Append(PasscodeCompliantWithProfiles);
            stringBuilder.Append(PasscodePresent);
            stringBuilder.Append(EncryptionStatus);
            stringBuilder.Append(FirewallStatus);
            stringBuilder.Append(AntivirusStatus);
            stringBuilder.Append(AutoUpdateStatus);
            stringBuilder.Append(FDEHasPersonalRecoveryKey);
            stringBuilder.Append(FDEHasInstitutionalRecoveryKey);
            stringBuilder.Append(PasscodeLockGracePeriod);
            stringBuilder.Append(PasscodeLockGracePeriodEnforced);
            stringBuilder.Append(PersonalRecoveryKeyDeviceKey);
            stringBuilder.Append(UserApprovedEnrollment);
            stringBuilder.Append(EnrolledViaDEP);
            stringBuilder.Append(ExternalBootLevel);
            stringBuilder.Append(SecureBootLevel);
            stringBuilder.Append(IsActivationLockManageable);
            stringBuilder.Append(AuthenticatedRootVolumeEnabled);
            stringBuilder.Append(BootstrapTokenAllowedForAuthentication);
            stringBuilder.Append(BootstrapTokenRequiredForKernelExtensionApproval);
            stringBuilder.Append(BootstrapTokenRequiredForSoftwareUpdate);
            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<SecurityInformationSample>
        {
            Validator()
            {
                // Each rule runs only when the nullable has a value, so a missing status passes. A
                // number cast into the enum that names no member fails, and the message uses the
                // given property name.
                RuleFor(s => s.FirewallStatus).IsInEnum().WithName(nameof(FirewallStatus)).When(s => s.FirewallStatus.HasValue);
                RuleFor(s => s.AntivirusStatus).IsInEnum().WithName(nameof(AntivirusStatus)).When(s => s.AntivirusStatus.HasValue);
                RuleFor(s => s.AutoUpdateStatus).IsInEnum().WithName(nameof(AutoUpdateStatus)).When(s => s.AutoUpdateStatus.HasValue);
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
