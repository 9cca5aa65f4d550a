using System;
using FluentValidation;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    /// <summary>
    /// One application installed on a device.
    /// </summary>
    [Serializable]
    public class ApplicationEntry
    {
        /// <summary>
        /// The identifier that SelectedAppIdentifier matches and the per-application hashes are
        /// keyed by.
        /// </summary>
        public string ApplicationIdentifier { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public long? Size { get; set; }

        internal sealed class Validator : AbstractValidator<ApplicationEntry>
        {
            private Validator()
            {
                // The identifier keys the per-application hashes, so it must be present.
                RuleFor(s => s.ApplicationIdentifier).NotEmpty().WithName(nameof(ApplicationIdentifier));
            }

            internal static Validator Instance { get; } = new Validator();
        }
    }
}
