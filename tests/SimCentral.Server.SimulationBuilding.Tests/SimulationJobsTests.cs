using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    public class SimulationJobsTests : Session
    {
        [Fact]
        public void SimulationIsCreatedFromTemplate()
        {
            var simulation = NewSimulation();

            Assert.Equal("ada", simulation.Creator);
            Assert.Equal(new[] { "process" }, ((ISimulationInternal)simulation).AssociatedLibraryNames.ToArray());
            Assert.Same(simulation, Manager.FindSimulation(simulation.Name));
            Assert.Equal("process.Stream", simulation.ConnectionModels.Single().ConfiguredModel);
        }
    }
}
