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
        public async Task CreateFluid_makes_a_fluid_of_the_name_given()
        {
            await WithServer(async sc =>
            {
                var libraries = sc.GetService<ILibraryManager>();

                Assert.True(await libraries.CreateFluid("process", "Water", 120000));

                Assert.Equal(new[] { "Water" }, (string[])await libraries.GetFluids("process"));
            });
        }

        [Fact]
        public async Task RenameFluid_renames_the_fluid_on_the_server_and_in_the_client()
        {
            await WithServer(async sc =>
            {
                var libraries = sc.GetService<ILibraryManager>();
                Assert.True(await libraries.CreateEmptyFluid("process", 120000));
                string fluid = Assert.Single((string[])await libraries.GetFluids("process"));

                Assert.True(await libraries.RenameFluid("process", fluid, "Water", 120000));
            },
            // A new session reads the library from the server.
            async sc => Assert.Equal(new[] { "Water" }, (string[])await sc.GetService<ILibraryManager>().GetFluids("process")));
        }

        [Fact]
        public async Task DeleteLib_deletes_an_imported_library()
        {
            await WithServer(async sc =>
            {
                await ImportProcessLibraryAs(sc, "pipes");

                // True once the server's answer has taken it out of the client's list.
                Assert.True(await sc.GetService<ILibraryManager>().DeleteLib("pipes", 120000));
            });
        }

        [Fact]
        public async Task A_library_imported_in_one_session_gives_its_models_in_a_later_session()
        {
            await WithServer(
                sc => ImportProcessLibraryAs(sc, "pipes"),
                async sc => Assert.True(await sc.GetService<ILibraryManager>().LoadModel("pipes", "Valve", 120000)));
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

        /// <summary>The process library copied under another name and imported.</summary>
        private static async Task ImportProcessLibraryAs(ISimCentral sc, string name)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name + ".libx");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, File.ReadAllText(Path.Combine(ServerProcess.StandardLibraries, "process.libx")).Replace("<Name>process</Name>", "<Name>" + name + "</Name>"));
            Assert.True(await sc.GetService<ILibraryManager>().ImportLib(file, name, 120000));
        }

        /// <summary>Each job in a session of its own, one after the other (library edits licensed: 3035).</summary>
        private static async Task WithServer(params Func<ISimCentral, Task>[] sessions)
        {
            using (var server = new ServerProcess(testLicenseServer: "3000;3000;3004;3004;3035;3035"))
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
                    foreach (var job in sessions)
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
                }
                finally
                {
                    File.WriteAllText(configPath, shipped);
                }
            }
        }
    }
}
