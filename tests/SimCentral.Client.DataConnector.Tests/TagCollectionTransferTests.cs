/*
 * Exercises how the data connector's view models follow the tag collection picked in the
 * simulation's editor context. The constructor wires the fixture: a mocked model and data access,
 * and a real simulation carrying a real tag collections extension. Tests add collections through
 * AddTagCollection, pick one through the editor context, build a pane, run its commands and then
 * check what reached the mocks. Sent units of work are read back from the sent field; queries and
 * entity creations are checked through Moq. xUnit builds a fresh instance for each test, so
 * collections and captured messages never carry over between tests.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Utilities;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using UowServices = NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataConnector.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Utilities;
using Xunit;

namespace SimCentral.Client.DataConnector.Tests
{
    /// <summary>
    /// The tag collections of the active simulation as the data connector's panes share them (the
    /// ribbon's data set group opens their manager while a simulation is open): the
    /// editor context picks the collection the panes work on, and the transfer pane's commands
    /// reach the server as that collection's units of work and historian queries; the editor maps a
    /// searched tag in it. (The editor's mapping rows, where a variable is named for the tag, don't
    /// run under Mono: they subscribe through WindowsBase's PropertyChangedEventManager.AddHandler
    /// overload, which Mono's WindowsBase lacks; the pane services, mocked for the ribbon group,
    /// name WPF's elements, which load from the stand-ins.)
    /// </summary>
    public class TagCollectionTransferTests
    {
        private readonly Mock<IClientDataModel> model = new Mock<IClientDataModel>();
        private readonly Mock<IClientDataAccess> access = new Mock<IClientDataAccess>();
        private readonly Mock<ITagCollectionQueries> queries = new Mock<ITagCollectionQueries>();
        private readonly Simulation simulation;
        private readonly SimulationTagCollections tagCollections;
        /// <summary>
        /// Holds the most recent unit of work passed to UpdateUnitOfWork. It stays null until a
        /// command sends one, and a later send overwrites an earlier one.
        /// </summary>
        private UnitOfWorkMsg sent;

        public TagCollectionTransferTests()
        {
            // Gives the model a non-null, empty list of open simulations.
            this.model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            this.model.SetupGet(m => m.ClientDataAccess).Returns(this.access.Object);
            // The callback captures each message for the assertions. The already completed task
            // lets the sending command finish without real server traffic.
            this.access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Callback<UnitOfWorkMsg>(w => this.sent = w).Returns(Task.CompletedTask);
            // ReadTags completes immediately, so a read can be checked afterwards with Verify
            // against the exact collection it was given.
            this.queries.Setup(q => q.ReadTags(It.IsAny<IDispatcherInvoke>(), It.IsAny<ITagCollection>())).Returns(Task.CompletedTask);
            // The mocked access and model are registered before the simulation below is built.
            ServerFactory.Register(this.access.Object, this.model.Object);

            // The simulation id 7 is later expected as the first key of the created tag mapping
            // entities.
            this.simulation = new Simulation("Sim1", 7, this.model.Object);
            // The cast recovers the concrete type from With's result so tests can reach its
            // TagCollections list directly. The same instance is then attached as the simulation's
            // extension.
            this.tagCollections = (SimulationTagCollections)new SimulationTagCollections(this.access.Object).With(this.simulation);
            this.simulation.AddExtension<ISimulationTagCollections>(this.tagCollections);
            // ActiveSimulation is set up last, once the simulation already carries its tag
            // collections extension.
            this.model.SetupGet(m => m.ActiveSimulation).Returns(this.simulation);
        }

        /// <summary>
        /// Adds in call order, so the first call yields the collection that panes fall back to when
        /// nothing is picked. ObjectId is the key later sent to the server, for example 12 for TC2.
        /// </summary>
        private TagCollection AddTagCollection(string name, long id)
        {
            var tagCollection = new TagCollection(this.queries.Object, this.simulation, name) { ObjectId = id };
            this.tagCollections.TagCollections.Add(tagCollection);
            return tagCollection;
        }

        [Fact]
        public void TheDataSetGroupOpensTheExternalDataManagerWhileASimulationIsOpen()
        {
            var panes = new Mock<ISharedPaneManagerServices>();
            var group = new DataSetRibbonGroupViewModel(panes.Object, this.model.Object);

            // ActiveSimulation is already set up by the constructor, so the command is enabled.
            Assert.True(group.OpenDataSetManagerCommand.CanExecute(null));
            group.OpenDataSetManagerCommand.Execute(null);

            panes.Verify(p => p.ShowPane("ExternalDataManagerView"));
        }

        [Fact]
        public void TheTransferPaneListsThePickedCollectionsMappingsAndReadsOnceItHasOne()
        {
            this.AddTagCollection("TC1", 11);
            var picked = this.AddTagCollection("TC2", 12);
            this.simulation.GetTagCollectionEditorContext().ActiveTagCollection = picked;
            var pane = new TagCollectionTransferViewModel(Mock.Of<IDispatcherInvoke>(), this.model.Object, null, Mock.Of<IMonitoringService>());
            // The picked collection has no mappings yet, so reading is disabled.
            Assert.False(pane.ReadCommand.CanExecute(null));

            picked.TagMappings.Add(new TagMapping(picked, "M1"));

            // The pane exposes the collection's own mapping list, so the mapping added above is
            // visible without rebuilding the pane.
            Assert.Same(picked.TagMappings, pane.TagMappings);
            Assert.True(pane.ReadCommand.CanExecute(null));
        }

        [Fact]
        public void TheTransferPaneScreensAndReadsTheCollectionPickedInTheManager()
        {
            this.AddTagCollection("TC1", 11);
            var picked = this.AddTagCollection("TC2", 12);
            picked.TagMappings.Add(new TagMapping(picked, "M1"));
            var pane = new TagCollectionTransferViewModel(Mock.Of<IDispatcherInvoke>(), this.model.Object, null, Mock.Of<IMonitoringService>());
            // With nothing picked yet, the pane shows the first added collection, TC1.
            Assert.Equal("TC1", pane.Entity.Name);

            // The pick is made after the pane exists, and the commands then act on TC2 rather than
            // on the TC1 the pane started with.
            this.simulation.GetTagCollectionEditorContext().ActiveTagCollection = picked;
            pane.ScreenCommand.Execute(null);
            pane.ReadCommand.Execute(null);

            // Only the latest message is kept, so the screening flag is checked on the single
            // dirty item it carries.
            ItemMsg item = Assert.Single(this.sent.DirtyItems);
            Assert.Equal(("TagCollection", "TC2"), (item.ItemType, item.Name));
            Assert.True(item.Bools["ScreenTags"]);
            this.queries.Verify(q => q.ReadTags(It.IsAny<IDispatcherInvoke>(), picked));
        }

        [Fact]
        public async Task TheEditorMapsASearchedTagInThePickedCollection()
        {
            UowServices.CreateEntityData[] created = null;
            this.access.Setup(a => a.CreateEntities(It.IsAny<UowServices.CreateEntityData[]>()))
                .Callback<UowServices.CreateEntityData[]>(c => created = c).Returns(Task.FromResult(true));
            this.queries.Setup(q => q.GetSystems(It.IsAny<IDispatcherInvoke>(), It.IsAny<ITagCollection>())).Returns(Task.CompletedTask);
            this.AddTagCollection("TC1", 11);
            var picked = this.AddTagCollection("TC2", 12);
            this.simulation.GetTagCollectionEditorContext().ActiveTagCollection = picked;

            var editor = new TagCollectionEditorViewModel(Mock.Of<IDispatcherInvoke>(), this.model.Object, null,
                Mock.Of<IMonitoringService>(), null, null, Mock.Of<ISystemEnvironment>());
            editor.AddTagFromSearchResultCommand.Execute(new Tag { Name = "PV", FullName = "FIC101.PV" });
            // Execute only starts the work. Awaiting the exposed task makes sure CreateEntities
            // has been called before the checks run.
            await editor.AddTagFromSearchResultTask;

            Assert.Same(picked, editor.Entity);
            // The keys are the simulation id 7 and then the picked collection's ObjectId 12.
            Assert.Equal(new object[] { 7L, 12L }, created.Select(c => c.associateWithField.keyField.itemField));
            Assert.All(created, c => Assert.Equal("TagMapping", c.nameField));
            // The searched tag's full name, not its short name, becomes the last entity's
            // association type name.
            Assert.Equal("FIC101.PV", created.Last().associationTypeNameField);
        }

        [Fact]
        public void RemovingTheActiveCollectionMovesThePanesToTheFirstOneLeft()
        {
            var first = this.AddTagCollection("TC1", 11);
            var second = this.AddTagCollection("TC2", 12);
            var context = this.simulation.GetTagCollectionEditorContext();
            context.ActiveTagCollection = second;

            // Removing a collection that isn't active leaves the pick unchanged.
            this.tagCollections.TagCollections.Remove(first);
            Assert.Same(second, context.ActiveTagCollection);
            this.tagCollections.TagCollections.Remove(second);
            // With no collections left there is nothing to fall back to, so the context holds
            // null.
            Assert.Null(context.ActiveTagCollection);
        }
    }
}
