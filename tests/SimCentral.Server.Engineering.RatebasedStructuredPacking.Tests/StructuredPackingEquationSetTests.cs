using SimSci.SimCentral.Interfaces;
using Xunit;

namespace SimCentral.Server.Engineering.RatebasedStructuredPacking.Tests
{
    public class StructuredPackingEquationSetTests
    {
        /// <summary>
        /// The host's path: InitializeClass, CreateEquationSetType (the packing data is the library's own),
        /// CreateEquationSet.
        /// </summary>
        private static IExternalEquationSet CreateSet()
        {
            var main = Main.InitializeClass("dump.xml");
            Assert.Equal(Severity.None, main.CreateEquationSetType("StructuredPacking", new string[0], out var type));
            Assert.Equal(Severity.None, type.CreateEquationSet("Column1", out var set));
            return set;
        }

        [Fact]
        public void APackingTypeGivesItsGeometryUnderTheParameterNames()
        {
            var set = CreateSet();
            Assert.Equal(Severity.Error, set.Solve(new int[0]));

            // Mellapak 250Y: 250 m2/m3 = 76.2 ft2/ft3, crimp height 11.9 mm, base 24.1 mm, side 17 mm (in ft),
            // void fraction 0.95, 45 degrees.
            Assert.Equal(Severity.None, set.SetParameterValue(0, "Sulzer Mellapack 250Y (250 m2/m3 - Structured)"));
            var values = new object[7];
            Assert.Equal(Severity.None, set.GetParameterValues(values));
            var expected = new object[] { "Sulzer Mellapack 250Y (250 m2/m3 - Structured)", 76.2, 0.039042, 0.079068, 0.055774, 0.95, 45.0 };
            Assert.Equal(expected, values);
            Assert.Equal("ifpCurvUnitHcFT", set.ParameterNames[2]);
            Assert.Equal("ifpCurvUnitEpsFT", set.ParameterNames[5]);
        }

        [Fact]
        public void AnUnknownPackingTypeIsAnError()
        {
            var set = CreateSet();
            Assert.Equal(Severity.Error, set.SetParameterValue(0, "Sulzer Mellapack 251Y"));
            Assert.Equal(Severity.Error, set.GetErrorInformation(out var message));
            Assert.Contains("Invalid correlation", message);
        }

        [Fact]
        public void AFreshSetHoldsTheInitialPackingsGeometry()
        {
            var set = CreateSet();
            var values = new object[7];
            Assert.Equal(Severity.None, set.GetParameterValues(values));
            Assert.Equal(new object[] { "Sulzer Mellapack 250Y P (250 m2/m3 - Structured)", 76.2, 0.039042, 0.079068, 0.055774, 0.85, 45.0 }, values);
        }

        [Fact]
        public void AKnownPackingTypeAfterAnUnknownOneClearsTheError()
        {
            var set = CreateSet();
            Assert.Equal(Severity.Error, set.SetParameterValue(0, "Sulzer Mellapack 251Y"));
            Assert.Equal(Severity.None, set.SetParameterValue(0, "Sulzer Mellapack 250Y (250 m2/m3 - Structured)"));
            Assert.Equal(Severity.None, set.GetErrorInformation(out _));
        }
    }
}
