/*
 * Wires a real ZoomAndPanManager to a canvas mock whose zoom command is itself a mock. The group
 * reaches the plug-in through the layout's selected simulation, its selected flowsheet and
 * GetPlugin. The test then checks the ribbon group's zoom commands and the plug-in's pan switch.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Messaging;
using Moq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.Ribbon;
using SimCentral.Client.SimEditor.ViewModel.Service;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.MenuBar;
using Syncfusion.UI.Xaml.Diagram;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// The ribbon's canvas group over the selected simulation's flowsheet: its tools reach the canvas through the
    /// flowsheet's zoom and pan plug-in.
    /// </summary>
    public class CanvasGroupTests
    {
        [Fact]
        public void ZoomToolsZoomTheSelectedFlowsheetsCanvasAndPanIsItsTool()
        {
            var model = new Mock<IClientDataModel>();
            var commands = new Mock<IGraphCommands>();
            var zoom = new Mock<System.Windows.Input.ICommand>();
            commands.SetupGet(c => c.Zoom).Returns(zoom.Object);
            var canvas = new Mock<ISimCanvas>();
            canvas.SetupGet(c => c.Info.Commands).Returns(commands.Object);
            // Tool keeps whatever the plug-in writes, starting at None.
            canvas.SetupProperty(c => c.Tool, Tool.None);
            var plugin = new ZoomAndPanManager(model.Object);
            // The plug-in is tied to the canvas before any command runs; the second argument is
            // null here.
            plugin.Initialize(canvas.Object, null);
            // Mock.Of's specification makes GetPlugin<IZoomAndPan>() return the real plug-in.
            var flowsheet = Mock.Of<ISimulationEditorViewModel>(f => f.GetPlugin<IZoomAndPan>() == plugin);
            var layout = new Mock<IMainLayoutViewModel>();
            layout.SetupGet(l => l.ClientDataModel).Returns(model.Object);
            layout.SetupGet(l => l.SelectedSimViewModel).Returns(Mock.Of<ISimulationViewModel>(s => s.SelectedFlowsheetViewModel == flowsheet));
            var group = new CanvasGroupViewModel(layout.Object,
                new PreferencesViewModel(null, Mock.Of<IMessageBus>(), model.Object, null, null, Mock.Of<IExperimentalFeatures>()));

            group.ZoomInCommand.Execute(null);
            group.ZoomResetCommand.Execute(null);

            // Zoom in is expected to pass ZoomIn with a factor of 0.2; reset passes ZoomTo 1.
            zoom.Verify(z => z.Execute(It.Is<ZoomPositionParameter>(p => p.ZoomCommand == ZoomCommand.ZoomIn && p.ZoomFactor == 0.2)));
            zoom.Verify(z => z.Execute(It.Is<ZoomPositionParameter>(p => p.ZoomTo == 1)));
            // Turning pan on sets the canvas tool to ZoomPan and writes true to the model's
            // IsTogglePanEnabled; turning it off puts the tool back to None.
            plugin.IsPanEnabled = true;
            Assert.Equal(Tool.ZoomPan, canvas.Object.Tool);
            model.VerifySet(m => m.IsTogglePanEnabled = true);
            plugin.IsPanEnabled = false;
            Assert.Equal(Tool.None, canvas.Object.Tool);
        }
    }
}
