namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using FluentValidation;

    /// <summary>
    /// A device interrogator sample class for OSUpdateSample
    /// </summary>
    [Serializable]
    public class OsUpdateSampleEntry
    {
        /// <summary>
        /// Gets or sets the UpdateIdentifier property.
        /// </summary>
        public string UpdateIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the UpdateRevisionNumber property.
        /// </summary>
        public int UpdateRevisionNumber { get; set; }

        /// <summary>
        /// Gets or sets the updateClassificationGuid property.
        /// </summary>
        public string UpdateClassificationGuid { get; set; }

        /// <summary>
        /// Gets or sets the UpdateStatus property.
        /// </summary>
        public UpdateStatus UpdateStatus { get; set; }

        /// <summary>
        /// Gets or sets the ApprovalDetails property.
        /// </summary>
        public ApprovalDetails ApprovalDetails { get; set; }

        /// <summary>
        /// Gets or sets the InstallFailureDetails property.
        /// </summary>
        public InstallFailureDetails InstallFailureDetails { get; set; }

        /// <summary>
        /// Shared singleton applied to each OSUpdateSample entry.
        /// </summary>
        internal sealed class Validator : AbstractValidator<OsUpdateSampleEntry>
        {
            internal static Validator Instance { get; } = new Validator();

            private Validator()
            {
                // Only UpdateStatus is validated. It must be a defined UpdateStatus member. The
                // strings and details objects are not checked.
                this.RuleFor(s => s.UpdateStatus).IsInEnum().WithName(nameof(OsUpdateSampleEntry.UpdateStatus));
            }
        }
    }
}
