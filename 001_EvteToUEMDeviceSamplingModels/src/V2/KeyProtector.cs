namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using FluentValidation;

    /// <summary>
    /// A key protector on an encrypted volume. Only its type is validated.
    /// </summary>
    public class KeyProtector
    {
        /// <summary>
        /// The bit lockerProvider generated key protector id
        /// </summary>
        public string KeyProtectorId { get; set; }

        /// <summary>
        /// The list of key protector types
        /// </summary>
        public KeyProtectorType KeyProtectorType { get; set; }

        /// <summary>
        /// The unique password used to unlock the encrypted volume.
        /// </summary>
        public string RecoveryKey { get; set; }
        /// <summary>
        /// A single shared validator, built once in the static constructor and reached through
        /// Instance. The private constructor stops any other instances from being made.
        /// </summary>
        internal sealed class Validator : AbstractValidator<KeyProtector>
        {
            static Validator()
            {
                Instance = new Validator();
            }
            private Validator()
            {
                // Rejects values outside the defined members of the enum, for example a number the
                // device sent that has no matching member.
                RuleFor(s => s.KeyProtectorType)
                    .IsInEnum()
                    .WithName(nameof(KeyProtectorType));
            }

            internal static Validator Instance { get; }
        }
    }
}
