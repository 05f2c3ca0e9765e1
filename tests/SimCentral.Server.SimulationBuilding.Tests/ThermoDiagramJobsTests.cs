/*
 * Tests heat curves on a new simulation's main flowsheet, with the fluid type provider replaced by
 * a Moq mock. DefaultValue.Mock makes the mocked fluid type return further mocks rather than
 * nulls, so a calculation can run without a real fluid. One test reads the specification the heat
 * curve builds back through the solution engine's HeatCurves parser. The other checks the ending
 * temperature when the heat curve is based on a connection.
 */
using System.Linq;
using System.Xml.Linq;
using Moq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine.SolutionEngine;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    public class ThermoDiagramJobsTests : Session
    {
        [Fact]
        public void HeatCurveAsksTheSolverForItsIntervalSpacing()
        {
            var simulation = NewSimulation();
            var heatCurve = ((ISimulationInternal)simulation).MainIFlowsheet.AddHeatCurve("HC1");
            var fluid = new Mock<IFluidTypeProvider>();
            fluid.Setup(p => p.FluidType).Returns(new Mock<IFluidType> { DefaultValue = DefaultValue.Mock }.Object);
            heatCurve.FluidTypeProvider = fluid.Object;
            heatCurve.StartingTemperature = "300";
            heatCurve.EndingTemperature = "400";
            heatCurve.StartingPressure = "100";
            heatCurve.EndingPressure = "100";

            // Calculate writes the specification XML that is read back below.
            heatCurve.Calculate();

            // The heat curve's default spacing, equal enthalpy steps, as the solution engine's heat curve reads it.
            var spec = XElement.Parse(heatCurve.CachedSpecificationInXml);
            // The identity function passed to HeatCurves leaves the text unchanged, so only the
            // spec's own interval setting is checked.
            Assert.Equal(IntervalSpecificationType.EqualEnthalpy, new HeatCurves(t => t, spec).IntervalSpec);
        }

        [Fact]
        public void EndTemperatureFromAStartingConnectionThatIsGoneIsEmpty()
        {
            var simulation = NewSimulation();
            var heatCurve = ((ISimulationInternal)simulation).MainIFlowsheet.AddHeatCurve("HC1");
            var fluid = new Mock<IFluidTypeProvider>();
            fluid.Setup(p => p.FluidType).Returns(new Mock<IFluidType> { DefaultValue = DefaultValue.Mock }.Object);
            heatCurve.FluidTypeProvider = fluid.Object;
            // With a connection basis, temperatures come from the named starting connection, and
            // nothing named S1 has been added to this simulation.
            heatCurve.ConfigurationBasis = ConfigurationBasis.Connections;
            heatCurve.StartingConnectionName = "S1";

            Assert.Equal(string.Empty, heatCurve.EndingTemperature);
        }
    }
}
