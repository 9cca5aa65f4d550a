/*
 * Describes one compliance log entry: a log type, a compliance flag, a three-part SDK version and
 * a package id. It builds its hash string by appending these after the sample type. The nested
 * Validator checks only that Type is a defined ComplianceLogType value.
 */
using System.Text;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    public class ComplianceLogSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.CompromisedStatus;

        public ComplianceLogType Type { get; set; }

        public bool IsCompliant { get; set; }

        public ushort SDKVersionMajor { get; set; }

        public ushort SDKVersionMinor { get; set; }

        public ushort SDKVersionBuild { get; set; }

        public string ApplicationPackageId { get; set; }


        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(Type);
            stringBuilder.Append(IsCompliant);
            // The three version parts are appended back to back, so 1, 2, 3 renders as "123".
            stringBuilder.Append(SDKVersionMajor);
            stringBuilder.Append(SDKVersionMinor);
            stringBuilder.Append(SDKVersionBuild);
            stringBuilder.Append(ApplicationPackageId);
            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<ComplianceLogSample>
        {
            private Validator()
            {
                // IsInEnum rejects integers cast to ComplianceLogType that match no declared
                // member. WithName makes the failure message refer to "Type".
                RuleFor(s => s.Type)
                    .IsInEnum()
                    .WithName(nameof(Type));
            }

            /// <summary>
            /// One shared instance, created by the private constructor when the class is first
            /// used.
            /// </summary>
            internal static Validator Instance { get; } = new Validator();
        }
    }
}
