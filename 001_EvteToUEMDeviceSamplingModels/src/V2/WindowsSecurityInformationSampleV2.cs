/*
 * Windows security sample with a device guard flag and an optional BIOS attestation status. Its
 * override appends the WindowsSecurityInformationSample type name, then True or False, then the
 * attestation name, or nothing when it is null. From an empty builder, a set flag without
 * attestation gives WindowsSecurityInformationSampleTrue.
 */
using System;
using System.Text;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class WindowsSecurityInformationSampleV2 : InterrogatorTypedSample
    {
        #region Properties
        public override SampleTypes SampleType => SampleTypes.WindowsSecurityInformationSample;
        public bool DeviceGuardStatus { get; set; }
        public BiosAttestationStatus? BiosAttestationStatus { get; set; }
        #endregion
        #region Override Functions
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(DeviceGuardStatus);
            stringBuilder.Append(BiosAttestationStatus);
            return stringBuilder.ToString();
        }
        #endregion

        #region Validator
        internal sealed class Validator : AbstractValidator<WindowsSecurityInformationSampleV2>
        {
            private Validator()
            {
                // The When clause lets a null attestation pass, so only a set value must be a
                // defined BiosAttestationStatus member.
                RuleFor(s => s.BiosAttestationStatus).IsInEnum().WithName(nameof(BiosAttestationStatus)).When(s => s.BiosAttestationStatus.HasValue);
            }

            internal static Validator Instance { get; } = new Validator();
        }
        #endregion
    }
}
