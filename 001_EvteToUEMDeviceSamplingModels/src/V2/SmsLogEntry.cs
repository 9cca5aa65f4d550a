/*
 * Holds one SMS log record (time, direction, counterpart, body, carrier details and read state)
 * plus a validator shared through a static instance.
 */
using System;
using System.ComponentModel.DataAnnotations;

using FluentValidation;
using Newtonsoft.Json;
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class SmsLogEntry
	{
        public DateTime SMSTime { get; set; }

        public SmsDirectionType SMSDirection { get; set; }

        public string PhoneNumber { get; set; }

        public string ContactName { get; set; }

        public string MessageBody { get; set; }

        public string MessageRelayServiceCentre { get; set; }

        public string ISOCountryCode { get; set; }

        public string NetworkCarrierName { get; set; }

        /// <summary>
        /// Non-nullable, so an unreported code reads as 0.
        /// </summary>
        public int MNC { get; set; }

        public int MCC { get; set; }

        public bool? IsRoaming { get; set; }

        public bool IsRead { get; set; }

        internal sealed class Validator : AbstractValidator<SmsLogEntry>
        {
            Validator()
            {
                // Only the direction is checked: a number outside SmsDirectionType's defined
                // members fails and is reported under the name SMSDirection.
                RuleFor(s => s.SMSDirection).IsInEnum().WithName(nameof(SMSDirection));
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
