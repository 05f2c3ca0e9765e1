/*
 * Round-trips each supported value type through the runtime VariantFactory into a variant and back
 * out through VariantReader's typed getter. It also compares two array payloads byte for byte
 * against fixed layouts. The factory and the reader must agree on every type, so adding a type
 * means adding a factory overload, a getter and a line here.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common;
using Xunit;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Tests
{
    public class VariantTests
    {
        [Fact]
        public void FactoryWritesAndReaderReadsEachValueType()
        {
            // Built with DateTimeKind.Utc so that the round-tripped value can be compared after
            // ToUniversalTime below.
            var when = new DateTime(2021, 6, 30, 12, 0, 0, DateTimeKind.Utc);
            var id = Guid.NewGuid();
            Assert.Equal(true, new VariantReader(VariantFactory.MakeVariantValue(true)).GetAsBool());
            Assert.Equal((sbyte)-5, new VariantReader(VariantFactory.MakeVariantValue((sbyte)-5)).GetAsSByte());
            // The values sit just outside the next smaller signed range: 200 over sbyte's 127,
            // 60000 over short's 32767, 4000000000 over int's 2147483647 and 18000000000000000000
            // over long's maximum. A getter that goes through the signed type of the same width
            // would fail.
            Assert.Equal((byte)200, new VariantReader(VariantFactory.MakeVariantValue((byte)200)).GetAsByte());
            Assert.Equal((short)-300, new VariantReader(VariantFactory.MakeVariantValue((short)-300)).GetAsInt16());
            Assert.Equal((ushort)60000, new VariantReader(VariantFactory.MakeVariantValue((ushort)60000)).GetAsUInt16());
            Assert.Equal(-70000, new VariantReader(VariantFactory.MakeVariantValue(-70000)).GetAsInt32());
            Assert.Equal(4000000000u, new VariantReader(VariantFactory.MakeVariantValue(4000000000u)).GetAsUInt32());
            Assert.Equal(-9000000000L, new VariantReader(VariantFactory.MakeVariantValue(-9000000000L)).GetAsInt64());
            Assert.Equal(18000000000000000000UL, new VariantReader(VariantFactory.MakeVariantValue(18000000000000000000UL)).GetAsUInt64());
            Assert.Equal(2.5f, new VariantReader(VariantFactory.MakeVariantValue(2.5f)).GetAsFloat());
            Assert.Equal(101325.0, new VariantReader(VariantFactory.MakeVariantValue(101325.0)).GetAsDouble());
            Assert.Equal("Pump 1 outlet", new VariantReader(VariantFactory.MakeVariantValue("Pump 1 outlet")).GetAsString());
            // DateTime equality compares ticks only, so converting to UTC lets the check pass
            // whether the reader gives the instant with a local or a universal kind.
            Assert.Equal(when, ((DateTime)new VariantReader(VariantFactory.MakeVariantValue(when)).GetAsDateTime()).ToUniversalTime());
            Assert.Equal(id, new VariantReader(VariantFactory.MakeVariantValue(id)).GetAsGuid());
            Assert.Equal(new[] { 1, -2, 3 }, new VariantReader(VariantFactory.MakeVariantValue(new[] { 1, -2, 3 })).GetAsInt32Array());
            Assert.Equal(new[] { 1.5, 2.5 }, new VariantReader(VariantFactory.MakeVariantValue(new[] { 1.5, 2.5 })).GetAsDoubleArray());
            Assert.Equal(new[] { "a", "bc" }, new VariantReader(VariantFactory.MakeVariantValue(new[] { "a", "bc" })).GetAsStringArray());
        }

        [Fact]
        public void BrowseFactoryPacksAByteArrayOneBytePerElement()
        {
            // This is the browse service's V1 factory, not the runtime one imported above. Its
            // payload must match the expected bytes exactly, header included.
            var variant = Services.Browse.V1.Common.VariantFactory.MakeVariantArray(new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 0, 0, 0, 3, 0, 0, 0, 1, 2, 3 }, variant.Payload);
        }

        [Fact]
        public void RuntimeFactoryPacksAStringArray()
        {
            var variant = VariantFactory.MakeVariantArray(new[] { "a" });
            Assert.Equal(new byte[] { 1, 0, 0, 0, 1, 0, 0, 0, (byte)'a', 0 }, variant.Payload);
        }
    }
}
