/*
 * Tests the History Manager with a mocked model and data access, and the log pane and model editor
 * against a started server process through a ClientSession. The History Manager lists the active
 * simulation's history configurations. An edit given as "name field value" text goes out as entity
 * data to SetEntityDataOnServer, and the list empties once PropertyChanged reports that no
 * simulation is active. The server tests wait, through ServerProcess.WaitFor, for monitor answers
 * to fill the client's objects before asserting.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.IBrowse;
using Moq;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Tests;
using SimCentral.Client.ViewModel.Helpers;
using SimCentral.Client.ViewModel.History;
using SimCentral.Client.ViewModel.ModelEditor;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The History Manager, the log pane and the model editor (050's HistoryManagerView, LogView and ModelEditorView),
    /// through the view models their bindings read.
    /// </summary>
    [Collection("ServerFactory")]
    public class HistoryLogAndModelEditorTests
    {
        [Fact]
        public void TheHistoryManagerListsTheConfigurationsAndSendsAMultipleEditAsTheirUpdate()
        {
            var model = new Mock<IClientDataModel>();
            // OpenSims is set before the Simulation is built over this model.
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            var simulation = new Simulation("Sim1", 7, model.Object);
            // ObjectId 11 is the value expected first among the sent properties.
            var fast = new HistoryConfiguration(simulation, "Fast") { ObjectId = 11 };
            simulation.HistoryConfigurations.Configurations.Add(fast);
            model.SetupGet(m => m.ActiveSimulation).Returns(simulation);
            var access = new Mock<IClientDataAccess>();
            EntityData[] sent = null;
            // The callback keeps the array handed to SetEntityDataOnServer for the asserts below,
            // and ReturnsAsync(true) completes the call as a success.
            access.Setup(a => a.SetEntityDataOnServer(It.IsAny<EntityData[]>())).Callback<EntityData[]>(d => sent = d).ReturnsAsync(true);
            model.SetupGet(m => m.ClientDataAccess).Returns(access.Object);
            // The registration is shared state. The class is in the "ServerFactory" xUnit
            // collection, so it doesn't run in parallel with other tests in that collection.
            ServerFactory.Register(access.Object, model.Object);
            var manager = new HistoryManagerViewModel(model.Object, Mock.Of<IAppSettings>());
            // Assert.Same shows that the manager lists the configuration object itself, not a copy
            // of it.
            Assert.Same(fast, Assert.Single(manager.Configurations));

            // As the grid's Multiple cell sends an edit.
            manager.UpdateConfigurationCommand.Execute("Fast Multiple 2");

            // Exactly one EntityData holding exactly one entity is sent.
            var properties = Assert.Single(Assert.Single(sent).itemFieldEntityList.entitiesField).propertiesField;
            // For "Fast Multiple 2", the first value is the configuration's ObjectId as the long
            // 11 and the second is "2", kept as text.
            Assert.Equal(new object[] { 11L, "2" }, properties.Take(2).Select(p => p.valueField.itemField));
            // The middle word of the edit names the second property.
            Assert.Equal("Multiple", properties[1].nameField);
        }

        [Fact]
        public void TheHistoryManagerListsNothingOnceNoSimulationIsActive()
        {
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.OpenSims).Returns(new ObservableCollection<ISimulation>());
            var simulation = new Simulation("Sim1", 7, model.Object);
            simulation.HistoryConfigurations.Configurations.Add(new HistoryConfiguration(simulation, "Fast"));
            model.SetupGet(m => m.ActiveSimulation).Returns(simulation);
            var manager = new HistoryManagerViewModel(model.Object, Mock.Of<IAppSettings>());

            // The last simulation closed.
            model.SetupGet(m => m.ActiveSimulation).Returns((ISimulation)null);
            // The getter returns null before the notice is raised, so the manager reads null when
            // it reacts.
            model.Raise(m => m.PropertyChanged += null, new System.ComponentModel.PropertyChangedEventArgs("ActiveSimulation"));

            Assert.Empty(manager.Configurations);
        }

        [Fact]
        public void TheLogPaneShowsTheSimulationsLogOnceItsMonitorHasAnswered()
        {
            using (var server = new ServerProcess(testLicenseServer: "3000"))
            using (var client = new ClientSession(server, "SimCentral.Client.DataServices"))
            {
                // The creation of Sim 1 is the user command expected in the log below.
                var simulation = client.NewSimulation();

                // As the log pane does for the active simulation (050's LogView.UpdateSimulation).
                ServiceProvider.GetService<IMonitoringService>().GenericSetupMonitorForObject(simulation, IBrowseMonitors.Log);
                var state = simulation.GetLogEditorContext();

                // The lambda gives null while the log details are missing or empty, and the text
                // once the monitor has filled it.
                Assert.Contains("User Command: create simulation Sim 1", server.WaitFor(() => string.IsNullOrEmpty(state.SelectedLog?.LogDetails) ? null : state.SelectedLog.LogDetails));
            }
        }

        [Fact]
        public void AVariableAddedInTheModelEditorIsListedInItsVariableSection()
        {
            using (var server = new ServerProcess(testLicenseServer: "3000;3000;3004;3004;3035;3035"))
            using (var client = new ClientSession(server, "SimCentral.Client.DataServices"))
            {
                // Libraries arrive later, so the valve is found by waiting until the "process"
                // library holds a model named "Valve".
                client.Access.ListLibraries();
                var valve = server.WaitFor(() => client.Model.LibraryManager.FindLibrary("process")?.Models.FirstOrDefault(m => m.Name == "Valve"));
                // The section is built only after the valve's DP variable is present, so its
                // starting rows include loaded variables.
                server.WaitFor(() => valve.Variables.FirstOrDefault(v => v.Name == "DP"), 180);
                // ModelEditorViewModel does not load under Mono (its Visibility field's type is WPF's): its variable
                // section as it makes it, and its AddVariableCommand's call (AddVariable).
                var section = new VariableSectionViewModel(client.Model, valve.Variables);
                // A snapshot of the objects listed before the add, so the new row is the one whose
                // object is not among them.
                var listed = section.ViewModelCollection.Select(v => v.RelatedSimObject).ToList();

                // CreateObject only reports that the request was made; the variable itself arrives
                // later through the section's collection.
                Assert.True(valve.CreateObject("Variable"));

                var added = server.WaitFor(() => section.ViewModelCollection.FirstOrDefault(v => !listed.Contains(v.RelatedSimObject)), 180);
                // The server names the first added variable "Var1".
                Assert.Equal("Var1", added.RelatedSimObject.Name);
            }
        }
    }
}
