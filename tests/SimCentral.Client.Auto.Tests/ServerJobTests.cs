using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Client.Auto;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.Test.API;
using SimCentral.Scripting.Interface;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// ScAutomation against the server program (059), started by the test with its own licence setup; the
    /// shipped config.json beside the client is pointed at the test server's addresses (the tests that edit
    /// it run one at a time: xunit.runner.json).
    /// </summary>
    public class ServerJobTests
    {
        [Fact]
        public async Task Connect_reaches_the_session_and_Disconnect_drops_it()
        {
            // The standard library installed: connecting waits for the library list, which the server
            // answers once its libraries are open.
            await WithServer(sc =>
            {
                Assert.True(((ScAutomation)sc).SessionId >= 0);
                return Task.CompletedTask;
            });
        }

        [Fact]
        public async Task CreateSim_makes_and_opens_a_blank_simulation()
        {
            await WithServer(async sc =>
            {
                var simulations = sc.GetService<ISimulationManager>();
                string name = await simulations.CreateSim("tester", null, 120000);

                Assert.Contains(name, await simulations.GetOpenSimulations());
            });
        }

        [Fact]
        public async Task GetLibraries_lists_the_installed_standard_library()
        {
            await WithServer(async sc =>
            {
                object libraries = await sc.GetService<ILibraryManager>().GetLibraries();

                Assert.Contains("\"name\":\"process\"", JsonConvert.SerializeObject(libraries));
            });
        }

        [Fact]
        public async Task AddModel_adds_library_models_to_the_main_flowsheet()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var models = sc.GetService<IModelManager>();
                string feed = await models.AddModel(sim, null, "Lib:process.Feed", 0, 0, 60000);
                string valve = await models.AddModel(sim, null, "Lib:process.Valve", 100, 0, 60000);

                Assert.Equal(new[] { "Feed1", "Valve1" }, new[] { feed, valve });
            });
        }

        [Fact]
        public async Task SetVariableValue_is_solved_and_read_back_through_the_variable_manager()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                string valve = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);
                var variables = sc.GetService<IVariableManager>();
                string[] inputs = { valve + ".In.P", valve + ".In.W", valve + ".DP" };
                foreach (string input in inputs)
                {
                    Assert.True(await variables.SetVariableSpecification(sim, input, true));
                }

                Assert.True(await variables.SetVariableValue(sim, inputs, new[] { 500.0, 10, 100 }));

                Assert.Equal(new[] { 500.0, 100, 400 }, await variables.GetVariableValue(sim, new[] { valve + ".In.P", valve + ".DP", valve + ".Out.P" }));
            });
        }

        [Fact]
        public async Task AddConnectionModel_joins_a_feed_to_a_valve_and_the_valve_outlet_is_solved_from_the_feed()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var models = sc.GetService<IModelManager>();
                string feed = await models.AddModel(sim, null, "Lib:process.Feed", 0, 0, 60000);
                string valve = await models.AddModel(sim, null, "Lib:process.Valve", 100, 0, 60000);

                string name = await sc.GetService<IConnectorManager>().AddConnectionModel(sim, null, feed + ".Out", valve + ".In", "Lib:process.Stream", 120000);
                var connector = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.Connectors.Single(c => c.Name == name);
                Assert.Equal((feed + ".Out", valve + ".In"), (connector.FromPort, connector.ToPort));
                // The client holds it as a connection model with the model it uses.
                var connectionModel = Assert.IsAssignableFrom<SimCentral.Client.DataServices.Interfaces.IConnectionModel>(connector);
                Assert.Equal("Lib:process.Stream", connectionModel.ReferencedModel.FullModelType);
                Assert.NotEqual(0, connectionModel.ReferencedModel.ObjectId);
                Assert.Equal(connectionModel.ReferencedModel.Name, connectionModel.ConnModelName);

                var variables = sc.GetService<IVariableManager>();
                string[] inputs = { feed + ".Out.P", feed + ".Out.W", valve + ".DP" };
                foreach (string input in inputs)
                {
                    Assert.True(await variables.SetVariableSpecification(sim, input, true));
                }

                Assert.True(await variables.SetVariableValue(sim, inputs, new[] { 500.0, 10, 100 }));

                Assert.Equal(400.0, await variables.GetVariableValue(sim, valve + ".Out.P"));
            });
        }

        [Fact]
        public async Task RevertSnapshot_brings_back_the_value_taken()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                string valve = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);
                var variables = sc.GetService<IVariableManager>();
                var snapshots = sc.GetService<ISnapshotManager>();
                await variables.SetVariableValue(sim, valve + ".DP", 100);
                string snapshot = await snapshots.CreateSnapshot(sim, 60000);
                await variables.SetVariableValue(sim, valve + ".DP", 250);

                Assert.True(await snapshots.RevertSnapshot(sim, snapshot, 60000));

                Assert.Equal(100.0, await variables.GetVariableValue(sim, valve + ".DP"));
            });
        }

        [Fact]
        public async Task A_scenario_created_for_the_simulation_is_listed_run_and_its_status_read()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var scenarios = sc.GetService<IScenarioManager>();

                // As the scenario manager pane's Add does.
                ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).CreateScenario();
                ExternalType.ScenarioStatus[] listed = null;
                for (var deadline = DateTime.UtcNow.AddMinutes(2); DateTime.UtcNow < deadline && !(listed?.Length > 0); await Task.Delay(200))
                {
                    listed = (ExternalType.ScenarioStatus[])await scenarios.GetScenarios(sim);
                }

                string scenario = Assert.Single(listed).name;
                Assert.True(await scenarios.RunScenario(sim, scenario));
                // The server's run state Ran (its run engine's Completed), by the name its enum
                // declares it with, which the client's scenario (039) reads too.
                Assert.Equal("Ran", ((ExternalType.ScenarioStatus)await scenarios.GetScenarioStatus(sim, scenario)).runStatus);
            });
        }

        [Fact]
        public async Task A_closed_simulation_is_opened_again_and_closed_with_the_others()
        {
            await WithServer(async sc =>
            {
                var simulations = sc.GetService<ISimulationManager>();
                string sim = await simulations.CreateSim("tester", null, 120000);

                // Each reads the simulation's error status (its IData item SIMULATIONERRORS); the
                // open waits until the server has the simulation ready.
                Assert.True(await simulations.CloseSimulation(sim, false, 120000));
                Assert.DoesNotContain(sim, await simulations.GetOpenSimulations());
                Assert.True(await simulations.OpenSimulation(sim, 120000));
                Assert.Contains(sim, await simulations.GetOpenSimulations());
                Assert.Equal(1, Convert.ToInt32(await simulations.CloseOpenSimulations(120000)));
            });
        }

        [Fact]
        public async Task RenameModel_renames_the_model_on_the_server_and_in_the_client()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var models = sc.GetService<IModelManager>();
                string valve = await models.AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);

                // True once the client's flowsheet holds the model under the name the server gave it.
                Assert.True(await models.RenameModel(sim, valve, "V9", 120000));
            });
        }

        [Fact]
        public async Task RenameSim_renames_the_open_simulation_in_the_client()
        {
            await WithServer(async sc =>
            {
                var simulations = sc.GetService<ISimulationManager>();
                string sim = await simulations.CreateSim("tester", null, 120000);

                Assert.True(await simulations.RenameSim(sim, "Renamed", 120000));

                Assert.Equal(new[] { "Renamed" }, await simulations.GetOpenSimulations());
            });
        }

        [Fact]
        public async Task RenameSnapshot_renames_the_snapshot_the_client_lists()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var snapshots = sc.GetService<ISnapshotManager>();
                string snapshot = await snapshots.CreateSnapshot(sim, 60000);

                Assert.True(await snapshots.RenameSnapshot(sim, snapshot, "Renamed", 60000));

                Assert.Equal(new[] { "Renamed" }, ((ExternalType.SnapshotMetadata[])await snapshots.GetAllSnapshots(sim)).Select(s => s.name));
            });
        }

        [Fact]
        public async Task DeleteSnapshot_removes_the_snapshot_from_the_client_list()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var snapshots = sc.GetService<ISnapshotManager>();
                string kept = await snapshots.CreateSnapshot(sim, 60000);
                string deleted = await snapshots.CreateSnapshot(sim, 60000);

                Assert.True(await snapshots.DeleteSnapshot(sim, deleted, 60000));

                // The server tells the client of the removal after it answers the delete.
                string[] listed = null;
                for (var deadline = DateTime.UtcNow.AddMinutes(2); DateTime.UtcNow < deadline && !(listed?.Length == 1); await Task.Delay(200))
                {
                    listed = ((ExternalType.SnapshotMetadata[])await snapshots.GetAllSnapshots(sim)).Select(s => s.name).ToArray();
                }

                Assert.Equal(new[] { kept }, listed);
            });
        }

        private static async Task WithServer(Func<ISimCentral, Task> job)
        {
            using (var server = new ServerProcess(testLicenseServer: "3000;3000;3004;3004"))
            {
                string configPath = Path.Combine(Path.GetDirectoryName(typeof(ScAutomation).Assembly.Location), "config.json");
                string shipped = File.ReadAllText(configPath);
                JObject config = JObject.Parse(shipped);
                config["server"]["SimSessionBaseAddress"] = server.SimSessionAddress;
                config["server"]["IDataBaseAddress"] = server.IDataAddress;
                config["server"]["IBrowseBaseAddress"] = server.IBrowseAddress;
                File.WriteAllText(configPath, config.ToString());
                try
                {
                    var sc = (ISimCentral)await ScAutomation.Connect();
                    try
                    {
                        await job(sc);
                    }
                    finally
                    {
                        await sc.Disconnect();
                    }
                }
                finally
                {
                    File.WriteAllText(configPath, shipped);
                }
            }
        }
    }
}
