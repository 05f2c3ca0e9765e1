using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Ixvoto.Utilities.DependencyContainer;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;
using static SimCentral.Client.DataServices.Tests.ClientSession;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>
    /// The client data services against the server program (059), started by the test with its own licence
    /// setup; the client finds it at the addresses of its settings (App.config, from the test's variables).
    /// </summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_new_simulation_then_two_models_added_and_connected_through_the_client_model_arrive_through_the_callbacks()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                Assert.Equal("Sim 1", flowsheet.Sim.Name);
                flowsheet.RequestCreate(ValveAt(50));
                flowsheet.RequestCreate(ValveAt(250));
                server.WaitFor(() => flowsheet.Submodels.Count == 2 ? flowsheet : null);
                Assert.Equal(new[] { "Valve1", "Valve2" }, flowsheet.Submodels.Select(m => m.Name).OrderBy(n => n));

                Assert.True(flowsheet.CreateConnector("Model", "Lib:process.Stream", new Dictionary<string, double>(), new Dictionary<string, string>(), "Valve1.Out", "Valve2.In"));
                // The server joins them, and the connector comes back to the flowsheet with its ends.
                var connector = server.WaitFor(() => flowsheet.Connectors.FirstOrDefault());
                Assert.Equal(new[] { "Valve1.Out", "Valve2.In" }, new[] { connector.FromPort, connector.ToPort });
                Assert.DoesNotContain("Error:", server.Log());
            });
        }

        [Fact]
        public void Undo_takes_back_a_model_added_to_the_flowsheet()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                flowsheet.RequestCreate(ValveAt(50));
                server.WaitFor(() => flowsheet.Submodels.Count == 1 ? flowsheet : null);

                Assert.True(flowsheet.Sim.UndoRedoSimulation(true).Wait(60000));
                server.WaitFor(() => flowsheet.Submodels.Count == 0 ? flowsheet : null);
            });
        }

        [Fact]
        public void The_main_flowsheets_browse_monitor_attaches_an_added_model_by_its_server_id_and_the_models_own_monitor_its_variables()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                // The browse entity gives the model its type; it names the model by the id the callback gave it.
                var valve = MonitoredValve(server, flowsheet);
                Assert.Same(valve, flowsheet.Submodels.Single());
                Assert.True(valve.ObjectId > 0);
                Assert.True(server.WaitFor(() => valve.GetVariable("DP")).ObjectId > 0);
            });
        }

        [Fact]
        public void A_model_added_through_the_client_is_one_model_whichever_of_its_unit_of_work_and_the_browse_monitor_brings_it_first()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                monitoring.SetupMonitorForSimulation(flowsheet.Sim);
                monitoring.SetupMainFlowsheetMonitor(flowsheet.Sim);
                Func<IModel> browsed = () => flowsheet.Submodels.FirstOrDefault(m => m.FullModelType == "Lib:process.Valve");
                // The browse monitor first, as on a busy client: the poll tick that hands on the server's units of work (it
                // first tells the queue length; the browse and IData threads tell it too, and don't wait) waits for it.
                var sent = false;
                access.PropertyChanged += (_, _) =>
                {
                    if (sent && new StackTrace().ToString().Contains("BackgroundTimerTick"))
                    {
                        SpinWait.SpinUntil(() => browsed() != null, 120000);
                    }
                };

                // The create the palette's drop sends (RequestCreate); its reply comes after the flowsheet's unit of work.
                var create = new ItemMsg { ItemType = "Model", ModelType = "Lib:process.Valve", ObjectRevision = -1, Strings = new Dictionary<string, string>(), Doubles = ValveAt(50).GraphicalDoubles.ToDictionary(d => "GD:ParentCanvas:" + d.Key, d => d.Value) };
                sent = true;
                var reply = access.UpdateUnitOfWork(((SimObject)flowsheet).GetUnitOfWorkForItemMsg(create));
                server.WaitFor(() => reply.IsCompleted ? browsed() : null, 180);
                Assert.Same(browsed(), flowsheet.Submodels.Single());
            });
        }

        /// <summary>
        /// A valve added through the flowsheet, monitored as the simulation's view (when it opens) and the valve's
        /// property inspector (whose model monitor gives its variables) do.
        /// </summary>
        private IModel MonitoredValve(ServerProcess server, IFlowsheet flowsheet)
        {
            var monitoring = ServiceProvider.GetService<IMonitoringService>();
            monitoring.SetupMonitorForSimulation(flowsheet.Sim);
            monitoring.SetupMainFlowsheetMonitor(flowsheet.Sim);
            flowsheet.RequestCreate(ValveAt(50));
            var valve = server.WaitFor(() => flowsheet.Submodels.FirstOrDefault(m => m.FullModelType == "Lib:process.Valve"));
            Assert.True(monitoring.SetupMonitorForModel(valve));
            return valve;
        }

        [Fact]
        public void The_repositorys_unit_slates_are_listed()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                // As the desktop client does once connected.
                access.OnApplicationLoad();
                var model = ServerFactory.ClientDataModel;
                server.WaitFor(() => model.SlatesList.Count >= 3 ? model : null);
                Assert.Equal(new[] { "English", "Metric", "SI" }, model.SlatesList.Select(s => s.Name).OrderBy(n => n));
            });
        }

        /// <summary>
        /// Needs no server, but sets the client's data access and model as a session does, so it runs in this class,
        /// apart from the sessions.
        /// </summary>
        [Fact]
        public void The_repositorys_simulation_templates_are_listed_each_as_it_comes()
        {
            var access = Mock.Of<IClientDataAccess>();
            var templates = new SimulationTemplates();
            ServerFactory.Register(access, Mock.Of<IClientDataModel>(m => m.ClientDataAccess == access && m.SimulationTemplates == templates), Mock.Of<IClientCallbacks>());
            try
            {
                // As the monitoring service sets it up once the client is connected.
                typeof(IMonitoringService).Assembly.GetType(typeof(IMonitoringService).Namespace + ".BrowseRepositoryAttributes").GetMethod("SetupIBrowseForLibraryTemplate").Invoke(null, new object[] { templates });
                var monitor = (IInternalMonitor)templates.Monitor;
                foreach (var name in new[] { "Process", "Dynamics" })
                {
                    var template = new EntityInfo { UniqueKey = name, ValueCollection = new ValueCollection { new Value { DataType = ValueDataType.TypeString, Item = "{ \"ItemType\": \"SimulationTemplate\", \"Name\": \"" + name + "\" }" } } };
                    monitor.Entities.RaiseCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<EntityInfo> { template }));
                }

                Assert.Equal(new[] { "Process", "Dynamics" }, templates.Templates.Select(t => t.Name));
            }
            finally
            {
                templates.Monitor?.Dispose();
                ServerFactory.Reset();
            }
        }

        [Fact]
        public void A_library_is_created_and_one_is_imported_from_a_file_once()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var libraries = ServerFactory.ClientDataModel.LibraryManager;
                access.CreateLibrary(string.Empty);
                server.WaitFor(() => libraries.Libraries.Count == 2 ? libraries : null);

                // The library manager's import: a library file, named by the file.
                var file = Path.Combine(Path.GetTempPath(), "Pumps" + Guid.NewGuid().ToString("N").Substring(0, 6) + ".libx");
                var standard = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "SimCentral.Server.ConsoleServiceHost", "bin", "Debug", "net48", "DataFiles", "Product", "Library", "process.libx");
                File.WriteAllText(file, File.ReadAllText(standard).Replace("<Name>process</Name>", "<Name>" + Path.GetFileNameWithoutExtension(file) + "</Name>"));
                try
                {
                    Assert.True(string.IsNullOrEmpty(libraries.ImportLibrary(file)));
                    server.WaitFor(() => libraries.Libraries.FirstOrDefault(l => l.Name == Path.GetFileNameWithoutExtension(file)));
                    // A library of that name is there now: the import is refused unless forced (the server offers a free name).
                    Assert.False(string.IsNullOrEmpty(libraries.ImportLibrary(file)));
                }
                finally
                {
                    File.Delete(file);
                }
            });
        }

        [Fact]
        public void The_standard_librarys_models_reach_the_clients_library()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                // The library list's units of work, which the symbol palette and the model manager read.
                var process = ServerFactory.ClientDataModel.LibraryManager.Libraries.Single(l => l.Name == "process");
                server.WaitFor(() => process.Models.Count > 0 ? process : null);
                Assert.Superset(new HashSet<string> { "Feed", "Product", "Stream", "Valve" }, new HashSet<string>(process.Models.Select(m => m.Name)));
                // Each model's own unit of work, fetched by its handle in the library, gives its contents.
                var valve = process.Models.Single(m => m.Name == "Valve");
                // A model type, as the model editor (051's CanAddSubmodel) and its menus read it.
                Assert.Equal("ModelTemplate", valve.Classification);
                server.WaitFor(() => valve.Variables.FirstOrDefault(v => v.Name == "DP"));
                // Its ports come in the same unit of work, as its port declarations, not as submodels.
                Assert.Equal(new[] { "In", "Out" }, valve.PortDeclarations.Select(p => p.Name).OrderBy(n => n));
                Assert.Empty(valve.Submodels);
            });
        }

        /// <summary>Connects the client, creates a simulation and fetches its main flowsheet, as the client does on opening it.</summary>
        private static void WithNewSimulation(Action<ServerProcess, IClientDataAccess, IFlowsheet> job)
        {
            using (var server = new ServerProcess(testLicenseServer: "3000"))
            using (var client = new ClientSession(server, "SimCentral.Client.DataServices;SimCentral.Client.DataConnector.Model"))
            {
                Assert.True(client.Access.SessionId >= 0);
                job(server, client.Access, client.NewSimulation().MainFlowsheet);
            }
        }
    }
}
