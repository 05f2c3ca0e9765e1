using SimSci.SimCentral.Interfaces;
using Xunit;

namespace SimCentral.Server.Engineering.RatebasedRandomPacking.Tests
{
    public class RandomPackingEquationSetTests
    {
        /// <summary>
        /// The host's path: InitializeClass, CreateEquationSetType (the packing data is the library's own),
        /// CreateEquationSet.
        /// </summary>
        private static IExternalEquationSet CreateSet()
        {
            var main = Main.InitializeClass("dump.xml");
            Assert.Equal(Severity.OK, main.CreateEquationSetType("RandomPacking", new string[0], out var type));
            Assert.Equal(Severity.OK, type.CreateEquationSet("Column1", out var set));
            return set;
        }

        [Fact]
        public void APackingTypeGivesItsOndaData()
        {
            var set = CreateSet();
            Assert.Equal(new[] { "Type", "dp", "ap", "eps", "sigmaC" }, set.ParameterNames);
            Assert.Equal(0, set.EquationCount);
            Assert.Equal(Severity.Error, set.Solve(new int[0]));

            // The default type, Montz B1-300: dp = 4 eps / ap = 4 x 0.97 / 300, void fraction 0.97, metal critical
            // surface tension 0.075 N/m.
            Assert.Equal(Severity.OK, set.SetParameterValue(0, "Montz B1 300 (300 m2/m3 - Structured)"));
            var values = new object[5];
            Assert.Equal(Severity.OK, set.GetParameterValues(values));
            Assert.Equal(new object[] { "Montz B1 300 (300 m2/m3 - Structured)", 0.012933, 300.0, 0.97, 0.075 }, values);
        }

        [Fact]
        public void AnUnknownPackingTypeIsAnError()
        {
            var set = CreateSet();
            Assert.Equal(Severity.Error, set.SetParameterValue(0, "Pall Ring 26mm Metal"));
            Assert.Equal(Severity.Error, set.GetErrorInformation(out var message));
            Assert.Contains("Invalid correlation", message);
        }

        [Fact]
        public void AFreshSetHoldsTheDefaultPackingsData()
        {
            var set = CreateSet();
            var values = new object[5];
            Assert.Equal(Severity.OK, set.GetParameterValues(values));
            Assert.Equal(new object[] { "Montz B1 300 (300 m2/m3 - Structured)", 0.012933, 300.0, 0.97, 0.075 }, values);
        }

        [Fact]
        public void AKnownPackingTypeAfterAnUnknownOneClearsTheError()
        {
            var set = CreateSet();
            Assert.Equal(Severity.Error, set.SetParameterValue(0, "Pall Ring 26mm Metal"));
            Assert.Equal(Severity.OK, set.SetParameterValue(0, "Pall Ring 25mm Metal (223.5 m2/m3 - Random)"));
            Assert.Equal(Severity.OK, set.GetErrorInformation(out _));
        }
    }
}
