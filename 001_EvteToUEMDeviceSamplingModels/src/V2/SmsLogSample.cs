/*
 * Wraps a list of SMS log entries and flattens them into hash text. Its validator applies the
 * entry validator to each item whenever the list is present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text;
using FluentValidation;
using Newtonsoft.Json;
using EvteTo.UEM.DeviceSampling.Models.V2;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class SmsLogSample : InterrogatorTypedSample
    {
        public List<SmsLogEntry> Entries { get; set; }

        public override SampleTypes SampleType
        {
            get { return SampleTypes.SMSLogSamples; }
        }

        /// <summary>
        /// Appends the sample type, then twelve fields per entry in list order with no separators.
        /// SMSTime is appended through DateTime's ToString, so the text depends on the current
        /// culture's date format. A null IsRoaming appends nothing, while IsRead always appends
        /// True or False.
        /// </summary>
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            if (Entries != null)
            {
                foreach (var val in this.Entries)
                {
                    stringBuilder.Append(val.SMSTime);
                    stringBuilder.Append(val.SMSDirection);
                    stringBuilder.Append(val.PhoneNumber);
                    stringBuilder.Append(val.ContactName);
                    stringBuilder.Append(val.MessageBody);
                    stringBuilder.Append(val.MessageRelayServiceCentre);
                    stringBuilder.Append(val.ISOCountryCode);
                    stringBuilder.Append(val.NetworkCarrierName);
                    stringBuilder.Append(val.MNC);
                    stringBuilder.Append(val.MCC);
                    stringBuilder.Append(val.IsRoaming);
                    stringBuilder.Append(val.IsRead);
                }
            }
            return stringBuilder.ToString();
        }

        internal sealed class Validator : AbstractValidator<SmsLogSample>
        {
            Validator()
            {
                // A null list passes validation because the When condition skips the rule.
                RuleForEach(s => s.Entries).SetValidator(SmsLogEntry.Validator.Instance).When(s => s.Entries != null);
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
