/*
 * Holds a list of feedback entries and flattens it for hashing: the ManagedAppFeedback type name,
 * then each entry's FeedbackData followed by its Identifier, in list order.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    [Serializable]
    public class ManagedApplicationFeedbackSample : InterrogatorTypedSample
    {
        public List<FeedbackEntry> FeedbackEntries { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.ManagedAppFeedback;

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // A null list adds only the type name, the same text as an empty list.
            if (this.FeedbackEntries != null) { foreach (var entry in this.FeedbackEntries) { stringBuilder.Append(entry.FeedbackData); stringBuilder.Append(entry.Identifier); } }
            return stringBuilder.ToString();
        }
    }
}
