/*
 * Holds one call from a device's call log; it has no hash method of its own, because CallLogSample
 * appends these fields itself in this declaration order.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2 {
    using System;
    using FluentValidation;
    
    
    [System.SerializableAttribute()]
    public class CallLogEntry {
        
        public System.DateTime CallStart { get; set; }
        
        /// <summary>
        /// Null means no duration was given; when hashed it adds nothing, while 0 adds "0".
        /// </summary>
        public Nullable<ushort> CallDurationInMinutes { get; set; }
        
        public CallDirectionType CallDirection { get; set; }
        
        public CallAnsweredStateType CallAnsweredState { get; set; }
        
        public CallEndStateType CallEndState { get; set; }
        
        public CallConnectionStateType CallConnectionState { get; set; }
        
        /// <summary>
        /// Non-nullable, like CallMCC and CallMNC, so an unset value still adds "0" to the hash
        /// text.
        /// </summary>
        public uint CallRoamingStateID { get; set; }
        
        public string CallStatus { get; set; }
        
        public string PhoneNumber { get; set; }
        
        public string ContactName { get; set; }
        
        public string ISOCountryCode { get; set; }
        
        public string CallNumberType { get; set; }
        
        public string CallCarrierName { get; set; }
        
        public int CallMCC { get; set; }
        
        public int CallMNC { get; set; }
        
        /// <summary>
        /// Both nullable flags add nothing when null and "True" or "False" otherwise.
        /// </summary>
        public System.Nullable<bool> CallSecurityEnabled { get; set; }
        
        public System.Nullable<bool> IsVoiceRoaming { get; set; }
        
        /// <summary>
        /// Checks only that the four enum properties hold defined members; string and numeric
        /// fields go unchecked.
        /// </summary>
        internal sealed class Validator : AbstractValidator<CallLogEntry> {
            
            private Validator() {
                RuleFor(s => s.CallDirection).IsInEnum();
                RuleFor(s => s.CallAnsweredState).IsInEnum();
                RuleFor(s => s.CallEndState).IsInEnum();
                RuleFor(s => s.CallConnectionState).IsInEnum();
            }
            
            /// <summary>
            /// Built once; CallLogSample's validator reuses this instance for every entry in its
            /// list.
            /// </summary>
            internal static Validator Instance {
                get;
            } = new Validator();
        }
    }

}
