using SimSci.SimCentral.Interfaces;
using Xunit;

namespace SimCentral.Server.Engineering.Stichlmair.Tests
{
    public class StichlmairEquationSetTests
    {
        /// <summary>
        /// The host's path: InitializeClass, CreateEquationSetType (the packing data is the library's own),
        /// CreateEquationSet.
        /// </summary>
        private static IExternalEquationSet CreateSet()
        {
            var main = Main.InitializeClass("dump.xml");
            Assert.Equal(Severity.None, main.CreateEquationSetType("Stichlmair", new string[0], out var type));
            Assert.Equal(Severity.None, type.CreateEquationSet("Column1", out var set));
            return set;
        }

        [Fact]
        public void TheDefaultPackingTypeGivesItsConstants()
        {
            var set = CreateSet();
            Assert.Equal(Severity.Error, set.Solve(new int[0]));

            // Montz B1-300: a = 300 m2/m3, eps = 0.97, C1 = 2, C2 = 3, C3 = 0.9.
            Assert.Equal(Severity.None, set.GetParameterValue(0, out var type));
            Assert.Equal(Severity.None, set.SetParameterValue(0, type));
            var values = new object[6];
            Assert.Equal(Severity.None, set.GetParameterValues(values));
            Assert.Equal(new object[] { "Montz B1 300 (300 m2/m3 - Structured)", 300.0, 0.97, 2.0, 3.0, 0.9 }, values);
        }

        [Fact]
        public void AnUnknownPackingTypeIsAnError()
        {
            var set = CreateSet();
            Assert.Equal(Severity.Error, set.SetParameterValue(0, "Montz B1 301"));
            Assert.Equal(Severity.Error, set.GetErrorInformation(out var message));
            Assert.Contains("Invalid correlation", message);
        }

        [Fact]
        public void AFreshSetHoldsTheDefaultPackingsConstants()
        {
            var set = CreateSet();
            var values = new object[6];
            Assert.Equal(Severity.None, set.GetParameterValues(values));
            Assert.Equal(new object[] { "Montz B1 300 (300 m2/m3 - Structured)", 300.0, 0.97, 2.0, 3.0, 0.9 }, values);
        }

        [Fact]
        public void AKnownPackingTypeAfterAnUnknownOneClearsTheError()
        {
            var set = CreateSet();
            Assert.Equal(Severity.Error, set.SetParameterValue(0, "Montz B1 301"));
            Assert.Equal(Severity.None, set.SetParameterValue(0, "Montz B1 300 (300 m2/m3 - Structured)"));
            Assert.Equal(Severity.None, set.GetErrorInformation(out _));
        }
    }
}
