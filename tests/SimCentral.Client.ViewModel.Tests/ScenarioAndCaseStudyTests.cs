/*
 * Tests the scenario manager, scenario editor, scenario menu bar and case study manager over a
 * real Simulation that the mocked model returns as active, with mocked access registered with
 * ServerFactory. Edit needs both a selected item and selected rows, and shows an editor that picks
 * up the chosen scenario. The editor's rows follow inserts and removals in ScenarioCommands. All
 * three scenario panes raise AllowScenarioRun when a DynamicsMode update arrives. The case study
 * manager sends a CaseStudy creation and opens its editor on the selected case study.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Moq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.ViewModel.CaseStudy;
using SimCentral.Client.ViewModel.Helpers;
using SimCentral.Client.ViewModel.Scenarios;
using Xunit;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The scenario and case study panes over the active simulation: their rows selected as the panes' grids hand
    /// them over (the selected item and the selected rows), and their commands reaching the editors and the server.
    /// </summary>
    [Collection("ServerFactory")]
    public class ScenarioAndCaseStudyTests
    {
        private readonly Mock<IClientDataModel> model = new Mock<IClientDataModel>();
        private readonly Mock<IClientDataAccess> access = new Mock<IClientDataAccess>();
        private readonly Mock<ISharedPaneManagerServices> panes = new Mock<ISharedPaneManagerServices>();
        private readonly Simulation simulation;

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with a fresh simulation
        /// and fresh mocks.
        /// </summary>
        public ScenarioAndCaseStudyTests()
        {
            this.model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            this.simulation = new Simulation("Sim1", 7, this.model.Object);
            this.model.SetupGet(m => m.ActiveSimulation).Returns(this.simulation);
            this.model.SetupGet(m => m.ClientDataAccess).Returns(this.access.Object);
            // Creates and deletes complete as successes, so commands that await them run to their
            // end.
            this.access.Setup(a => a.CreateEntities(It.IsAny<Sim.CreateEntityData[]>())).ReturnsAsync(true);
            this.access.Setup(a => a.DeleteEntity(It.IsAny<Sim.DeleteEntityData[]>())).ReturnsAsync(true);
            // The registration is shared across the "ServerFactory" collection, whose tests xUnit
            // runs one at a time.
            ServerFactory.Register(this.access.Object, this.model.Object);
        }

        [Fact]
        public void ASelectedScenarioIsEditedAndItsSelectedCommandDeleted()
        {
            var scenario = new Scenario(this.simulation, "Startup");
            scenario.ScenarioCommands.Add(new ScenarioCommand(scenario, "C1"));
            this.simulation.Scenarios.Add(scenario);
            var manager = new ScenarioManagerViewModel(this.model.Object, Mock.Of<IDisplayMessageService>(), Mock.Of<IMonitoringService>(), this.panes.Object);
            var row = Assert.Single(manager.EntityViewModels);

            // Edit takes both: the selected rows alone leave it off.
            manager.SelectedRowCommand.Execute(new[] { row });
            // With only the selected rows given, Edit stays off.
            Assert.False(manager.EditCommand.CanExecute(null));
            manager.SelectedEntityViewModel = row;
            Assert.True(manager.EditCommand.CanExecute(null));
            manager.EditCommand.Execute(null);

            // Edit shows the pane named "ScenarioEditorView".
            this.panes.Verify(p => p.ShowPane("ScenarioEditorView"));
            // An editor built after Edit picks up the scenario that Edit chose as its
            // CurrentScenario.
            var editor = new ScenarioEditorViewModel(this.model.Object, Mock.Of<IMonitoringService>(), this.panes.Object);
            Assert.Same(scenario, editor.CurrentScenario);
            editor.DeleteCommand.Execute(Assert.Single(editor.ScenarioCommands));
            // Deleting the single command row sends exactly one DeleteEntity call.
            this.access.Verify(a => a.DeleteEntity(It.IsAny<Sim.DeleteEntityData[]>()), Times.Once);
        }

        [Fact]
        public void TheEditorsRowsFollowTheScenariosCommandsWhereTheyAreInsertedAndRemoved()
        {
            var scenario = new Scenario(this.simulation, "Startup");
            // "STEP" and "Step" differ only in case.
            var step = new ScenarioCommand(scenario, "STEP");
            scenario.ScenarioCommands.Add(new ScenarioCommand(scenario, "Step"));
            scenario.ScenarioCommands.Add(step);
            this.simulation.Scenarios.Add(scenario);
            var editor = new ScenarioEditorViewModel(this.model.Object, Mock.Of<IMonitoringService>(), this.panes.Object);

            scenario.ScenarioCommands.Insert(0, new ScenarioCommand(scenario, "First"));
            // The command inserted at index 0 is listed first.
            Assert.Equal(new[] { "First", "Step", "STEP" }, editor.ScenarioCommands.Select(c => c.ScenarioCommand.Name));

            // Names that differ only in case are different commands.
            scenario.ScenarioCommands.Remove(step);
            // Removing "STEP" leaves "Step", so the match on names is case-sensitive.
            Assert.Equal(new[] { "First", "Step" }, editor.ScenarioCommands.Select(c => c.ScenarioCommand.Name));
        }

        [Fact]
        public void RunIsReconsideredWhenTheServerChangesTheDynamicsMode()
        {
            this.simulation.Scenarios.Add(new Scenario(this.simulation, "Startup"));
            var raised = new System.Collections.Generic.List<object>();
            foreach (var pane in new System.ComponentModel.INotifyPropertyChanged[]
                     {
                         new ScenarioManagerViewModel(this.model.Object, Mock.Of<IDisplayMessageService>(), Mock.Of<IMonitoringService>(), this.panes.Object),
                         new ScenarioEditorViewModel(this.model.Object, Mock.Of<IMonitoringService>(), this.panes.Object),
                         new ScenarioMenuBarViewModel(this.model.Object, this.panes.Object),
                     })
            {
                // Only AllowScenarioRun notices are kept, recorded by sender.
                pane.PropertyChanged += (sender, e) => { if (e.PropertyName == "AllowScenarioRun") raised.Add(sender); };
            }

            // The menu bar takes up the simulation as it becomes the active one.
            this.model.Raise(m => m.PropertyChanged += null, new System.ComponentModel.PropertyChangedEventArgs(nameof(IClientDataModel.ActiveSimulation)));
            // The simulation processes a DynamicsMode string as it would an update from the
            // server.
            this.simulation.ProcessDirtyItemMsgStrings(new NextGenServices.Contract.ISimSessionService.Messages.ItemMsg { Strings = new System.Collections.Generic.Dictionary<string, string> { { "DynamicsMode", "Normal" } } });
            // Three distinct senders show that each of the three panes raised the notice at least
            // once.
            Assert.Equal(3, raised.Distinct().Count());
        }

        [Fact]
        public void ACaseStudyIsAddedOnTheServerAndTheSelectedOneEdited()
        {
            // The case studies are tied to this simulation and added to it as an extension, which
            // the manager and editor context read.
            var caseStudies = new SimulationCaseStudies(this.access.Object).With(this.simulation);
            this.simulation.AddExtension(caseStudies);
            var caseStudy = new DataServices.DataModel.CaseStudy(this.simulation, "Feed rate");
            caseStudies.CaseStudies.Add(caseStudy);
            var manager = new CaseStudyManagerViewModel(this.model.Object, Mock.Of<IDisplayMessageService>(), this.panes.Object, Mock.Of<IMonitoringService>());

            manager.AddCommand.Execute(null);
            // The last entity in the creation request is named "CaseStudy".
            this.access.Verify(a => a.CreateEntities(It.Is<Sim.CreateEntityData[]>(e => e.Last().nameField == "CaseStudy")));

            // The mocked access doesn't answer with a new case study, so only "Feed rate" is
            // listed.
            var row = Assert.Single(manager.EntityViewModels);
            manager.SelectedEntityViewModel = row;
            manager.SelectedRowCommand.Execute(new[] { row });
            manager.EditCommand.Execute(null);
            this.panes.Verify(p => p.ShowPane("CaseStudyEditorView"));
            // The editor context's ActiveCaseStudy is the selected case study itself.
            Assert.Same(caseStudy, this.simulation.GetCaseStudyEditorContext().ActiveCaseStudy);
        }
    }
}
