/*
 * Holds a list of OEM update entities and flattens them for hashing: the OemUpdate type name, then
 * fifteen fields per entity in list order, matching the property order of OemUpdateSampleEntity.
 */
namespace EvteTo.UEM.DeviceSampling.Models.V2
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    [Serializable]
    public class OemUpdateListSample : InterrogatorTypedSample
    {
        /// <summary>
        /// The List of OEM Related info for patches
        /// </summary>
        public List<OemUpdateSampleEntity> OemUpdateSampleEntities { get; set; }

        /// <inheritdoc />
        public override SampleTypes SampleType => SampleTypes.OemUpdate;

        /// <inheritdoc />
        public override string GetSampleValueToComputeHash(StringBuilder stringBuilder)
        {
            stringBuilder.Append(this.SampleType);
            // A null list adds only the type name, the same text as an empty list.
            if (this.OemUpdateSampleEntities != null)
            {
                foreach (var entry in this.OemUpdateSampleEntities)
                {
                    // Each field is listed here by hand; a property added to OemUpdateSampleEntity
                    // is not part of the text until an Append for it is added.
                    stringBuilder.Append(entry.Level);
                    // InstalledDate and UpdateDate are DateTime? written through ToString, so a
                    // null adds nothing and a value follows the current culture.
                    stringBuilder.Append(entry.InstalledDate);
                    stringBuilder.Append(entry.Message);
                    stringBuilder.Append(entry.Type);
                    stringBuilder.Append(entry.Process);
                    stringBuilder.Append(entry.ReleaseID);
                    stringBuilder.Append(entry.Name);
                    stringBuilder.Append(entry.Version);
                    stringBuilder.Append(entry.Criticality);
                    stringBuilder.Append(entry.UpdateDate);
                    stringBuilder.Append(entry.UpdateType);
                    stringBuilder.Append(entry.Category);
                    stringBuilder.Append(entry.Framework);
                    stringBuilder.Append(entry.Reboot);
                    stringBuilder.Append(entry.Status);
                }
            }

            return stringBuilder.ToString();
        }
    }
}
