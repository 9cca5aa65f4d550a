/*
 * Tests the schema records. Each property of a logical type, such as a Guid, Version, date, IP
 * address or flag, has a Serialized twin that holds the wire form, and these tests set one side
 * and read the other. A theory wraps a Baseline in an EventProtocol envelope in JSON and in
 * PROTOBUF and reads it back. A last test checks the refusals for a payload without an alias, an
 * unknown schema name and an undefined format.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using EvteTo.UEM.SchemaRegistry.V1.Device;
using Driver = EvteTo.UEM.SchemaRegistry.V1.Edi.Driver;
using EvteTo.UEM.SchemaRegistry.V1.Uem;
using Xunit;
using Format = EvteTo.UEM.SchemaRegistry.V1.Uem.EventProtocol.SupportedPayloadFormat;

namespace EvteTo.UEM.SchemaRegistry.Tests
{
    public class EventRecordTests
    {
        private static readonly PayloadFormatSerializerFactory Factory = new PayloadFormatSerializerFactory();

        private static Baseline NewBaseline() => new Baseline
        {
            Uuid = Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e"),
            ComplianceLevel = 2,
            NonCompliantPolicies = new() { new() { PolicyUuid = Guid.Parse("7c9e6679-7425-40de-944b-e07fc1f90ae7") } },
        };

        [Fact]
        public void LogicalTypeViewsReadAndWriteTheSerializedValues()
        {
            Assert.Equal(Guid.Empty, new Baseline().Uuid);
            Assert.Equal("0f8fad5b-d9cb-469f-a165-70867728950e", NewBaseline().SerializedUuid);

            var driver = new Driver { Version = new Version(1, 2, 3), Date = DateTimeOffset.FromUnixTimeSeconds(1700000000), Signed = 1 };
            Assert.Equal("1.2.3", driver.SerializedVersion);
            // The date goes to the wire as Unix seconds, here 1700000000.
            Assert.Equal(1700000000, driver.SerializedDate);
            // Signed is an integer view over a boolean wire value: 1 serializes as true.
            Assert.True(driver.SerializedSigned);
            Assert.Equal(1, driver.Signed);
            // Text that is not a version gives new Version(), that is 0.0, instead of an
            // exception.
            Assert.Equal(new Version(), new Driver { SerializedVersion = "not a version" }.Version);

            var adapter = new V1.Device.NetworkAdapter { CurrentIpAddress = IPAddress.Parse("10.0.0.7") };
            Assert.Equal("10.0.0.7", adapter.SerializedCurrentIpAddress);

            var envelope = new EventProtocol { TimeStamp = new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero) };
            // The timestamp is written in round-trip form with seven fractional digits and Z for
            // UTC, and parsing that text gives back the same value.
            Assert.Equal("2026-01-02T03:04:05.0000000Z", envelope.SerializedTimeStamp);
            Assert.Equal(envelope.TimeStamp, new EventProtocol { SerializedTimeStamp = envelope.SerializedTimeStamp }.TimeStamp);
            // An envelope with no timestamp set reads as DateTimeOffset.MinValue.
            Assert.Equal(DateTimeOffset.MinValue, new EventProtocol().TimeStamp);
        }

        [Theory]
        [InlineData(Format.JSON)]
        [InlineData(Format.PROTOBUF)]
        public async Task WrapsPayloadInEnvelopeAndReadsItBack(Format format)
        {
            var envelope = new EventProtocol { PayloadFormat = format };

            await envelope.SetPayloadAsync(NewBaseline(), Factory);
            var back = Assert.IsType<Baseline>(await envelope.GetPayloadAsync(Factory));

            // The same schema name is expected for both formats, so it does not depend on the
            // format.
            Assert.Equal("device.baseline", envelope.PayloadSchemaName);
            Assert.Equal(NewBaseline().Uuid, back.Uuid);
            Assert.Equal(2, back.ComplianceLevel);
            Assert.Equal(NewBaseline().NonCompliantPolicies[0].PolicyUuid, Assert.Single(back.NonCompliantPolicies).PolicyUuid);
        }

        [Fact]
        public async Task RefusesPayloadWithoutAliasAndUnknownAliasOrFormat()
        {
            // A plain string carries no alias, so SetPayloadAsync refuses it with
            // ArgumentException.
            await Assert.ThrowsAsync<ArgumentException>(() => new EventProtocol().SetPayloadAsync("plain text", Factory));
            Assert.Throws<ArgumentException>(() => Factory.GetDeserialize("device.nothing", Format.JSON));
            // 9 is not a defined format, so lookups in both directions throw
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Factory.GetSerialize<Baseline>((Format)9));
            Assert.Throws<ArgumentOutOfRangeException>(() => Factory.GetDeserialize("device.baseline", (Format)9));
        }
    }
}
