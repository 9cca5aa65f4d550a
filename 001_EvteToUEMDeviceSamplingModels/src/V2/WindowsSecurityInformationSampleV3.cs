/*
 * Extends the V2 security sample with a WindowsSecurityInformationSampleType. Its override builds
 * the string itself without calling the V2 method, placing the new type name after the SampleType
 * name, so edits to the V2 method do not reach V3. Its validator runs every V2 rule first, then
 * requires a defined enum value for the new type.
 */
using System;
using System.Text;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class WindowsSecurityInformationSampleV3 : WindowsSecurityInformationSampleV2
    {
        #region Properties
        /// <summary>
        /// The Type of the Security information applicable for the WindowsSecurityInformationSampleV3.
        /// </summary>
        public WindowsSecurityInformationSampleType WindowsSecurityInformationSampleType { get; set; }
        #endregion

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(WindowsSecurityInformationSampleType);
            stringBuilder.Append(DeviceGuardStatus);
            stringBuilder.Append(BiosAttestationStatus);
            return stringBuilder.ToString();
        }

        #region Validator
        internal sealed class Validator : AbstractValidator<WindowsSecurityInformationSampleV3>
        {
            private Validator()
            {
                // IValidator is contravariant, so the V2 validator applies to V3 instances.
                Include(WindowsSecurityInformationSampleV2.Validator.Instance);
                RuleFor(s => s.WindowsSecurityInformationSampleType)
                    .IsInEnum()
                    .WithName(nameof(WindowsSecurityInformationSampleType));
            }
            internal static Validator Instance { get; } = new Validator();
        }
        #endregion
    }
}
