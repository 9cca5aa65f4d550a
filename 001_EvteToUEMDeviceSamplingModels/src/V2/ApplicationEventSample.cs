/*
 * Holds one event that an application reported. Its hash text is the sample type, identifier,
 * event name, event type, value type and value, appended in that order. Its validator checks only
 * that both enum fields hold declared members.
 */
using System;
using System.Text;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// An event that an application reported, with its typed value.
    /// </summary>
    [Serializable]
    public class ApplicationEventSample : InterrogatorTypedSample
    {
        public override SampleTypes SampleType => SampleTypes.ApplicationEvent;

        public string ApplicationIdentifier { get; set; }

        public string EventName { get; set; }

        public ApplicationEventType EventType { get; set; }

        public ApplicationEventValueType ValueType { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Fields are appended with no separator and a null string adds nothing, so only their
        /// joined text counts; "ab" then "c" hashes the same as "a" then "bc".
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            stringBuilder.Append(ApplicationIdentifier);
            stringBuilder.Append(EventName);
            stringBuilder.Append(EventType);
            stringBuilder.Append(ValueType);
            stringBuilder.Append(Value);
            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<ApplicationEventSample>
        {
            private Validator()
            {
                // IsInEnum rejects a cast number that is not a declared member, such as
                // (ApplicationEventType)7, and the failure is reported under the name EventType.
                RuleFor(s => s.EventType).IsInEnum().WithName(nameof(EventType));
                RuleFor(s => s.ValueType).IsInEnum().WithName(nameof(ValueType));
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
