/*
 * Tests parameter rows over mocks whose unset members return mocks: a ParameterViewModel stores
 * the first value entered on a parameter with none, and a ParameterElementViewModelBase sends a
 * fluid type to the server for an element with no GUI value.
 */
using System.Collections.ObjectModel;
using Moq;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Parameters;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// A parameter's row in the inspector grid, its value as the user enters it.
    /// </summary>
    public class ParametersTests
    {
        [Fact]
        public void AParameterWithNoValueYetTakesTheFirstOneEntered()
        {
            // DefaultValue.Mock gives the row mock objects, not nulls, for any member it reads
            // that isn't set up.
            var parameter = new Mock<IParameter> { DefaultValue = DefaultValue.Mock };
            // SetupProperty makes Value keep what the row writes, so the assert reads it back.
            parameter.SetupProperty(p => p.Value);
            parameter.SetupGet(p => p.ServerParameterType).Returns("String");
            var row = new ParameterViewModel(parameter.Object, Mock.Of<IClientDataModel>(), Mock.Of<IMonitoringService>());

            row.Value = "Feed";
            Assert.Equal("Feed", parameter.Object.Value);
        }

        [Fact]
        public void AFluidTypeIsSetOnAnElementWithNoValueYet()
        {
            var element = new Mock<IParameterElement> { DefaultValue = DefaultValue.Mock };
            element.SetupGet(e => e.GuiValue).Returns(null);
            // Owner is itself a mock from DefaultValue.Mock, and Mock.Get reaches it to set the
            // parameter type.
            Mock.Get(element.Object.Owner).SetupGet(o => o.ServerParameterType).Returns("Fluid Type");
            var row = new ParameterElementViewModelBase(element.Object, Mock.Of<IClientDataModel>());

            row.ExecuteSetFluidOrCurveType("Water");
            element.Verify(e => e.SendValueToServer("Water"));
        }
    }
}
