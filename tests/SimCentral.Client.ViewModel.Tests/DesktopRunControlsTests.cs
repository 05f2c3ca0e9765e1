/*
 * Checks the desktop's run controls in two ways. Some tests run against a live server process with
 * a client session; others use mocked data models, file access and script runners. Server tests
 * poll with WaitFor until the client model reflects the server's answer. OpenedAndActive creates a
 * simulation, sets up its scenario and snapshot monitor and makes it active, so that later
 * scenario and snapshot changes reach the view models.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Env;
using Moq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Tests;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.RunScript;
using SimCentral.Client.ViewModel.Scenarios;
using SimCentral.Client.ViewModel.SnapShots;
using SimCentral.Client.ViewModel.Uom;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The desktop's run controls over the view models their views bind: the ribbon's scenario group, the scenario
    /// manager's Run, the Run Script group's script list, the Snapshots group's Revert and the Units group's slates
    /// (against the server program, 059, where the server answers).
    /// </summary>
    [Collection("ServerFactory")]
    public class DesktopRunControlsTests
    {
        [Fact]
        public void TheScenarioGroupsSelectedScenarioIsRunThenRecordedAndTheRecordingStopped()
        {
            using (var server = new ServerProcess(testLicenseServer: "3000"))
            using (var client = new ClientSession(server, "SimCentral.Client.DataServices"))
            {
                // The group is built before the simulation and its scenario exist, so it must pick
                // them up as they arrive.
                var group = new ScenarioMenuBarViewModel(client.Model, Mock.Of<ISharedPaneManagerServices>());
                var simulation = OpenedAndActive(client);
                simulation.CreateScenario();
                // Polls until the first scenario appears in the group's list, then selects it.
                group.SelectedScenario = server.WaitFor(() => group.Scenarios.FirstOrDefault());

                // Run, Record and Record again, each with the group's selected scenario as the view passes it.
                foreach (var (command, state) in new[]
                         {
                             (ScenarioDelegateCommands.RunScenarioCommand, ScenarioRunState.RunComplete),
                             (ScenarioDelegateCommands.RecordScenarioCommand, ScenarioRunState.Recording),
                             (ScenarioDelegateCommands.RecordScenarioCommand, ScenarioRunState.NotRun),
                         })
                {
                    // The order matters. Run finishes as RunComplete, the first Record moves to
                    // Recording and the second Record stops it at NotRun. Each step waits for its
                    // state before the next command runs.
                    command.Execute(group.SelectedScenario);
                    server.WaitFor(() => group.SelectedScenarioRunState == state ? group : null);
                }
            }
        }

        [Fact]
        public void TheManagerAllowsRunForOneSelectedScenarioOfAnOpenSimulation()
        {
            using (var server = new ServerProcess(testLicenseServer: "3000"))
            using (var client = new ClientSession(server, "SimCentral.Client.DataServices"))
            {
                var simulation = OpenedAndActive(client);
                simulation.CreateScenario();
                server.WaitFor(() => simulation.Scenarios.FirstOrDefault());
                // The manager is built after the scenario has arrived, so it starts with one row.
                var manager = new ScenarioManagerViewModel(client.Model, Mock.Of<IDisplayMessageService>(), Mock.Of<IMonitoringService>(), Mock.Of<ISharedPaneManagerServices>());
                var row = Assert.Single(manager.EntityViewModels);

                // Both the selected row and the row command are set, matching how the view reports
                // a selection.
                manager.SelectedEntityViewModel = row;
                manager.SelectedRowCommand.Execute(new[] { row });

                Assert.True(manager.AllowScenarioRun);
            }
        }

        [Fact]
        public void TheScriptSelectedInTheListIsTheOneRunScriptRuns()
        {
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.Preferences).Returns(Mock.Of<IUserPreferences>());
            model.SetupGet(m => m.ActiveSimulation).Returns(Mock.Of<ISimulation>());
            var dispatcher = new Mock<IDispatcherInvoke>();
            // The dispatcher runs each action at once on the calling thread, so updates queued
            // through it apply before the asserts.
            dispatcher.Setup(d => d.Execute(It.IsAny<System.Action>())).Callback<System.Action>(a => a());
            var files = new Mock<ISystemEnvironment>();
            files.Setup(f => f.DirectoryExists(It.IsAny<string>())).Returns(true);
            // The user scripts folder yields two files and the system scripts folder none, so the
            // list holds exactly these two.
            files.Setup(f => f.GetFiles(It.Is<string>(p => p.EndsWith("UserScripts")), "*.csx", SearchOption.AllDirectories))
                .Returns<string, string, SearchOption>((folder, _, __) => new[] { Path.Combine(folder, "first.csx"), Path.Combine(folder, "second.csx") });
            files.Setup(f => f.GetFiles(It.Is<string>(p => p.EndsWith("SystemScripts")), "*.csx", SearchOption.AllDirectories)).Returns(new string[0]);
            var runner = new Mock<IScriptRunner>();
            runner.Setup(r => r.ExecuteScript(It.IsAny<string>(), It.IsAny<bool>(), null)).ReturnsAsync(0);
            var group = new RunScriptGroupViewModel(model.Object, Mock.Of<IDisplayMessageService>(), dispatcher.Object, Mock.Of<IApplicationEnvironment>(), runner.Object, files.Object, null);

            // The list's second script picked, as the view's combo box sets it, and run with its console.
            group.SelectedScript = ((System.Collections.Generic.IEnumerable<Script>)group.CollectionView.Source).Single(s => s.FileName == "second");
            group.ShowScriptConsoleWindow = true;
            // Result blocks until the script run finishes; the runner's stubbed exit code 0 is
            // expected back unchanged.
            Assert.Equal(0, group.RunScript().Result);

            // The console flag set above should arrive as ExecuteScript's second argument.
            runner.Verify(r => r.ExecuteScript(It.Is<string>(p => p.EndsWith("second.csx")), true, null));
            Assert.Equal("Pass", group.Status);
        }

        [Fact]
        public void OpenUserScriptsFolderOpensTheConfiguredFolder()
        {
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.Preferences).Returns(Mock.Of<IUserPreferences>());
            var files = new Mock<ISystemEnvironment>();
            files.Setup(f => f.DirectoryExists(It.IsAny<string>())).Returns(true);
            var group = new RunScriptGroupViewModel(model.Object, Mock.Of<IDisplayMessageService>(), Mock.Of<IDispatcherInvoke>(), Mock.Of<IApplicationEnvironment>(), Mock.Of<IScriptRunner>(), files.Object, null);

            group.OpenUserScriptsFolder();

            // The folder App.config gives as UserScriptsFolderPath.
            files.Verify(f => f.OpenFile(Path.GetFullPath("UserScripts")));
        }

        [Fact]
        public void RevertIsOffForAnUnsolvedSnapshot()
        {
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            var simulation = new Simulation("Sim1", 7, model.Object);
            // The snapshot is unsolved yet is the last saved one, so only its solved state can
            // turn Revert off.
            simulation.Snapshots.Add(new Snapshot(simulation, "Base") { IsSolved = false });
            simulation.LastSavedOrRevertedSnapshotName = "Base";
            model.SetupGet(m => m.ActiveSimulation).Returns(simulation);
            var group = new SnapshotsGroupViewModel(null, model.Object);
            // Raising ActiveSimulation makes the group read the simulation and its snapshots.
            model.Raise(m => m.PropertyChanged += null, new PropertyChangedEventArgs("ActiveSimulation"));

            Assert.False(group.IsSnapshotRevertButtonEnabled);
        }

        [Fact]
        public void ARepositorySlatePickedFromTheUnitsGroupBecomesTheOpenSimulationsSlate()
        {
            using (var server = new ServerProcess(testLicenseServer: "3000"))
            using (var client = new ClientSession(server, "SimCentral.Client.DataServices"))
            {
                var simulation = OpenedAndActive(client);
                // As the client does on loading: the repository's slates (and its roles, filters, components, libraries).
                client.Access.OnApplicationLoad();
                var units = new UomGroupViewModel(client.Model, Mock.Of<ISharedPaneManagerServices>(), Mock.Of<IDisplayMessageService>(), Mock.Of<IResourceManager>());

                // The menu as its opening fills it: the repository's slates, then the simulation's.
                var english = server.WaitFor(() =>
                {
                    // The menu is regenerated on each poll until the repository's English slate
                    // appears under its Repository entry.
                    units.GenerateSlateMenuCommand.Execute(null);
                    return units.RepositorySlateList.FirstOrDefault(m => m.ItemHeader == "Repository")?.Children.FirstOrDefault(m => m.ItemHeader == "English");
                });
                english.Command.Execute(english.CommandParameter);

                // The server reports the chosen slate by its full name with the "Uom:" prefix,
                // while the group shows only "English".
                server.WaitFor(() => simulation.CurrentSlateFullName == "Uom:English" ? simulation : null);
                Assert.Equal("English", units.SelectedSlate);
            }
        }

        /// <summary>A new simulation made the active one, with the monitor of its scenarios and snapshots that its tab sets up (047's SimulationViewModel).</summary>
        private static ISimulation OpenedAndActive(ClientSession client)
        {
            var simulation = client.NewSimulation();
            // The monitor comes from the service provider that the client session has set up.
            ServiceProvider.GetService<IMonitoringService>().SetupMonitorForSimulation(simulation);
            client.Model.ActiveSimulation = simulation;
            return simulation;
        }
    }
}
