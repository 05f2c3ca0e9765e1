/*
 * Builds four connectors on a real flowsheet and hands them to two routing differs from the
 * factory. Each connector has a stored bend point of (10, 20) and a first-segment bend that the
 * diagram placed, sometimes elsewhere. The Canvas differ sends only automatically routed
 * connectors whose points changed, and skips those passed in as excluded. The Server differ sends
 * every automatically routed connector, changed or not. Each send lands in the sent list as one
 * unit of work named for its connector.
 */
using System.Collections.Generic;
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
using SimCentral.Client.SimEditor.Helpers;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel;
using Syncfusion.UI.Xaml.Diagram;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// After a change on the canvas (and when the document is synchronized), the routing differ
    /// that the editor gets from the factory sends the bend points the diagram gave the
    /// automatically routed connectors to the server, as each connector's graphical object.
    /// </summary>
    [Collection("ServerFactory")]
    public class RoutingDifferTests
    {
        /// <summary>
        /// Holds every unit of work the mocked data access receives, in order of arrival; the tests
        /// read it after awaiting the differ.
        /// </summary>
        private readonly List<UnitOfWorkMsg> sent = new List<UnitOfWorkMsg>();
        private readonly Flowsheet flowsheet;
        private readonly SimConnectorViewModel moved;
        private readonly SimConnectorViewModel unchanged;
        private readonly SimConnectorViewModel excluded;
        private readonly Mock<ISimCanvas> canvas = new Mock<ISimCanvas>();

        public RoutingDifferTests()
        {
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            var access = new Mock<IClientDataAccess>();
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(this.sent.Add).Returns(Task.CompletedTask);
            ServerFactory.Register(access.Object, model.Object);
            this.flowsheet = new Flowsheet(new Simulation("Sim1", 7, model.Object), "Main");

            // Each connector's stored bend point is (10, 20); the diagram routed them again.
            this.moved = this.Connector("S1", "Automatic", new Point(10, 60));
            // Orthogonal counts as automatic routing, but this bend equals the stored point, so
            // only the Server differ sends it.
            this.unchanged = this.Connector("S2", "Orthogonal", new Point(10, 20));
            // Straight routing is sent by neither differ.
            var straight = this.Connector("S3", "Straight", new Point(30, 30));
            // Changed and automatically routed, but the Canvas test passes it in as excluded.
            this.excluded = this.Connector("S4", "Automatic", new Point(40, 40));
            this.canvas.SetupGet(c => c.Connectors).Returns(new List<object> { this.moved, this.unchanged, straight, this.excluded });
        }

        [Fact]
        public async Task TheCanvasDifferSendsTheAutomaticallyRoutedConnectorsWhosePointsChanged()
        {
            var differ = new SimCanvasRoutingDifferFactory().Instantiate(this.canvas.Object, DifferAlgorithm.Canvas);
            // Of the four connectors only S1 qualifies: S2 is unchanged, S3 is straight and S4 is
            // excluded.
            await differ.QueueUpdateAutomaticRouting(new HashSet<IConnector> { this.excluded });

            var work = Assert.Single(this.sent);
            Assert.Equal(this.moved.Connector.PrimaryKeyInfo.OriginalKey, work.NameKey);
            var item = Assert.Single(work.DirtyItems);
            // The item carries the new bend under indexed keys, so the first intermediate point
            // becomes X0 = 10, Y0 = 60.
            Assert.Equal(10, item.Doubles["IntermediatePointPositionX0"]);
            Assert.Equal(60, item.Doubles["IntermediatePointPositionY0"]);
        }

        [Fact]
        public async Task TheServerDifferSendsEveryAutomaticallyRoutedConnector()
        {
            await new SimCanvasRoutingDifferFactory().Instantiate(this.canvas.Object, DifferAlgorithm.Server).QueueUpdateAutomaticRouting(null);

            // The order of sends follows the canvas's connector list, with the straight S3 left
            // out.
            Assert.Equal(new[] { this.moved, this.unchanged, this.excluded }.Select(c => c.Connector.PrimaryKeyInfo.OriginalKey), this.sent.Select(w => w.NameKey));
        }

        private SimConnectorViewModel Connector(string name, string route, Point bend)
        {
            var stream = new ConnectorInstance(this.flowsheet, name) { FromPort = "<FromPath>", ToPort = "<ToPath>" };
            var graphical = new ConnectorGraphicalObject(stream, "ParentCanvas") { Route = route };
            graphical.Doubles["IntermediatePointPositionX0"] = 10;
            graphical.Doubles["IntermediatePointPositionY0"] = 20;
            stream.GraphicalObjects.Add(graphical);
            // Each connector runs from (0, 0) to (100, 100) with two orthogonal segments. The
            // first segment's point is the bend the diagram chose, which is set against the stored
            // (10, 20).
            return new SimConnectorViewModel(stream, new INode[0], null, null, null, null)
            {
                SourcePoint = new Point(0, 0),
                TargetPoint = new Point(100, 100),
                Segments = new List<IConnectorSegment> { new OrthogonalSegment { Point = bend }, new OrthogonalSegment() }
            };
        }
    }
}
