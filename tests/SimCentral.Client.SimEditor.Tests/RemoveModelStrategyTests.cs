/*
 * Drives the remove-model strategy's connection-model menu end to end against mocks, with one
 * selected connector that is a connection model whose resolved type is Lib:Process.Valve. The menu
 * holds a single entry named for that type without its library prefix. Running that entry's
 * command asks the flowsheet for one unit of work holding one item for the connector, then passes
 * it to RequestServerUpdate. The Model menu stays empty because no model nodes are selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    public class RemoveModelStrategyTests
    {
        [Fact]
        public void RemovingTheConnectionModelsOfATypeSendsOneItemPerConnectorInOneUnitOfWork()
        {
            var valve = new Mock<IModel>();
            valve.SetupGet(m => m.FullModelType).Returns("Lib:Process.Valve");
            var connector = new Mock<IConnectionModel>();
            connector.SetupGet(c => c.Name).Returns("C1");
            connector.SetupGet(c => c.ConnModelName).Returns("Valve1");
            // As<IModel> adds the IModel interface to the same mock, so Resolve hands back the
            // valve whose full type is used by both the menu entry and the item.
            connector.As<IModel>().Setup(m => m.Resolve()).Returns(valve.Object);
            var connectorViewModel = new Mock<ISimConnectorViewModel>();
            connectorViewModel.SetupGet(v => v.IsConnectionModel).Returns(true);
            connectorViewModel.SetupGet(v => v.Connector).Returns(connector.Object);

            UnitOfWorkMsg sent = null;
            List<ItemMsg> items = null;
            var flowsheet = new Mock<IFlowsheet>();
            // CreateUow captures the items it is given, copied with ToList since the argument may
            // be a lazy sequence. It returns an empty message, which RequestServerUpdate then
            // records.
            flowsheet.Setup(f => f.CreateUow(It.IsAny<IEnumerable<ItemMsg>>()))
                .Returns<IEnumerable<ItemMsg>>(i => { items = i.ToList(); return new UnitOfWorkMsg(); });
            flowsheet.Setup(f => f.RequestServerUpdate(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(u => sent = u).Returns(Task.FromResult(true));
            var editor = new Mock<ISimulationEditorDiagramViewModel>();
            editor.Setup(e => e.GetSelectedConnectors()).Returns(new[] { connectorViewModel.Object });
            editor.Setup(e => e.GetPlugin<ISimEditorCacheMenu>()).Returns(new SimEditorCacheMenu());
            editor.SetupGet(e => e.Flowsheet).Returns(flowsheet.Object);

            var strategy = new RemoveModelStrategy();
            strategy.Initialize(null, editor.Object);
            var menu = strategy.GetMenuConfiguration(MenuType.ConnectionModel).Single();
            var byType = menu.Items.Cast<IMenuItem>().Single();
            Assert.Equal("Process.Valve", byType.Content);
            byType.Command.Execute(byType.CommandParameter);

            Assert.NotNull(sent);
            var item = Assert.Single(items);
            // The item joins the connection model's name and the connector's name with a
            // semicolon: Valve1 and C1 give Valve1;C1.
            Assert.Equal("Valve1;C1", item.Strings["ConnModel.Remove:Name"]);
            Assert.Equal("Lib:Process.Valve", item.ModelType);
            Assert.Null(strategy.GetMenuConfiguration(MenuType.Model));
        }
    }
}
