/*
 * Abstract base for typed device samples. Each subclass reports its SampleTypes value, which
 * InterrogatorCollection.AddInterdependentSample uses for grouping.
 */
using System;
using System.Collections.Generic;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public abstract class InterrogatorTypedSample : BaseSample
    {
        /// <summary>
        /// These four property names are handed to the BaseSample constructor; the one static set
        /// is shared by every instance.
        /// </summary>
        private static readonly HashSet<string> IgnoredProperties = new HashSet<string>
        {
            nameof(TransmitTime),
            nameof(SampleTime),
            nameof(HashCode),
            nameof(IsComparable)
        };

        protected InterrogatorTypedSample() : base(IgnoredProperties)
        {
        }

        public abstract SampleTypes SampleType { get; }
        public DateTime SampleTime { get; set; }
        public DateTime TransmitTime { get; set; }
        public virtual bool IsComparable { get; set; }
        public virtual string HashCode { get; set; }
    }
}
