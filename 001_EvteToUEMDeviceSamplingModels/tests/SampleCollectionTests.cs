/*
 * Tests SampleCollection against JSON files in a TestData folder beside the test binary. Reading a
 * V2 report rebuilds interdependent entries as their concrete types, and writing it out then
 * reading it again keeps the counts and values. Validation reports a missing count and device
 * type, undefined enum values, and duplicate or unnamed dynamic samples. Static lookups map sample
 * classes to their collection properties. Mapping a V1 upload carries over device and tenant
 * identity, device type and UDID.
 */
using System;
using System.IO;
using System.Linq;
using EvteTo.UEM.DeviceSampling.Models;
using EvteTo.UEM.DeviceSampling.Models.V1;
using EvteTo.UEM.DeviceSampling.Models.V2;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvteTo.UEM.DeviceSampling.Models.Tests
{
    public class SampleCollectionTests
    {
        /// <summary>
        /// AppContext.BaseDirectory is the test output folder, so the data files must be copied
        /// there with the build.
        /// </summary>
        private static string Data(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "TestData", name));

        private static SampleCollection ReadReport() => JsonConvert.DeserializeObject<SampleCollection>(Data("report-v2.json"));

        [Fact]
        public void ReadsV2ReportAndRebuildsInterdependentEntriesByType()
        {
            var collection = ReadReport();

            Assert.Equal("WINDOWS_DESKTOP", collection.DeviceType);
            Assert.Equal(2, collection.MemorySamples.Count);
            var bundle = Assert.Single(collection.InterdependentSamples);
            Assert.IsType<ApplicationListSample>(bundle.Entries[0]);
            Assert.Equal("p-1", Assert.IsType<ProfileListSample>(bundle.Entries[1]).PayloadUUID);
            Assert.Equal(SampleTypes.ApplicationListSamples | SampleTypes.ProfileListSamples, bundle.SampleType);
        }

        [Fact]
        public void WritesReportThatReadsBackTheSame()
        {
            var json = JsonConvert.SerializeObject(ReadReport());
            var again = JsonConvert.DeserializeObject<SampleCollection>(json);

            Assert.Contains("\"DeviceType\":\"WINDOWS_DESKTOP\"", json);
            // The written text has no Count property, yet the collection read back still counts 6
            // samples.
            Assert.DoesNotContain("\"Count\"", json);
            Assert.Equal(6, again.Count);
            Assert.Equal(2, again.InterdependentSamples[0].Entries.Count);
            Assert.Equal(new byte?[] { 80, 35 }, again.PowerSamplesV2!.Select(p => p.BatteryLifePercent));
        }

        [Fact]
        public void ValidatesCountDeviceTypeEnumsAndDynamicSamples()
        {
            Assert.True(ReadReport().Validate());
            Assert.Equal((true, null), ReadReport().TryValidate());

            // An empty collection breaks two rules at once, and the error text names both of them.
            var (isValid, error) = new SampleCollection().TryValidate();
            Assert.False(isValid);
            Assert.Contains("Count", error);
            Assert.Contains("Device Type", error);

            var badEnum = ReadReport();
            // 7 is cast to the enum without being a declared member, so Validate throws
            // InvalidOperationException with EventType in its message, where TryValidate would
            // return that message instead.
            badEnum.ApplicationEventSamples = new() { new ApplicationEventSample { EventType = (ApplicationEventType)7 } };
            Assert.Contains("EventType", Assert.Throws<InvalidOperationException>(() => badEnum.Validate()).Message);

            var duplicate = ReadReport();
            // The report data is expected to hold an equal entry already, so the list check
            // reports this one as not unique.
            duplicate.DynamicSamples.Add(new DynamicSample { Name = "battery", Value = "80" });
            Assert.Contains("unique", duplicate.TryValidate().error);

            var unnamed = ReadReport();
            unnamed.DynamicSamples[0].Name = "";
            Assert.False(unnamed.TryValidate().isValid);
        }

        [Fact]
        public void LooksUpSampleTypes()
        {
            var collection = ReadReport();

            Assert.Equal(nameof(SampleCollection.MemorySamples), SampleCollection.SampleCollectionMapping[typeof(MemorySample)].Name);
            // The lookup by name ignores case: "memorysample" finds MemorySample.
            Assert.True(SampleCollection.TryGetSampleType("memorysample", out var type));
            Assert.Equal(typeof(MemorySample), type);
            Assert.False(SampleCollection.TryGetSampleType("NoSuchSample", out _));
            // DynamicSample has no entry because it is not a BaseSample and is counted apart.
            Assert.False(SampleCollection.SampleCollectionMapping.ContainsKey(typeof(DynamicSample)));

            Assert.True(collection.CheckSample(typeof(PowerSample)));
            // CheckSample throws for a type outside the mapping, while TryCheckSample returns
            // false for the same type.
            Assert.Throws<InvalidOperationException>(() => collection.CheckSample(typeof(string)));
            Assert.False(collection.TryCheckSample(typeof(string)));

            Assert.True(collection.Any(typeof(MemorySample)));
            // PowerSample and PowerSampleV2 are separate kinds, and the report's power data sits
            // only under PowerSamplesV2.
            Assert.False(collection.Any(typeof(PowerSample)));
            Assert.True(collection.TryGetValue(typeof(MemorySample), out var memory));
            Assert.Equal(2, memory.Count);
            collection.PowerSamples = new();
            // An empty list counts as absent: TryGetValue gives false and null, and Count stays 6.
            Assert.False(collection.TryGetValue(typeof(PowerSample), out var power));
            Assert.Null(power);
            Assert.Equal(6, collection.Count);
        }

        [Fact]
        public void MapsV1UploadTakingIdentityFromFirstSample()
        {
            var collection = SampleCollectionV1ToV2Mapper.Instance.Map(JObject.Parse(Data("upload-v1.json")));

            Assert.Equal((byte)1, Assert.Single(collection.PowerSamples).ACLineStatus);
            Assert.Equal(Guid.Parse("7b4c1a0e-1d1c-4a5e-9f43-3b8a0d6f2c11"), collection.DeviceUuid);
            Assert.Equal(Guid.Parse("0c2b3f44-8a9e-4c55-9bb1-1d9a2e6f7a10"), collection.TenantUuid);
            Assert.Equal("AppleIos", collection.DeviceType);
            Assert.Equal("udid-1", collection.ReportedUdid);
            Assert.Null(collection.EnrollmentUserUuid);
            // A null upload maps to null rather than throwing.
            Assert.Null(SampleCollectionV1ToV2Mapper.Instance.Map(null));
        }
    }
}
