/*
 * Turns a V1 JSON object into a V2 SampleCollection. The object is first bound directly, then
 * identity fields are filled from the first record of the first non-empty sample list that the
 * collection reports having. A private constructor and the static Instance give one shared mapper.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using EvteTo.UEM.DeviceSampling.Models.V2;

namespace EvteTo.UEM.DeviceSampling.Models.V1
{
    public class SampleCollectionV1ToV2Mapper
    {
        private SampleCollectionV1ToV2Mapper()
        {
        }

        public SampleCollection Map(JObject model)
        {
            // A null input gives null, not an empty collection.
            if (model is null)
            {
                return null;
            }

            var sampleCollection = model.ToObject<SampleCollection>();
            foreach (var type in SampleCollection.SampleCollectionMapping)
            {
                if (!sampleCollection.Any(type.Key))
                {
                    continue;
                }

                // The type's Name is used as the JSON property to read for that sample kind.
                var tJson = model[type.Value.Name] as JArray;
                if (!(tJson is null) && tJson.Count > 0)
                {
                    // The identity fields come from this one element, so the array must hold at
                    // least one JSON object or First throws.
                    var firstElement = tJson.OfType<JObject>().First();

                    sampleCollection.EnrollmentUserUuid = firstElement["EnrollmentUserUuid"]?.ToObject<Guid>();
                    // DeviceUuid and TenantUuid fall back to Guid.Empty when the key is absent,
                    // while the other identity fields stay null.
                    sampleCollection.DeviceUuid = firstElement["DeviceUuid"]?.ToObject<Guid>() ?? Guid.Empty;
                    sampleCollection.DeviceType = firstElement["DeviceType"]?.ToObject<string>();
                    sampleCollection.OrganizationGroupUuid = firstElement["OrganizationGroupUuid"]?.ToObject<Guid>();
                    sampleCollection.ReportedUdid = firstElement["ReportedUdid"]?.ToObject<string>();
                    sampleCollection.TenantUuid = firstElement["TenantUuid"]?.ToObject<Guid>() ?? Guid.Empty;
                    // The loop stops after the first populated list, so later lists never
                    // overwrite these fields.
                    break;
                }
            }

            return sampleCollection;
        }

        public static SampleCollectionV1ToV2Mapper Instance { get; } = new SampleCollectionV1ToV2Mapper();
    }
}
