/*
 * Builds one SimManagerViewModel per test over mocks, with a live OpenSims collection the tests
 * add simulations to and remove from. The manager reacts to those collection changes and to the
 * data model's PropertyChanged. The data access mock records the item type of every dirty item in
 * each unit of work sent, so tests can check what the server was asked. xUnit makes a new instance
 * of the class for each test, so these fields start fresh every time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Messaging;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Shell.SimManager.ViewModel;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.SimManager;
using Xunit;

namespace SimCentral.Client.Shell.Tests
{
    /// <summary>
    /// The simulation manager over the client's open simulations: a simulation the client opens gets its
    /// view model, in the manager's tree and in the main layout's tabs, and the server is asked for its
    /// missing models and opening message.
    /// </summary>
    public class SimManagerTests
    {
        private readonly Mock<IClientDataModel> model = new Mock<IClientDataModel>();
        private readonly Mock<IMainLayoutViewModel> layout = new Mock<IMainLayoutViewModel>();
        /// <summary>
        /// A real ObservableCollection, so Add and Remove in the tests raise the change notices the
        /// manager handles.
        /// </summary>
        private readonly ObservableCollection<ISimulation> openSims = new ObservableCollection<ISimulation>();
        /// <summary>
        /// Item types in the order they were sent, across all units of work.
        /// </summary>
        private readonly List<string> sent = new List<string>();
        /// <summary>
        /// With no setup, IsExperimentalFeatureOn returns false for every feature.
        /// </summary>
        private readonly Mock<IExperimentalFeatures> features = new Mock<IExperimentalFeatures>();
        private readonly SimManagerViewModel manager;

        public SimManagerTests()
        {
            var access = new Mock<IClientDataAccess>();
            // The callback records the types; Task.CompletedTask lets any awaiting caller finish
            // at once.
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>()))
                .Callback<UnitOfWorkMsg>(w => sent.AddRange(w.DirtyItems.Select(i => i.ItemType))).Returns(Task.CompletedTask);
            model.SetupGet(m => m.OpenSims).Returns(openSims);
            model.SetupGet(m => m.ClientDataAccess).Returns(access.Object);
            model.SetupGet(m => m.Preferences).Returns(new Mock<IUserPreferences>().Object);
            // ServerFactory.Register and ServiceProvider.Instance are static, so these settings
            // outlast the test and are shared with other tests in the process.
            ServerFactory.Register(access.Object, model.Object);
            ServiceProvider.Instance = new Mock<IServiceProvider>().Object;
            // Each export made gives a fresh editor factory mock and a release action that does
            // nothing.
            var editorFactory = new ExportFactory<ISimulationEditorFactory>(
                () => Tuple.Create(new Mock<ISimulationEditorFactory>().Object, (Action)(() => { })));
            // Made after OpenSims is set up, so the manager is given the collection the tests
            // fill.
            manager = new SimManagerViewModel(new Mock<IMonitoringService>().Object, model.Object, layout.Object,
                new Mock<IMessageBus>().Object, new Mock<IFilterService>().Object, editorFactory,
                features.Object, Enumerable.Empty<ISimManagerExtension>());
        }

        [Fact]
        public void AnOpenedSimulationIsShownInTheTreeAndAsATabAndTheServerChecksIt()
        {
            var simulation = new Simulation("Sim1", 7, model.Object);

            // The asserts run right after the Add, so the manager's response is expected to finish
            // within it.
            openSims.Add(simulation);

            var viewModel = Assert.Single(manager.Simulations);
            Assert.Same(simulation, viewModel.Model);
            layout.Verify(l => l.AddSimulationViewModel(viewModel), Times.Once);
            // Both message types come from this single Add, in this order.
            Assert.Equal(new[] { "Simulation.CheckForMissingModelsMessage", "Simulation.CheckForOpeningMessage" }, sent);
        }

        [Fact]
        public void TheActiveSimulationIsSelectedByItsNameWhateverItsCase()
        {
            var simulation = new Simulation("Sim1", 7, model.Object);
            openSims.Add(simulation);
            // A different object with id 8 and name "SIM1": only its name, compared without case,
            // ties it to Sim1.
            model.SetupGet(m => m.ActiveSimulation).Returns(new Simulation("SIM1", 8, model.Object));

            // Raising PropertyChanged for ActiveSimulation is what starts the selection.
            model.Raise(m => m.PropertyChanged += null, new PropertyChangedEventArgs(nameof(IClientDataModel.ActiveSimulation)));

            var viewModel = manager.Simulations.Single();
            Assert.True(viewModel.IsItemSelected);
            // The same view model is expected to be made the layout's selected one.
            layout.VerifySet(l => l.SelectedViewModel = viewModel);
        }

        [Fact]
        public void WithTheSimManagerDisabledAClosedSimulationsTabIsRemoved()
        {
            // Turns on "DisableSimManager" for this test only; the setup lives on this instance's
            // mock.
            features.Setup(f => f.IsExperimentalFeatureOn("DisableSimManager")).Returns(true);
            ISimulationViewModel tab = null;
            // Captures the view model handed to the layout, so the removal can be checked against
            // that same object.
            layout.Setup(l => l.AddSimulationViewModel(It.IsAny<ISimulationViewModel>())).Callback<ISimulationViewModel>(v => tab = v);
            var simulation = new Simulation("Sim1", 7, model.Object);
            openSims.Add(simulation);
            // The main flowsheet the closing view model cleans up, put in place without its change notice (the sim
            // manager's flowsheet view model that the notice makes needs WPF's PropertyChangedEventManager).
            typeof(Simulation).GetField("mainFlowsheet", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(simulation, new Flowsheet(simulation, "Main"));

            // Removal raises the collection's Remove notice, which the manager handles.
            openSims.Remove(simulation);

            Assert.Empty(manager.Simulations);
            Assert.NotNull(tab);
            layout.Verify(l => l.RemoveSimulationViewModel(tab), Times.Once);
        }
    }
}
