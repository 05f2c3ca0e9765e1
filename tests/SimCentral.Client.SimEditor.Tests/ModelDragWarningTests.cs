using Moq;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.Service.DragDrop;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// Dragging a model whose library warns in the current mode names the modes the model is
    /// meant for; the drop handlers hand in the dragged model's and the flowsheet's owners.
    /// </summary>
    public class ModelDragWarningTests
    {
        [Theory]
        [InlineData(false, "This model is available in Fluid Flow and Dynamics modes only.")]
        [InlineData(true, "This model is available in Dynamics mode only.")]
        public void WarningInProcessModeNamesTheOtherModesTheModelIsFor(bool fluidFlowWarns, string expected)
        {
            var modes = Mock.Of<IModesForModelDragDropWarning>(m => m.Process && m.FluidFlow == fluidFlowWarns && !m.Dynamics);
            ISimObject library = Mock.Of<ILibrary>(l => l.ModelDragDropWarningModes == modes);
            ISimObject simulation = Mock.Of<ISimulation>(s => s.CurrentSimulationMode == CommonConstants.SimulationMode.Process);

            Assert.Equal(expected, ModelDragWarningHelper.GetModelWarningTooltipOnDrag(library, simulation));
        }
    }
}
