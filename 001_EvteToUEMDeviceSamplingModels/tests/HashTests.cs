/*
 * Checks that device samples hash the text of their content and not their metadata. Each test
 * builds one or two samples, then compares either the text that GetSampleValueToComputeHash
 * produces or the hash that GetComputedHash returns. The application-list test also passes a
 * dictionary by ref and reads back the hash of each entry, keyed by application identifier.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using EvteTo.UEM.DeviceSampling.Models.V2;
using EvteTo.UEM.DeviceSampling.Models.V2.Workflow;
using Xunit;

namespace EvteTo.UEM.DeviceSampling.Models.Tests
{
    public class HashTests
    {
        [Fact]
        public void HashesTheSampleTextWithoutMetadata()
        {
            // SampleTime is set only on the first sample. Equal hashes on the next lines therefore
            // show that the timestamp stays out of the hash, while the differing
            // TotalPhysicalMemory shows that the value goes in.
            var sample = new MemorySample { TotalPhysicalMemory = 8, SampleTime = DateTime.UtcNow };
            var same = new MemorySample { TotalPhysicalMemory = 8 };
            var text = sample.GetSampleValueToComputeHash(new StringBuilder());

            // The expected value is SHA-256 over the UTF-8 bytes of the hash text, so
            // GetComputedHash must hash exactly that encoding of GetSampleValueToComputeHash's
            // output.
            Assert.Equal(SHA256.HashData(Encoding.UTF8.GetBytes(text)), sample.GetComputedHash(SHA256.Create(), null));
            Assert.Equal(sample.GetComputedHash(SHA256.Create(), null), same.GetComputedHash(SHA256.Create(), null));
            Assert.NotEqual(sample.GetComputedHash(SHA256.Create(), null), new MemorySample { TotalPhysicalMemory = 9 }.GetComputedHash(SHA256.Create(), null));
        }

        [Fact]
        public void HashesEachApplicationEntry()
        {
            var sample = new SelectiveApplicationListSample
            {
                AppGroupType = ApplicationGroupTypes.Whitelist,
                ApplicationEntries = new() { new() { ApplicationIdentifier = "a", Version = "1" }, new() { ApplicationIdentifier = "b" } },
            };
            // The dictionary starts as null and is read after the call, so the call itself has to
            // supply it.
            Dictionary<string, string> hashes = null;

            var hash = sample.GetComputedHash(SHA256.Create(), null, ref hashes);

            Assert.Equal(new[] { "a", "b" }, hashes.Keys);
            Assert.NotEqual(hashes["a"], hashes["b"]);
            // Only the group type changes here, so a different whole-sample hash shows that the
            // group type is hashed along with the entries.
            sample.AppGroupType = ApplicationGroupTypes.Blacklist;
            Assert.NotEqual(hash, sample.GetComputedHash(SHA256.Create(), null, ref hashes));
        }

        [Fact]
        public void ProfileHashCoversSignerCertificateList()
        {
            var profile = new ProfileListSample { SignerCertificateList = new() { new() { Thumbprint = "AB12" } } };

            Assert.Contains("AB12", profile.GetSampleValueToComputeHash(new StringBuilder()));
        }

        [Fact]
        public void HashCoversSensorValueAndWorkflowOperation()
        {
            // These local factories build samples that differ in a single nested field, so
            // differing hash text proves that field is read.
            static SensorListSample Sensor(string value) => new() { Sensors = new() { new() { Name = "t", Value = new() { Name = "t", Value = value } } } };
            static WorkflowStatusMessageSample Workflow(string operation) => new() { WorkflowStatuses = new() { new() { Status = "done", Operation = operation } } };

            Assert.NotEqual(Sensor("21").GetSampleValueToComputeHash(new StringBuilder()), Sensor("35").GetSampleValueToComputeHash(new StringBuilder()));
            Assert.NotEqual(Workflow("install").GetSampleValueToComputeHash(new StringBuilder()), Workflow("remove").GetSampleValueToComputeHash(new StringBuilder()));
        }
    }
}
