/*
 * Checks that a token source built for a simulation whose IsClosing is true reports cancellation
 * immediately.
 */
using Moq;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    /// <summary>The token of a simulation's compiling or solving activity.</summary>
    public class ScCancellationTokenSourceTests
    {
        [Fact]
        public void AClosingSimulationCancelsItsActivity()
        {
            var simulation = new Mock<ISimulation>();
            simulation.Setup(s => s.IsClosing).Returns(true);

            Assert.True(new ScCancellationTokenSource(simulation.Object).IsCancellationRequested);
        }
    }
}
