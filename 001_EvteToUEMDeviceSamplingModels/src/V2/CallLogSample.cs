/*
 * Wraps a list of call log entries as one sample. The hash text is the sample type followed by
 * each entry's seventeen fields, entry by entry in list order, so reordering the list changes the
 * text. The validator runs CallLogEntry's shared validator on every entry.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2 {
    using FluentValidation;
    using System;
    using System.Collections.Generic;
    using System.Text;
    

    [Serializable()]
    public class CallLogSample : InterrogatorTypedSample {
        
        public List<CallLogEntry> Entries { get; set; }
        
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder) {
            stringBuilder.Append(SampleType);
            // A null list still yields the type name alone, which is the same text an empty list
            // gives.
            if ((Entries == null)) {
                return stringBuilder.ToString();
            }
            foreach (var entry in Entries) {
                // Fields are written without separators in CallLogEntry's declaration order; a
                // field added to CallLogEntry is not hashed until a line is added here.
                stringBuilder.Append(entry.CallStart);
                stringBuilder.Append(entry.CallDurationInMinutes);
                stringBuilder.Append(entry.CallDirection);
                stringBuilder.Append(entry.CallAnsweredState);
                stringBuilder.Append(entry.CallEndState);
                stringBuilder.Append(entry.CallConnectionState);
                stringBuilder.Append(entry.CallRoamingStateID);
                stringBuilder.Append(entry.CallStatus);
                stringBuilder.Append(entry.PhoneNumber);
                stringBuilder.Append(entry.ContactName);
                stringBuilder.Append(entry.ISOCountryCode);
                stringBuilder.Append(entry.CallNumberType);
                stringBuilder.Append(entry.CallCarrierName);
                stringBuilder.Append(entry.CallMCC);
                stringBuilder.Append(entry.CallMNC);
                stringBuilder.Append(entry.CallSecurityEnabled);
                stringBuilder.Append(entry.IsVoiceRoaming);
            }
            return stringBuilder.ToString();
        }
        
        public override SampleTypes SampleType => SampleTypes.CallLogSamples;
        
        internal sealed class Validator : AbstractValidator<CallLogSample> {
            private Validator() {
                // The When clause skips the rule for a null list, so a sample without entries
                // passes validation.
                RuleForEach(s => s.Entries).SetValidator(CallLogEntry.Validator.Instance).When(s => (s.Entries != null));
            }
            
            /// <summary>
            /// Built once when first used; the private constructor makes this the only instance.
            /// </summary>
            internal static Validator Instance {
                get;
            } = new Validator();
        }
    }
}
