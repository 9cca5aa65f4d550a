/*
 * Describes one drive's BitLocker state together with its key protectors and supplies a validator
 * for it. Unlike the sample classes it builds no hash text. Its Validator checks that each of the
 * five enum properties holds a defined member, then passes each key protector to KeyProtector's
 * own shared validator.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2 {
    using FluentValidation;
    using System.Collections.Generic;

    public class BitlockerDriveDetail {
        
        public string VolumeIdentifier { get; set; }
        
        public string DriveLetter { get; set; }
        
        public string VolumeName { get; set; }
        
        public VolumeType VolumeType { get; set; }
        
        public long SizeInBytes { get; set; }
        
        public string BitlockerVersion { get; set; }
        
        public ConversionStatus ConversionStatus { get; set; }
        
        public decimal PercentageEncrypted { get; set; }
        
        public EncryptionMethod EncryptionMethod { get; set; }
        
        public bool ProtectionStatus { get; set; }
        
        public int NumRebootsRemaining { get; set; }
        
        public bool LockStatus { get; set; }
        
        public string IdentificationField { get; set; }
        
        public bool AutoUnlock { get; set; }
        
        public bool IsActive { get; set; }
        
        public DellDdpeStatus DellDdpeStatus { get; set; }
        
        public SuspendedStatus SuspendedStatus { get; set; }
        
        public string ProfileUniqueKey { get; set; }
        
        /// <summary>
        /// May be null; the validator then skips the per-item rule instead of failing.
        /// </summary>
        public ICollection<KeyProtector> KeyProtectors { get; set; }
        
        internal sealed class Validator : AbstractValidator<BitlockerDriveDetail> {
            
            private Validator() {
                // These enums are non-nullable, so an unset property holds 0 and passes only if 0
                // is a defined member of that enum.
                RuleFor(s => s.DellDdpeStatus).IsInEnum();
                RuleFor(s => s.EncryptionMethod).IsInEnum();
                RuleFor(s => s.ConversionStatus).IsInEnum();
                RuleFor(s => s.VolumeType).IsInEnum();
                RuleFor(s => s.SuspendedStatus).IsInEnum();
                // Each protector is checked by the shared KeyProtector validator, and its failures
                // are reported under this drive's KeyProtectors items.
                RuleForEach(s => s.KeyProtectors).SetValidator(KeyProtector.Validator.Instance).When(s => (s.KeyProtectors != null));
            }
            
            /// <summary>
            /// Built once when first used; the private constructor leaves this as the only
            /// instance.
            /// </summary>
            internal static Validator Instance {
                get;
            } = new Validator();
        }
    }

}
