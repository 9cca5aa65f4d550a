namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using FluentValidation;

    /// <summary>
    /// One managed app on a device, with its management state.
    /// </summary>
    [Serializable]
    public class ManagedApplicationEntry
    {
        /// <summary>
        /// The bundle identifier.
        /// </summary>
        public string BundleIdentifier { get; set; }

        /// <summary>
        /// The redemption code assigned to the user when assigning the device. This will only be returned if not used i.e. the value is only returned for the app assignments that have not been processed.
        /// </summary>
        public string UnusedRedemptionCode { get; set; }

        /// <summary>
        /// App management flag of the item (PreventBackup=1, RemoveApp=2, RemoveConfig=4)
        /// </summary>
        public int Flags { get; set; }

        /// <summary>
        /// The status of the application.
        /// </summary>
        public ManagedStatus Status { get; set; }

        /// <summary>
        /// Indicates whether the application has a feedback file in the cache folder i.e. that has been submitted but not yet processed
        /// </summary>
        public bool? HasFeedback { get; set; }

        /// <summary>
        /// Indicates whether the application has a configuration file in the cache folder i.e. has not been submitted or is in-transit
        /// </summary>
        public bool? HasConfiguration { get; set; }

        /// <summary>
        /// Shared single instance. The list sample's validator uses it for each entry.
        /// </summary>
        internal sealed class Validator : AbstractValidator<ManagedApplicationEntry>
        {
            static Validator()
            {
                Instance = new Validator();
            }
            private Validator()
            {
                // Only Status is checked. Flags and the identifier strings are accepted as they
                // are.
                RuleFor(s => s.Status)
                    .IsInEnum()
                    .WithName(nameof(Status));
            }

            internal static Validator Instance { get; }
        }
    }
}
