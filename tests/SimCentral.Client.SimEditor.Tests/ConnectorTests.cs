/*
 * Builds client-side models, ports and canvas view models directly, then checks how connector view
 * models find their end nodes and ports, and how the connection plug-in turns a finished draw into
 * a server create. Test classes that register ServerFactory share the "ServerFactory" collection,
 * so xUnit does not run them in parallel.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.SimEditor.ViewModel.Service;
using Syncfusion.UI.Xaml.Diagram;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    [Collection("ServerFactory")]
    public class ConnectorTests
    {
        [Fact]
        public void ConnectorEndFollowsThePortTheModelNames()
        {
            // A model with no flowsheet: following ports needs no server.
            var pump = new Model(null, "Pump1");
            // The "ParentCanvas" graphical object is the one the connector's FromReference names
            // below, and the node wraps it.
            var pumpCanvas = new GraphicalObject(pump, "ParentCanvas");
            pump.GraphicalObjects.Add(pumpCanvas);
            // Two ports, so the connector can be moved from Out to Out2.
            pump.PortInstances.Add(new PortInstance(pump, "Out"));
            pump.PortInstances.Add(new PortInstance(pump, "Out2"));
            var node = new ModelReferenceViewModel(pumpCanvas, null, null, null, null);

            // FromPort names the model and then the port; "<ToPath>" matches no node given, so
            // TargetNode stays null.
            var stream = new ConnectorInstance(null, "S1") { FromPort = "Pump1.Out", ToPort = "<ToPath>" };
            stream.GraphicalObjects.Add(new ConnectorGraphicalObject(stream, "ParentCanvas") { FromReference = "ParentCanvas" });
            // The node array is the only set of candidates the connector can resolve its ends
            // from.
            var connector = new SimConnectorViewModel(stream, new INode[] { node }, null, null, null, null);

            Assert.Same(node, connector.SourceNode);
            Assert.Equal("Pump1.Out", connector.SourcePort.ID);
            Assert.Null(connector.TargetNode);

            // Changing the instance alone updates SourcePort, without making the view model again.
            stream.FromPort = "Pump1.Out2";
            Assert.Equal("Pump1.Out2", connector.SourcePort.ID);

            // "Pump9" matches no node, so both the source node and the source port are cleared.
            stream.FromPort = "Pump9.Out";
            Assert.Null(connector.SourceNode);
            Assert.Null(connector.SourcePort);
        }

        /// <summary>
        /// A connector drawn on the canvas from a port of one model to a port of another, as the diagram hands it to
        /// the connection plug-in (ObjectDrawnCommand, Completed): created on the server between the two ports, and
        /// taken off the canvas until the server's connector comes (whose ItemAddedCommand the plug-in takes too).
        /// </summary>
        [Fact]
        public void AConnectorDrawnBetweenTwoPortsIsCreatedOnTheServer()
        {
            // Holds the last unit of work sent.
            UnitOfWorkMsg sent = null;
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            var access = new Mock<IClientDataAccess>();
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(w => sent = w).Returns(Task.CompletedTask);
            // The registration is static, which is why this class shares the "ServerFactory"
            // collection.
            ServerFactory.Register(access.Object, model.Object);
            var flowsheet = new Flowsheet(new Simulation("Sim1", 7, model.Object), "Main");
            // Each call makes its own model on the flowsheet, with a "ParentCanvas" graphical
            // object and one port, and wraps the port in a port view model over a node for that
            // object.
            IPort PortOf(string modelName, string portName)
            {
                var owner = new Model(flowsheet, modelName);
                var canvas = new GraphicalObject(owner, "ParentCanvas");
                owner.GraphicalObjects.Add(canvas);
                var port = new PortInstance(owner, portName);
                owner.PortInstances.Add(port);
                return new SimPortViewModel(port, new ModelReferenceViewModel(canvas, null, null, null, null));
            }

            var (from, to) = (PortOf("Pump1", "Out"), PortOf("Valve1", "In"));
            // The drawn connector's ends are the two port view models and their nodes, reached
            // through the INodePort cast.
            var drawn = Mock.Of<IConnector>(c => c.SourcePort == from && c.SourceNode == ((INodePort)from).Node && c.TargetPort == to && c.TargetNode == ((INodePort)to).Node);
            var editor = new Mock<ISimulationEditorDiagramViewModel>();
            editor.SetupGet(e => e.Flowsheet).Returns(flowsheet);
            // The drawn connector sits in the editor's collection, so the test can see it taken
            // out.
            editor.SetupGet(e => e.Connectors).Returns(new ObservableRangeCollection<IConnector> { drawn });
            var manager = new ConnectionManager(new DiagramConnectorUtilities());
            manager.Initialize(null, editor.Object);

            // A draw still in the Dragging state sends nothing; only Completed does.
            manager.ObjectDrawnCommand.Execute(new ObjectDrawnEventArgs { Item = drawn, State = DragState.Dragging });
            Assert.Null(sent);
            manager.ObjectDrawnCommand.Execute(new ObjectDrawnEventArgs { Item = drawn, State = DragState.Completed });

            // Exactly one new item is sent; its FromPort and ToPort are model name and port name
            // joined by a dot.
            var created = Assert.Single(sent.NewItems).Strings;
            Assert.Equal(("Connector", "Pump1.Out", "Valve1.In"), (created["Implementation"], created["FromPort"], created["ToPort"]));
            // The drawn connector is gone after the send.
            Assert.Empty(editor.Object.Connectors);
            // The plug-in takes the pump's node being added; the test only needs this to run
            // without throwing.
            manager.ItemAddedCommand.Execute(((INodePort)from).Node);
        }

        /// <summary>
        /// A finished draw the utilities give no connector info for (from a port whose type has a connection model
        /// configured) creates nothing and only takes the drawn connector off the canvas.
        /// </summary>
        [Fact]
        public void AConnectorDrawnWithoutConnectorInfoIsOnlyTakenOffTheCanvas()
        {
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            var access = new Mock<IClientDataAccess>();
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Returns(Task.CompletedTask);
            ServerFactory.Register(access.Object, model.Object);
            var simulation = new Simulation("Sim1", 7, model.Object);
            // A connection model configured for port name "Fluid", with "Pipe" as its configured
            // model.
            simulation.ConnectionModels.Add(new ConnectionModelConfiguration(simulation, "Fluid", "ConnectionModel") { PortName = "Fluid", ConfiguredModel = "Pipe" });
            var pump = new Model(new Flowsheet(simulation, "Main"), "Pump1");
            var canvas = new GraphicalObject(pump, "ParentCanvas");
            pump.GraphicalObjects.Add(canvas);
            var port = new PortInstance(pump, "Out") { FullModelType = "Sim:Sim1.Models.Fluid" };
            pump.PortInstances.Add(port);
            IPort from = new SimPortViewModel(port, new ModelReferenceViewModel(canvas, null, null, null, null));
            var drawn = Mock.Of<IConnector>(c => c.SourcePort == from);
            var editor = new Mock<ISimulationEditorDiagramViewModel>();
            editor.SetupGet(e => e.Connectors).Returns(new ObservableRangeCollection<IConnector> { drawn });
            // A mock with no setups, so every call on the utilities returns Moq's default value.
            var manager = new ConnectionManager(Mock.Of<IDiagramConnectorUtilities>());
            manager.Initialize(null, editor.Object);

            manager.ObjectDrawnCommand.Execute(new ObjectDrawnEventArgs { Item = drawn, State = DragState.Completed });

            Assert.Empty(editor.Object.Connectors);
            // Flowsheet is never read, which shows nothing was built for the server.
            editor.VerifyGet(e => e.Flowsheet, Times.Never());
        }
    }
}
