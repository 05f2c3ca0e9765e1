/*
 * Checks that ParameterHelpers.UpdateParameterValue passes a value to a Bool parameter's
 * UpdateInstanceValueBeforeSolve.
 */
using Moq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    public class ParameterHelpersTests
    {
        [Fact]
        public void ABoolValueIsAppliedInABulkUpdate()
        {
            var parameter = new Mock<IParameterInstance>();
            parameter.Setup(p => p.LmParameterDataType).Returns(LmParameterDataType.Bool);
            // DefaultValue.Mock makes unset simulation members return mocks instead of null.
            var simulation = new Mock<ISimulationInternal> { DefaultValue = DefaultValue.Mock };

            ParameterHelpers.UpdateParameterValue("True", parameter.Object, null, simulation.Object);

            // The string is passed unchanged, with null for the last two arguments.
            parameter.Verify(p => p.UpdateInstanceValueBeforeSolve("True", simulation.Object, null, null));
        }
    }
}
