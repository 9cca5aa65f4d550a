/*
 * Reports a single PersistenceStatus value, appended after the sample type. A validator rejects
 * values outside that enum.
 */
#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Text;

    using FluentValidation;

    [Serializable]
    public class WindowsDeviceStatusSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.WindowsDeviceStatusSample;

        public PersistenceStatus PersistenceStatus { get; set; }

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            stringBuilder.Append(this.PersistenceStatus);
            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<WindowsDeviceStatusSample>
        {
            internal static Validator Instance { get; } = new();

            private Validator()
            {
                // IsInEnum fails for integers cast to PersistenceStatus that match no defined
                // member. Such a value would otherwise be appended as its number rather than a
                // name.
                RuleFor(s => s.PersistenceStatus)
                    .IsInEnum().WithName("PersistenceStatus");
            }
        }
    }
}
