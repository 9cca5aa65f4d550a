/*
 * Models a list of iBeacon area changes, each made of an area id, optional major and minor numbers
 * and a DeviceAreaChange value. The hash string is the sample type followed by those four values
 * per area, in list order. Two nested FluentValidation validators check the enum: the sample
 * validator applies the entity validator to every area when the list is present.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using FluentValidation;
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class DeviceIBeaconAreaChangeEntity
    {
        public string AreaUid { get; set; }

        public int? Major { get; set; }

        public int? Minor { get; set; }

        public DeviceAreaChange AreaChange { get; set; }

        internal sealed class Validator : AbstractValidator<DeviceIBeaconAreaChangeEntity>
        {
            private Validator()
            {
                RuleFor(s => s.AreaChange)
                    .IsInEnum()
                    .WithName(nameof(AreaChange));
            }

            /// <summary>
            /// One shared instance, built by the private constructor on first use. The sample
            /// validator below reuses it for every area.
            /// </summary>
            internal static Validator Instance { get; } = new Validator();
        }
    }

    [Serializable]
    public class DeviceIBeaconAreaSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.IbeaconAreaSample;

        public List<DeviceIBeaconAreaChangeEntity> Areas { get; set; }

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            if (Areas == null) return stringBuilder.ToString();
            foreach (var a in Areas)
            {
                stringBuilder.Append(a.AreaUid);
                // A null Major or Minor appends nothing and leaves no placeholder.
                stringBuilder.Append(a.Major);
                stringBuilder.Append(a.Minor);
                stringBuilder.Append(a.AreaChange);
            }
            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<DeviceIBeaconAreaSample>
        {
            private Validator()
            {
                // When skips the per-area rule entirely if Areas is null, so a null list passes
                // validation.
                RuleForEach(s => s.Areas)
                    .SetValidator(DeviceIBeaconAreaChangeEntity.Validator.Instance)
                    .When(s => s.Areas != null);
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
