/*
 * Tests InterrogatorCollection. Adding samples fills one typed list per sample type and leaves the
 * other lists null. Enumerating yields only the filled lists, and the JSON output has no
 * "MemorySamples" key. Application and profile lists go into a single InterdependentSample whose
 * type combines both flags, and its hash text is that type followed by each entry's own text once.
 */
using System.Linq;
using System.Text;
using EvteTo.UEM.DeviceSampling.Models.V2;
using Newtonsoft.Json;
using Xunit;

namespace EvteTo.UEM.DeviceSampling.Models.Tests
{
    public class InterrogatorCollectionTests
    {
        [Fact]
        public void BuildsOutgoingReportAndEnumeratesItsLists()
        {
            var collection = new InterrogatorCollection { DeviceType = "WindowsDesktop" };
            collection.Add(new MemorySample { TotalPhysicalMemory = 1 });
            // AddRange puts both samples into one list, so Count, summed over the lists, reaches
            // 3.
            collection.AddRange(new[] { new SystemSampleV2(), new SystemSampleV2() });

            Assert.Single(collection.MemorySamples);
            Assert.Equal(2, collection.SystemSamplesV2.Count);
            Assert.Null(collection.PowerSamples);
            Assert.Equal(3, collection.Count);

            var lists = collection.ToList();
            // Only the two filled lists are enumerated, holding one and two samples.
            Assert.Equal(new[] { 1, 2 }, lists.Select(l => l.Count).OrderBy(c => c));
            Assert.All(lists.SelectMany(l => l), Assert.NotNull);

            var json = JsonConvert.SerializeObject(collection);
            Assert.Contains("\"SystemSamples.2\":[", json);
            Assert.DoesNotContain("\"MemorySamples\"", json);
        }

        [Fact]
        public void BundlesPolicyEngineListsIntoOneInterdependentSample()
        {
            var collection = new InterrogatorCollection();

            Assert.True(collection.AddInterdependentSample(new ApplicationListSample()));
            Assert.True(collection.AddInterdependentSample(new ProfileListSample()));
            // A memory sample is not one of the bundled kinds, so it is refused and left out of
            // the bundle.
            Assert.False(collection.AddInterdependentSample(new MemorySample()));

            var bundle = Assert.Single(collection.InterdependentSamples);
            Assert.Equal(2, bundle.Entries.Count);
            Assert.Equal(SampleTypes.ApplicationListSamples | SampleTypes.ProfileListSamples, bundle.SampleType);
            // A bundled list is not also stored in its own typed list.
            Assert.Null(collection.ApplicationListSamples);
        }

        [Fact]
        public void InterdependentHashHoldsEachEntryOnce()
        {
            var application = new ApplicationListSample();
            var profile = new ProfileListSample { PayloadUUID = "p-1" };
            var bundle = new InterdependentSample().Add(application).Add(profile);

            var expected = bundle.SampleType + application.GetSampleValueToComputeHash(new StringBuilder())
                + profile.GetSampleValueToComputeHash(new StringBuilder());
            Assert.Equal(expected, bundle.GetSampleValueToComputeHash(new StringBuilder()));
        }
    }
}
