#nullable enable
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using FluentValidation;

    /// <summary>
    /// Reports the status of each time window on the device. Its fingerprint covers every window,
    /// in collection order.
    /// </summary>
    public class TimeWindowSample : InterrogatorTypedSample
    {
        /// <summary>
        /// The time windows on the device.
        /// </summary>
        public ICollection<TimeWindowStatus>? TimeWindows { get; set; }

        public override SampleTypes SampleType => SampleTypes.TimeWindowSample;

        /// <summary>
        /// Override the GetSampleValueToComputeHash.
        /// </summary>
        /// <param name="stringBuilder">StringBuilder contains string values</param>
        /// <returns>The string value after appending.</returns>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // A null collection and an empty collection give the same fingerprint.
            if (this.TimeWindows != null)
            {
                // The order follows the collection's enumeration order, so a collection with no
                // stable order can change the fingerprint without any change in the values.
                foreach (var timeWindowStatus in this.TimeWindows)
                {
                    stringBuilder.Append(timeWindowStatus.TimeWindowUuid);
                    stringBuilder.Append(timeWindowStatus.Version);
                    stringBuilder.Append(timeWindowStatus.Status);
                    // A DateTime that is not nullable is always appended. Its default value also
                    // shows up as text, formatted with the current culture.
                    stringBuilder.Append(timeWindowStatus.LastUpdatedOn);
                }
            }

            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<TimeWindowSample>
        {
            internal static Validator Instance { get; } = new();

            private Validator()
            {
                // A null collection is valid. Each element that is present is checked by
                // TimeWindowStatus's validator.
                When(s => s.TimeWindows != null, () =>
                    RuleForEach(s => s.TimeWindows!)
                        .SetValidator(TimeWindowStatus.Validator.Instance)
                );
            }
        }
    }

    public class TimeWindowStatus
    {
        /// <summary>
        ///  Gets or sets the time window uuid.
        /// </summary>
        public Guid TimeWindowUuid { get; set; }

        /// <summary>
        ///  Gets or sets the time window version.
        /// </summary>
        public string? Version { get; set; }

        /// <summary>
        ///  Gets or sets the time window status on device.
        /// </summary>
        public TimeWindowDeviceStatus Status { get; set; }

        /// <summary>
        ///  Gets or sets the time window last updated on.
        /// </summary>
        public DateTime LastUpdatedOn { get; set; }

        /// <summary>
        /// Only Status is checked. Version may be null and the Guid may be empty.
        /// </summary>
        internal sealed class Validator : AbstractValidator<TimeWindowStatus>
        {
            internal static Validator Instance { get; } = new();

            private Validator()
            {
                // IsInEnum rejects integer values that are not named members of
                // TimeWindowDeviceStatus, for example a number cast from JSON.
                RuleFor(s => s.Status)
                    .IsInEnum().WithName("Status");
            }
        }
    }
}
