/*
 * Builds three CustomEnum values from the Browse V1 common types, packs them into a variant with
 * the runtime V2 VariantFactory and reads them back with VariantReader.GetAsEnumArray. Comparing
 * the OrdinalValue strings in order checks every element and its position.
 */
using System;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using Xunit;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Tests
{
    public class VariantTests
    {
        [Fact]
        public void EnumArrayVariantReadsBackEveryElement()
        {
            CustomEnum[] states = { new CustomEnum { ordinal = 0, OrdinalValue = "Stopped" }, new CustomEnum { ordinal = 1, OrdinalValue = "Running" }, new CustomEnum { ordinal = 2, OrdinalValue = "Tripped" } };

            CustomEnum[] read = (CustomEnum[])new Consumers.Runtime.V2.Common.VariantReader(Consumers.Runtime.V2.Common.VariantFactory.MakeVariantValue(states)).GetAsEnumArray();

            // Array.ConvertAll keeps the order, so a shuffled or shortened array fails the
            // comparison.
            Assert.Equal(new[] { "Stopped", "Running", "Tripped" }, Array.ConvertAll(read, e => e.OrdinalValue));
        }
    }
}
