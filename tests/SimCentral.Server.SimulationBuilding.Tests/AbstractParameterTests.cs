/*
 * Checks that RenameDefaultValue replaces a leading old simulation name in the parameter's
 * InstanceValue and leaves a value without that prefix unchanged.
 */
using Moq;
using NewCode.Parameters;
using SimCentral.Server.LibraryManagement.Interfaces;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    public class AbstractParameterTests
    {
        [Theory]
        [InlineData("Old.Water", "New.Water")]
        [InlineData("Water", "Water")]
        public void RenamedSimulationRenamesTheDefaultThatStartsWithItsName(string value, string renamed)
        {
            // SetupProperty lets the rename write InstanceValue back so it can be read afterwards.
            var type = new Mock<IParameter>().SetupProperty(t => t.InstanceValue, value);

            new ModelTypeParameter(null, null, type.Object).RenameDefaultValue("Old", "New");

            Assert.Equal(renamed, type.Object.InstanceValue);
        }
    }
}
