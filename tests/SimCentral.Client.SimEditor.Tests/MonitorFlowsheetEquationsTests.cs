using System.Collections.Generic;
using Ixvoto.Utilities.Messaging;
using Moq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.EventAggregation;
using SimCentral.Client.SimEditor.ViewModel.Service.Monitoring;
using Syncfusion.UI.Xaml.Diagram;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// A hidden flowsheet equation (name and formula both hidden) gets no node on the canvas when a
    /// message adds it, as none is made for it when the canvas opens.
    /// </summary>
    public class MonitorFlowsheetEquationsTests
    {
        [Fact]
        public void HiddenEquationAddedByMessageGetsNoNode()
        {
            var hidden = Mock.Of<IFlowsheetEquation>(e => e.Name == "E1" && e.IsHidden);
            var context = new Mock<IServerMonitoringContext>();
            context.Setup(c => c.Flowsheet).Returns(Mock.Of<IFlowsheet>(f => f.SimName == "S1" && f.FindEquation("E1") == hidden));
            context.Setup(c => c.AreRelated(It.IsAny<IGraphicalObject>())).Returns(true);
            var monitor = new MonitorFlowsheetEquations(Mock.Of<IMessageBus>(), Mock.Of<IClientDataModel>());
            monitor.With(context.Object);

            monitor.FlowsheetEquationMessageHandler(new FlowsheetEquationMessage("S1", "E1", FlowsheetEquationAction.Add));

            context.Verify(c => c.AddNodes(It.IsAny<IEnumerable<INode>>()), Times.Never());
        }
    }
}
