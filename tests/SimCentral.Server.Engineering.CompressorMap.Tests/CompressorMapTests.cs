using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using SimSci.SimCentral.Interfaces;
using Xunit;

namespace SimCentral.Server.Engineering.CompressorMap.Tests
{
    public class CompressorMapTests
    {
        static CompressorMapTests()
        {
            // The server composes its parts once; the plug-in finds the curve type factory there.
            MefBootstrap.TryInitialize(new[] { typeof(CurveTypeFactory).Assembly });
        }

        /// <summary>
        /// Head (kJ/kg) and efficiency against flow (m3/h) at 3000 and 4000 rpm, the lower speed
        /// line by the fan laws from the upper one: head 80 - 5e-6 Q^2 and efficiency
        /// 0.82 - 1.2e-7 (Q - 2000)^2 at 4000 rpm.
        /// </summary>
        private const string Map =
            "<Curve xmlns='http://ZaldeLin.Com/NextGenSim/Schema2.0.0'><Type>Map</Type><Independent><Name>Flow</Name></Independent>" +
            "<Dependents><Dependent><Name>Head</Name><Interpolation>Spline</Interpolation></Dependent>" +
            "<Dependent><Name>Efficiency</Name><Interpolation>Spline</Interpolation></Dependent></Dependents>" +
            "<Parameters><Parameter><Name>Speed</Name></Parameter></Parameters>" +
            "<CurveSets><CurveSet><Name>N3000</Name><Parameter Name='Speed'>3000</Parameter></CurveSet>" +
            "<CurveSet><Name>N4000</Name><Parameter Name='Speed'>4000</Parameter></CurveSet></CurveSets><Tables>" +
            "<Table><CurveSet>N3000</CurveSet><Dependent>Head</Dependent><Data>750,42.1875;1125,38.671875;1500,33.75;1875,27.421875;2250,19.6875</Data></Table>" +
            "<Table><CurveSet>N4000</CurveSet><Dependent>Head</Dependent><Data>1000,75;1500,68.75;2000,60;2500,48.75;3000,35</Data></Table>" +
            "<Table><CurveSet>N3000</CurveSet><Dependent>Efficiency</Dependent><Data>750,0.7;1125,0.79;1500,0.82;1875,0.79;2250,0.7</Data></Table>" +
            "<Table><CurveSet>N4000</CurveSet><Dependent>Efficiency</Dependent><Data>1000,0.7;1500,0.79;2000,0.82;2500,0.79;3000,0.7</Data></Table>" +
            "</Tables></Curve>";

        /// <summary>The 4000 rpm line of <see cref="Map"/> alone, with no speed parameter.</summary>
        private const string OneLine =
            "<Curve xmlns='http://ZaldeLin.Com/NextGenSim/Schema2.0.0'><Type>Map</Type><Independent><Name>Flow</Name></Independent>" +
            "<Dependents><Dependent><Name>Head</Name><Interpolation>Spline</Interpolation></Dependent>" +
            "<Dependent><Name>Efficiency</Name><Interpolation>Spline</Interpolation></Dependent></Dependents>" +
            "<Parameters></Parameters><CurveSets><CurveSet><Name>N4000</Name></CurveSet></CurveSets><Tables>" +
            "<Table><CurveSet>N4000</CurveSet><Dependent>Head</Dependent><Data>1000,75;1500,68.75;2000,60;2500,48.75;3000,35</Data></Table>" +
            "<Table><CurveSet>N4000</CurveSet><Dependent>Efficiency</Dependent><Data>1000,0.7;1500,0.79;2000,0.82;2500,0.79;3000,0.7</Data></Table>" +
            "</Tables></Curve>";

        [Fact]
        public void TheMapGivesHeadAndEfficiencyAtAFlowAndSpeed()
        {
            var main = Main.InitializeClass("dump.xml");
            Assert.Equal(Severity.None, main.CreateEquationSetType("CompressorMap", new[] { "Config=" + Map }, out var type));
            Assert.Equal(Severity.None, type.CreateEquationSet("K1", out var set));
            Assert.Equal(new[] { "Flow", "Speed", "SuctionPressure", "Head", "Efficiency" }, set.VariableNames);

            double[] Read(double flow, double speed)
            {
                var values = new[] { flow, speed, 1.0, 0.0, 0.0 };
                set.SetAllVariableValues(values);
                Assert.True(set.CanSolve(new[] { 0, 1, 2 }));
                Assert.Equal(Severity.None, set.Solve(new[] { 0, 1, 2 }));
                set.GetAllVariableValues(values);
                return values.Skip(3).ToArray();
            }

            // On the 4000 rpm line the map gives the line's own points.
            Assert.Equal(new[] { 68.75, 0.79 }, Read(1500, 4000), new Close(1e-3));
            Assert.Equal(new[] { 60.0, 0.82 }, Read(2000, 4000), new Close(1e-3));

            // At 3500 rpm the point lies between the speed lines, near the fan-law value (50 kJ/kg).
            var head = Read(1500, 3500)[0];
            Assert.InRange(head, 48.0, 52.0);

            // The head equation's residual is zero at the solution; its flow derivative is the
            // slope there (by the fan laws -1e-5 Q), it rises with speed, and is -1 in Head.
            Assert.Equal(Severity.None, set.GetEquationResidual(0, out var residual, true));
            Assert.Equal(0.0, residual, 9);
            var derivatives = new double[4];
            Assert.Equal(Severity.None, set.GetEquationDerivatives(0, derivatives));
            Assert.InRange(derivatives[0], -0.0165, -0.0135);
            Assert.True(derivatives[1] > 0);
            Assert.Equal(-1.0, derivatives[3]);
        }

        [Theory]
        [InlineData("Revision=0")]
        [InlineData("Revision=1")]
        public void AConfigWithoutACurveIsALoadError(string revision)
        {
            var main = Main.InitializeClass("dump.xml");
            Assert.Equal(Severity.Error, main.CreateEquationSetType("CompressorMap", new[] { revision, "Config=<Curves xmlns='http://ZaldeLin.Com/NextGenSim/Schema2.0.0'/>" }, out _));
            Assert.Equal(Severity.Error, main.GetErrorInformation(out var message));
            Assert.Contains("Error trying to read curve data", message);
        }

        [Theory]
        [InlineData("Revision=0", "SpeedRef=3600 rpm")]
        [InlineData("Revision=1", "SpeedRef=3600 rpm")]
        [InlineData("Revision=1", "GeomRef=1 m")]
        public void AReferenceThatIsNotANumberKeepsItsDefault(string revision, string reference)
        {
            // Without parametric variables the one speed line is keyed by the reference speed (and
            // geometry); a zero there would be reported as a bad parametric variable.
            var main = Main.InitializeClass("dump.xml");
            Assert.Equal(Severity.None, main.CreateEquationSetType("CompressorMap", new[] { revision, reference, "Config=" + OneLine }, out _));
        }

        private sealed class Close : System.Collections.Generic.IEqualityComparer<double>
        {
            private readonly double tolerance;

            public Close(double tolerance) => this.tolerance = tolerance;

            public bool Equals(double x, double y) => System.Math.Abs(x - y) <= tolerance * System.Math.Max(1.0, System.Math.Abs(y));

            public int GetHashCode(double obj) => 0;
        }
    }
}
