using System;
using EvteTo.Hub.SfdAgent.Common;
using EvteTo.Hub.SfdAgent.Common.Converters;
using EvteTo.Hub.SfdAgent.Converters;
using Xunit;

namespace EvteTo.Hub.SfdAgent.Tests
{
    public class CommonTests
    {
        [Fact]
        public void GuidsConvertToAndFromText()
        {
            var id = Guid.Parse("0f8fad5b-d9cb-469f-a165-70867728950e");
            Assert.Equal("{0F8FAD5B-D9CB-469F-A165-70867728950E}", id.AsString());
            Assert.Equal("0F8FAD5B-D9CB-469F-A165-70867728950E", id.AsString(false));
            Assert.Equal(id, "{0F8FAD5B-D9CB-469F-A165-70867728950E}".FromString());
            Assert.Equal(Guid.Empty, ((string)null).FromString());
            Assert.Throws<FormatException>(() => "not a guid".FromString());

            var parsed = Guid.Empty;
            Assert.False("x".FromString(ref parsed));
            Assert.True(id.AsString().FromString(ref parsed));
            Assert.Equal(id, parsed);

            var slot = id.ToPredictableHashCode(24);
            Assert.InRange(slot, 0, 23);
            Assert.Equal(slot, Guid.Parse(id.ToString()).ToPredictableHashCode(24));
        }

        [Fact]
        public void ConvertersParseBytesAndVersions()
        {
            Assert.True(ByteConverter.FromHexString("0aFF10", out var bytes));
            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10 }, bytes);
            Assert.Equal("0AFF10", ByteConverter.ToHexString(bytes));
            Assert.False(ByteConverter.FromHexString("abc", out _));
            Assert.False(ByteConverter.FromHexString("zz", out _));

            byte[] decoded = null;
            Assert.True(ByteConverter.FromBase64("AQID", ref decoded));
            Assert.Equal(new byte[] { 1, 2, 3 }, decoded);
            Assert.False(ByteConverter.FromBase64("***", ref decoded));

            Assert.True(VersionConverter.TryParse("10.0.19041", out var version));
            Assert.True(version > new Version(9, 1));
            Assert.False(VersionConverter.TryParse("abc", out _));
            Assert.False(VersionConverter.TryParse(null, out _));
        }
    }
}
