/*
 * Holds a device's restriction settings, both global ones and ones grouped under profile entries,
 * and turns them into hash text. The sample type comes first, then each global restriction's name,
 * type and value. Then each profile's key follows, along with its own restrictions in the same
 * three-field form.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    [Serializable]
    public class RestrictionEntry
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Value { get; set; }
    }

    [Serializable]
    public class RestrictionsSample : InterrogatorTypedSample
    {
        public List<RestrictionEntry> GlobalRestrictions { get; set; }
        public List<ProfileEntry> ProfileRestrictions { get; set; }

        public override SampleTypes SampleType { get { return SampleTypes.Restrictions; } }

        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(SampleType);
            // A null list adds nothing, so it gives the same text as an empty list.
            if (GlobalRestrictions != null)
            {
                foreach (var entry in GlobalRestrictions)
                {
                    stringBuilder.Append(entry.Name);
                    stringBuilder.Append(entry.Type);
                    stringBuilder.Append(entry.Value);
                }
            }
            if (ProfileRestrictions != null)
            {
                foreach (var profile in ProfileRestrictions)
                {
                    // The key is appended even when the profile's Restrictions is null, so such a
                    // profile still changes the text.
                    stringBuilder.Append(profile.Key);
                    if (profile.Restrictions != null)
                    {
                        foreach (var entry in profile.Restrictions)
                        {
                            stringBuilder.Append(entry.Name);
                            stringBuilder.Append(entry.Type);
                            stringBuilder.Append(entry.Value);
                        }
                    }
                }
            }
            return stringBuilder.ToString();
        }
    }
}
