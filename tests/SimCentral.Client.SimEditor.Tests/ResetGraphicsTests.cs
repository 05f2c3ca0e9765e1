/*
 * Uses real data-model objects to check the reset-to-default menu: a simulation, a flowsheet, a
 * model with its ParentCanvas graphical object, a node, its label and a connector. Nothing is
 * offered while size and label position match their defaults. Once the width grows from 40 to 80
 * and the label moves, the menu lists the label reset and then the size reset. Running both moves
 * the label back, sending its Offset in one unit of work through the registered data access. It
 * also restores the width and queues the graphical object on the node's server writer.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using Syncfusion.UI.Xaml.Diagram;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// Shares the ServerFactory collection with the other tests that call ServerFactory.Register,
    /// so xUnit does not run them in parallel while each registers its own data access.
    /// </summary>
    [Collection("ServerFactory")]
    public class ResetGraphicsTests
    {
        [Fact]
        public void ResizedNodeAndMovedLabelAreOfferedTheirResetsAndGoBackToTheirDefaults()
        {
            UnitOfWorkMsg sent = null;
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            var access = new Mock<IClientDataAccess>();
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(w => sent = w).Returns(Task.CompletedTask);
            ServerFactory.Register(access.Object, model.Object);
            var pump = new Model(new Flowsheet(new Simulation("Sim1", 7, model.Object), "Main"), "Pump1");
            var pumpCanvas = new GraphicalObject(pump, "ParentCanvas") { DefaultWidth = 40, DefaultHeight = 30, Width = 40, Height = 30 };
            pump.GraphicalObjects.Add(pumpCanvas);
            var writer = new Mock<IServerWriter>();
            var node = new ModelReferenceViewModel(pumpCanvas, writer.Object, null, null, null);
            var label = new SimElementLabelViewModel(pumpCanvas, null, null);
            node.Annotations = new ObservableCollection<IAnnotation> { label };
            var stream = new ConnectorInstance(null, "S1") { FromPort = "Pump1.Out", ToPort = "<ToPath>" };
            stream.GraphicalObjects.Add(new ConnectorGraphicalObject(stream, "ParentCanvas") { FromReference = "ParentCanvas" });
            var connector = new SimConnectorViewModel(stream, new INode[] { node }, null, null, null, null);
            var editor = new Mock<ISimulationEditorDiagramViewModel>();
            editor.Setup(e => e.GetSelectedNodes()).Returns(new IBaseViewModel[] { node });
            editor.Setup(e => e.GetSelectedConnectors()).Returns(new IBaseViewModel[] { connector });
            editor.Setup(e => e.GetPlugin<ISimEditorCacheMenu>()).Returns(new SimEditorCacheMenu());
            editor.SetupGet(e => e.Flowsheet).Returns(Mock.Of<IFlowsheet>());
            var strategy = new ResetGraphicsToDefaultStrategy();
            strategy.Initialize(null, editor.Object);

            Assert.Null(strategy.GetMenuConfiguration(MenuType.Model));

            pumpCanvas.Width = 80;
            label.Offset = new Point(0.2, 1);
            // The list is read after the width and offset change, and its order is fixed: index 0
            // is the label reset and index 1 the size reset.
            var reset = strategy.GetMenuConfiguration(MenuType.Model).Single().Items.Cast<IMenuItem>().ToList();
            Assert.Equal(new[] { SimEditorResources.ResetLabelPosition, SimEditorResources.ResetSize }, reset.Select(i => i.Content));
            reset[0].Command.Execute(null);
            reset[1].Command.Execute(null);

            Assert.False(label.IsPositionChanged());
            // The label's reset offset is sent as the string 0.5,1, as the only dirty item of the
            // recorded unit of work.
            Assert.Equal("0.5,1", Assert.Single(sent.DirtyItems).Strings["Offset"]);
            Assert.Equal(40, pumpCanvas.Width);
            writer.Verify(w => w.QueueModelForGraphicalChange(pumpCanvas));
        }
    }
}
