namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using FluentValidation;

    /// <summary>
    /// A managed media item on a device, such as a book.
    /// </summary>
    [Serializable]
    public class ManagedMediaEntry
    {
        /// <summary>
        /// The ITunesStoreId for media
        /// </summary>
        public int? ItunesStoreId { get; set; }

        /// <summary>
        /// The status of the media
        /// </summary>
        public ManagedStatus State { get; set; }

        /// <summary>
        /// The persistent id of the media
        /// </summary>
        public string PersistentId { get; set; }

        /// <summary>
        /// The media kind
        /// </summary>
        public MediaKind Kind { get; set; }

        /// <summary>
        /// The media version
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// The media author
        /// </summary>
        public string Author { get; set; }

        /// <summary>
        /// Title of the media
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Indicates whether the media has a configuration file in the cache folder i.e. managed media command does not have media configuration ID
        /// </summary>
        public bool? HasConfiguration { get; set; }
        /// <summary>
        /// Shared single instance. The media list validator uses it for each entry.
        /// </summary>
        internal sealed class Validator : AbstractValidator<ManagedMediaEntry>
        {
            static Validator()
            {
                Instance = new Validator();
            }
            private Validator()
            {
                // Only State is range-checked. Kind is not validated, so an undefined MediaKind
                // value still passes.
                RuleFor(s => s.State)
                    .IsInEnum()
                    .WithName(nameof(State));
            }

            internal static Validator Instance { get; }
        }
    }
}
