using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.SimEditor.ViewModel;
using Syncfusion.UI.Xaml.Diagram;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    public class ConnectorTests
    {
        [Fact]
        public void ConnectorEndFollowsThePortTheModelNames()
        {
            var pump = new Model(null, "Pump1");
            var pumpCanvas = new GraphicalObject(pump, "ParentCanvas");
            pump.GraphicalObjects.Add(pumpCanvas);
            pump.PortInstances.Add(new PortInstance(pump, "Out"));
            pump.PortInstances.Add(new PortInstance(pump, "Out2"));
            var node = new ModelReferenceViewModel(pumpCanvas, null, null, null, null);

            var stream = new ConnectorInstance(null, "S1") { FromPort = "Pump1.Out", ToPort = "<ToPath>" };
            stream.GraphicalObjects.Add(new ConnectorGraphicalObject(stream, "ParentCanvas") { FromReference = "ParentCanvas" });
            var connector = new SimConnectorViewModel(stream, new INode[] { node }, null, null, null, null);

            Assert.Same(node, connector.SourceNode);
            Assert.Equal("Pump1.Out", connector.SourcePort.ID);
            Assert.Null(connector.TargetNode);

            stream.FromPort = "Pump1.Out2";
            Assert.Equal("Pump1.Out2", connector.SourcePort.ID);

            stream.FromPort = "Pump9.Out";
            Assert.Null(connector.SourceNode);
            Assert.Null(connector.SourcePort);
        }
    }
}
