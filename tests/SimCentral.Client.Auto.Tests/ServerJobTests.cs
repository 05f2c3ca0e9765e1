using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using SimCentral.Client.Auto;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.Migration.MigrationSource;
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
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);

                Assert.Equal(new[] { 500.0, 100, 400 }, await variables.GetVariableValue(sim, new[] { valve + ".In.P", valve + ".DP", valve + ".Out.P" }));
            });
        }

        [Fact]
        public async Task GetModelBadgeStatus_gives_the_servers_badges_of_a_solved_and_of_a_loose_valve()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, _) = await SpecifiedValve(sc, 500, 10, 100);
                var models = sc.GetService<IModelManager>();
                string loose = await models.AddModel(sim, null, "Lib:process.Valve", 0, 200, 60000);

                // InputError, NotSolved, Stale, InputWarning, Disconnected, CustomError, CustomWarning.
                Assert.Equal(new bool[7], await models.GetModelBadgeStatus(sim, valve));
                Assert.Equal(new[] { false, true, false, false, false, false, false }, await models.GetModelBadgeStatus(sim, loose));
            });
        }

        [Fact]
        public async Task SetVariableIsTrackingGlobalOff_is_read_back()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500);

                Assert.True(await variables.SetVariableIsTrackingGlobalOff(sim, valve + ".DP", true));

                Assert.True(await variables.GetVariableIsTrackingGlobalOff(sim, valve + ".DP"));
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
        public async Task AddSISOConnectionModel_inserts_a_valve_into_a_connector_and_the_outlet_is_solved_through_it()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                string product = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Product", 400, 0, 60000);
                var connectors = sc.GetService<IConnectorManager>();
                string connector = await connectors.AddConnector(sim, null, valve + ".Out", product + ".In", 120000);

                // The new valve's ports by its model's name, the connector's outlet moved to its inlet.
                await connectors.AddSISOConnectionModel(sim, null, "Lib:process.Valve", null, "Valve.In&" + connector, "Valve.Out&" + product + ".In", 200, 0, 120000);
                // The server turns its solve on sufficiency off for the insertion and on again after its
                // answer, which the client hears of with the next change (the first valve's drop set
                // again); a specification set while the client sees it off waits for a solve tick that
                // never comes.
                Assert.True(await variables.SetVariableValue(sim, valve + ".DP", 100.0));
                var simulation = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim);
                await Until(() => Task.FromResult(simulation.SolveSufficiencyMode), mode => mode == SimCentral.Client.DataServices.Helpers.CommonConstants.SolveSufficiencyEnabled.On);
                Assert.True(await variables.SetVariableSpecification(sim, "Valve2.DP", true));
                Assert.True(await variables.SetVariableValue(sim, "Valve2.DP", 25.0));

                Assert.Equal(375.0, await variables.GetVariableValue(sim, product + ".In.P"));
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
                var listed = (ExternalType.ScenarioStatus[])await Until(() => scenarios.GetScenarios(sim), l => ((Array)l).Length > 0);

                string scenario = Assert.Single(listed).name;
                Assert.True(await scenarios.RunScenario(sim, scenario));
                // The server's run state Ran (its run engine's Completed), by the name its enum
                // declares it with, which the client's scenario (039) reads too.
                Assert.Equal("Ran", ((ExternalType.ScenarioStatus)await scenarios.GetScenarioStatus(sim, scenario)).runStatus);
            });
        }

        [Fact]
        public async Task An_unknown_scenarios_status_is_refused_with_the_servers_message()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);

                Exception error = await Record.ExceptionAsync(() => sc.GetService<IScenarioManager>().GetScenarioStatus(sim, "NoScen1"));

                Assert.Contains("Could not get Scenario: NoScen1", error?.Message);
            });
        }

        [Fact]
        public async Task A_heat_curve_dropped_on_the_flowsheet_is_listed_and_given_a_library_fluid_its_points_are_read()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var thermoDiagrams = sc.GetService<IThermoDiagramManager>();

                // As the canvas's drop of the palette's heat curve (048's DragDropHeatCurveInstantiator).
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                Assert.True(flowsheet.CreateObject("HeatCurve", null, new Dictionary<string, double> { { "X", 50 }, { "Y", 50 } }, new Dictionary<string, string>()));
                Assert.Equal(new[] { "HC1" }, await Until(() => thermoDiagrams.GetHeatCurves(sim), l => l.Length > 0));
                Assert.Empty(await thermoDiagrams.GetPhaseEnvelopes(sim));

                // A library fluid of two petroleum components dropped on the curve (048's FluidTypeForThermoDiagramHandler
                // sends the palette item's key), half of each by mass (the curve's component grid): the curve runs from
                // the fluid's temperature and pressure to 450 K, through its bubble and dew points.
                var (library, _) = await PetroleumFluid(sc);
                var heatCurve = await Until(() => Task.FromResult(flowsheet.GetHeatCurves().Cast<SimObject>().FirstOrDefault()));
                var fluidType = await Until(() => Task.FromResult(library.FluidTypes.Cast<SimObject>().FirstOrDefault()));
                Assert.True(await heatCurve.UpdateValueOnServer("FluidTypeStr", fluidType.PrimaryKeyInfo.OriginalKey));
                foreach (string component in new[] { "NBP300", "NBP400" })
                {
                    Assert.True(await heatCurve.UpdateValueOnServer("FluidComponents:" + component, (double?)0.5));
                }
                Assert.True(await heatCurve.UpdateValueOnServer("EndingTemperature", "450"));

                // Its workbook's molar and mass sheets: a title, the groups, the headings, then a row per point.
                var workbook = new XSSFWorkbook(new MemoryStream((byte[])await thermoDiagrams.GetHeatCurveExcel(sim, "HC1")));
                List<IRow> Rows(string name) => Enumerable.Range(0, workbook.GetSheet(name).LastRowNum + 1).Select(workbook.GetSheet(name).GetRow).ToList();
                var rows = Rows("Heat Curve_MolarBasis");
                double[] Points(List<IRow> sheet, string heading) => sheet.Skip(3).Select(row => row.GetCell(sheet[2].Cells.Single(h => h.ToString().StartsWith(heading)).ColumnIndex).NumericCellValue).ToArray();
                double[] temperatures = Points(rows, "Temperature"), vapourFractions = Points(rows, "Vapor Fraction");
                double[] weightFractions = Points(Rows("Heat Curve_MassBasis"), "Vapor Weight Fraction");

                Assert.Equal((298.15, 450.0), (Math.Round(temperatures.First(), 6), Math.Round(temperatures.Last(), 6)));
                Assert.True(temperatures.Zip(temperatures.Skip(1), (t1, t2) => t1 < t2).All(rising => rising));
                Assert.Equal(0.0, vapourFractions.First());
                Assert.Equal(1.0, vapourFractions.Last());
                Assert.True(vapourFractions.Zip(vapourFractions.Skip(1), (vf1, vf2) => vf1 <= vf2).All(rising => rising));
                var marks = rows.SelectMany(row => row.Cells).Where(c => c.CellType == CellType.String).Select(c => c.StringCellValue).ToList();
                Assert.Contains("Bubble Point", marks);
                Assert.Contains("Dew Point", marks);

                // The mass sheet's vapour fraction, from the phases' molecular weights: below the molar one where
                // there are two phases, the vapour being the lighter.
                Assert.Equal(0.0, weightFractions.First());
                Assert.All(vapourFractions.Zip(weightFractions, (vf, w) => (vf, w)).Where(p => p.vf > 0 && p.vf < 1), p => Assert.InRange(p.w, double.Epsilon, p.vf));

                // The liquid's columns, given where the fluid's liquid fraction says there is liquid: its molecular weight,
                // between the components' (72 and 110), on every row short of the dew point.
                int liquidMw = rows[2].Cells.Single(h => h.ToString().StartsWith("Molecular Weight") && rows[1].GetCell(h.ColumnIndex).ToString() == "Liquid Properties").ColumnIndex;
                Assert.All(rows.Skip(3).Zip(vapourFractions, (row, vf) => (row, vf)).Where(p => p.vf < 0.99), p => Assert.InRange(p.row.GetCell(liquidMw)?.NumericCellValue ?? 0, 72.0, 110.0));
            });
        }

        [Fact]
        public async Task Optimization_sets_reach_the_clients_copy_list_their_variables_and_are_updated()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                string valve = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);
                var sets = sc.GetService<IOptimizationSetManager>();
                // The client's copy of the sets fills from the simulation's browse monitor.
                Task<ExternalType.OptimizationSet> Set(string name, Func<ExternalType.OptimizationSet, bool> done) =>
                    Until(async () => (ExternalType.OptimizationSet)await sets.GetOptimizationSet(sim, name), done);

                Assert.True(await sets.CreateOptimizationSet(sim, "Opt1", "first"));
                Assert.Equal("first", (await Set("Opt1", set => set.description != null)).description);
                // A variable changes the set the client holds; a set made after it still arrives.
                Assert.True(await sets.CreateOptimizerVariables(sim, "Opt1", valve + ".In.P"));
                Assert.True(await sets.CreateOptimizationSet(sim, "Opt2", "second"));
                Assert.Equal("second", (await Set("Opt2", set => set.description != null)).description);

                var variable = Assert.Single((ExternalType.OptimizationVariable[])await sets.GetOptimizerVariables(sim, "Opt1"));
                Assert.Equal((valve + ".In.P", false), (variable.variable, variable.isActive));

                // An update returns once the server has applied each change (the client simulation's revision,
                // which the simulation's activities bring, has moved on), and the set is read back changed.
                var update = Task.Run(() => sets.UpdateOptimizationSet(sim, "Opt1", "changed", "Maximize", null));
                Assert.True(await Task.WhenAny(update, Task.Delay(TimeSpan.FromMinutes(3))) == update, "UpdateOptimizationSet did not return");
                Assert.True(await update);
                var updated = await Set("Opt1", set => set.objectiveGoal == "Maximize");

                Assert.Equal(("changed", "Maximize"), (updated.description, updated.objectiveGoal));
            });
        }

        [Fact]
        public async Task A_tag_collection_created_and_updated_is_read_back_alone_and_in_the_list()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var tags = sc.GetService<ITagCollectionManager>();

                Assert.True(await tags.CreateTagCollection(sim, "TC1", "first tags"));
                // No historian system is available here, so only the server can be set.
                Assert.True(await tags.UpdateTagCollection(sim, "TC1", null, "server1"));

                var listed = Assert.Single((ExternalType.TagCollection[])await tags.GetTagCollections(sim));
                var read = (ExternalType.TagCollection)await tags.GetTagCollection(sim, "TC1");
                foreach (var collection in new[] { listed, read })
                {
                    Assert.Equal(("TC1", "first tags", "server1"), (collection.name, collection.description, collection.server));
                }
            });
        }

        [Fact]
        public async Task IsExternalHistorianSystemSet_answers_whether_the_collection_reads_from_that_system()
        {
            // The AF SDK set up (its stand-in's store, empty), as the server's OSI PI add-in needs it: a new
            // collection reads from the server's first system, OSI PI's.
            Environment.SetEnvironmentVariable("OSISOFT_AF_STORE", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "afstore-" + Guid.NewGuid().ToString("N"))).FullName);
            try
            {
                await WithServer(async sc =>
                {
                    string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                    var tags = sc.GetService<ITagCollectionManager>();
                    Assert.True(await tags.CreateTagCollection(sim, "TC1", "tags"));

                    Assert.Equal(new[] { true, false }, new[] { await tags.IsExternalHistorianSystemSet(sim, "TC1", "OsiPiAttributes"), await tags.IsExternalHistorianSystemSet(sim, "TC1", "Aspen") });
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("OSISOFT_AF_STORE", null);
            }
        }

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

        [Fact]
        public async Task PasteRecords_of_a_valve_pressure_drop_is_solved_again()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                string flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.Name;

                Assert.True(await sc.GetService<ICopyPasteManager>().PasteRecords(sim, sim + "." + flowsheet + "." + valve + ".DP", "150", 60000));

                Assert.Equal(350.0, await Until(() => variables.GetVariableValue(sim, valve + ".Out.P"), value => 350.0.Equals(value)));
            });
        }

        [Fact]
        public async Task A_scenario_run_after_RevertSnapshot_solves_from_the_reverted_inputs()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                var snapshots = sc.GetService<ISnapshotManager>();
                string snapshot = await snapshots.CreateSnapshot(sim, 60000);
                await variables.SetVariableValue(sim, valve + ".DP", 250);
                Assert.True(await snapshots.RevertSnapshot(sim, snapshot, 60000));

                var scenarios = sc.GetService<IScenarioManager>();
                ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).CreateScenario();
                var listed = (ExternalType.ScenarioStatus[])await Until(() => scenarios.GetScenarios(sim), l => ((Array)l).Length > 0);

                Assert.True(await scenarios.RunScenario(sim, Assert.Single(listed).name));
                Assert.Equal(new[] { 100.0, 400 }, await variables.GetVariableValue(sim, new[] { valve + ".DP", valve + ".Out.P" }));
            });
        }

        [Fact]
        public async Task GetPortConnectionCount_counts_the_connector_on_a_valve_inlet()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var models = sc.GetService<IModelManager>();
                string feed = await models.AddModel(sim, null, "Lib:process.Feed", 0, 0, 60000);
                string valve = await models.AddModel(sim, null, "Lib:process.Valve", 100, 0, 60000);
                var connectors = sc.GetService<IConnectorManager>();
                await connectors.AddConnectionModel(sim, null, feed + ".Out", valve + ".In", "Lib:process.Stream", 120000);

                Assert.Equal(new object[] { 1, 0 }, new[] { await connectors.GetPortConnectionCount(sim, valve + ".In", 60000), await connectors.GetPortConnectionCount(sim, valve + ".Out", 60000) });
            });
        }

        [Fact]
        public async Task AddFlowsheet_adds_a_sub_flowsheet_to_the_main_flowsheet()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);

                Assert.Equal("FS1", await sc.GetService<IFlowsheetManager>().AddFlowsheet(sim, 300, 100, 60000));
            });
        }

        [Fact]
        public async Task CreateEquation_on_the_flowsheet_sets_the_valve_pressure_drop()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10);

                Assert.Contains("Eq1", await sc.GetService<IFlowsheetManager>().CreateEquation(sim, "Eq1", valve + ".DP = 12.5"));

                Assert.Equal(487.5, await Until(() => variables.GetVariableValue(sim, valve + ".Out.P"), value => 487.5.Equals(value)));
            });
        }

        /// <summary>A new simulation's valve with its inlet pressure and flow (and the pressure drop, when given) specified and set.</summary>
        private static async Task<(string Sim, string Valve, IVariableManager Variables)> SpecifiedValve(ISimCentral sc, params double[] values)
        {
            string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
            string valve = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);
            var variables = sc.GetService<IVariableManager>();
            string[] inputs = new[] { valve + ".In.P", valve + ".In.W", valve + ".DP" }.Take(values.Length).ToArray();
            foreach (string input in inputs)
            {
                Assert.True(await variables.SetVariableSpecification(sim, input, true));
            }

            Assert.True(await variables.SetVariableValue(sim, inputs, values));
            return (sim, valve, variables);
        }

        /// <summary>
        /// The value read again until it is <paramref name="done"/> (without it, until it is there), or the last one
        /// read after two minutes; until then a read that throws is tried again.
        /// </summary>
        private static async Task<T> Until<T>(Func<Task<T>> read, Func<T, bool> done = null)
        {
            for (var deadline = DateTime.UtcNow.AddMinutes(2); ; await Task.Delay(200))
            {
                try
                {
                    T value = await read();
                    if ((done?.Invoke(value) ?? value != null) || DateTime.UtcNow >= deadline)
                    {
                        return value;
                    }
                }
                catch (Exception) when (DateTime.UtcNow < deadline)
                {
                }
            }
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
                Assert.Equal(new[] { kept }, await Until(async () => ((ExternalType.SnapshotMetadata[])await snapshots.GetAllSnapshots(sim)).Select(s => s.name).ToArray(), l => l.Length == 1));
            });
        }

        [Fact]
        public async Task A_fluid_of_petroleum_and_migrated_components_in_a_library_is_flashed_by_the_thermo_in_a_simulation()
        {
            await WithServer(async sc =>
            {
                var (library, fluid) = await PetroleumFluid(sc);
                // The PPDX migration's user library, whose bank sample:BASE the fluid takes a component from.
                string ppdx = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "sample.ikc"));
                await new MigrationUOWSender(ServerFactory.ClientDataAccess).SendMigrationDataToServer("sample.ikc", ppdx, library);
                // The server takes the bank up once it sees the import's support file among the user libraries.
                Assert.Equal(true, await Until(() => sc.GetService<ILibraryManager>().AddComponent("Mine", fluid, "sample:BASE", new[] { "METHANE" }, 60000)));

                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                string feed = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.FluidFeed", 0, 0, 60000);
                Assert.True(await sc.GetService<IParameterManager>().UpdateParameterValue(sim, feed + ".Fluid", "Mine." + fluid));
                var variables = sc.GetService<IVariableManager>();
                await variables.SetVariableValue(sim, new[] { feed + ".z[NBP300]", feed + ".z[NBP400]", feed + ".z[METHANE]", feed + ".P" }, new[] { 0.4, 0.4, 0.2, 500 });
                var states = new double[3][];
                foreach (var (t, i) in new[] { (150.0, 0), (350.0, 1), (450.0, 2) })
                {
                    await variables.SetVariableValue(sim, feed + ".T", t);
                    states[i] = (double[])await variables.GetVariableValue(sim, new[] { feed + ".VF", feed + ".H" });
                }

                // All liquid below the bubble point, two phases between, all vapour above the dew point.
                Assert.Equal(0.0, states[0][0]);
                Assert.InRange(states[1][0], 0.01, 0.99);
                Assert.Equal(1.0, states[2][0]);
                Assert.True(states[0][1] < states[1][1] && states[1][1] < states[2][1]);
            });
        }

        [Fact]
        public async Task A_fluid_its_library_does_not_hold_reaches_the_clients_model_errors()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var models = sc.GetService<IModelManager>();
                string feed = await models.AddModel(sim, null, "Lib:process.FluidFeed", 0, 0, 60000);
                Assert.True(await sc.GetService<IParameterManager>().UpdateParameterValue(sim, feed + ".Fluid", "Lib.NoSuch"));

                // The client's model takes its errors from its IData item (the server's ERROR of the model).
                var options = new ApiOptions { UseClientAccess = "GetModelErrorMessages" };
                var errors = await Until(async () => (Dictionary<string, string>)await models.GetModelErrorMessages(sim, feed, options), e => e.Count > 0);

                Assert.Equal(new Dictionary<string, string> { { "Disconnected", "Fluid type NoSuch not found in the Repository Library Lib." } }, errors);
            });
        }

        /// <summary>A new library "Mine" with a fluid of the petroleum components NBP300 and NBP400.</summary>
        private static async Task<(SimCentral.Client.DataServices.Interfaces.ILibrary Library, string Fluid)> PetroleumFluid(ISimCentral sc)
        {
            var libraries = sc.GetService<ILibraryManager>();
            ServerFactory.ClientDataAccess.CreateLibrary("Mine");
            var library = await Until(() => Task.FromResult(ServerFactory.ClientDataModel.LibraryManager.FindLibrary("Mine")));
            Assert.True(await libraries.CreateEmptyFluid("Mine", 60000));
            string fluid = Assert.Single((string[])await libraries.GetFluids("Mine"));
            string[] petro = { "NBP300", "NBP400" };
            await libraries.AddComponent("Mine", fluid, null, petro, 60000);
            Assert.Equal(new[] { true, true }, await libraries.UpdatePetroComponent("Mine", fluid, petro, new[] { 300.0, 400.0 }, new[] { 0.65, 0.75 }, new[] { 72.0, 110.0 }));
            return (library, fluid);
        }

        [Fact]
        public async Task An_impossible_temperature_set_on_a_solved_fluid_feed_gives_the_model_an_error_message()
        {
            await WithServer(async sc =>
            {
                var (_, fluid) = await PetroleumFluid(sc);
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                string feed = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.FluidFeed", 0, 0, 60000);
                Assert.True(await sc.GetService<IParameterManager>().UpdateParameterValue(sim, feed + ".Fluid", "Mine." + fluid));
                var variables = sc.GetService<IVariableManager>();
                await variables.SetVariableValue(sim, new[] { feed + ".z[NBP300]", feed + ".z[NBP400]", feed + ".P", feed + ".T" }, new[] { 0.5, 0.5, 246, 350 });
                // The model's badges, as the client holds them.
                async Task<Dictionary<string, string>> Errors() => (Dictionary<string, string>)await sc.GetService<IModelManager>().GetModelErrorMessages(sim, feed, new { UseClientAccess = "GetModelErrorMessages" });
                Assert.DoesNotContain("NotSolved", (await Until(Errors, e => !e.ContainsKey("NotSolved"))).Keys);

                Assert.True(await variables.SetVariableValue(sim, feed + ".T", -49.5));

                Assert.Contains("NotSolved", (await Until(Errors, e => e.ContainsKey("NotSolved"))).Keys);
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
        public async Task A_parameter_added_to_a_library_model_and_updated_is_read_back_in_a_later_session()
        {
            await WithServer(
                async sc =>
                {
                    var libraries = sc.GetService<ILibraryManager>();
                    Assert.True(await libraries.AddParameter("process", "Valve", "Cv", "Real", "5", 60000));
                    Assert.True(await libraries.UpdateParameter("process", "Valve", "Cv", "7", 60000));
                    Assert.True(await libraries.AddParameter("process", "Valve", "Comments", "String", "Default Comments", 60000));
                },
                // A new session reads the library from the server.
                async sc =>
                {
                    var parameter = await Until(() => Task.FromResult(ServerFactory.ClientDataModel.LibraryManager.FindLibrary("process")?.Models.FirstOrDefault(m => m.Name == "Valve")?.Parameters.FirstOrDefault(p => p.Name == "Cv")));
                    Assert.Equal(("Cv", "Real", (object)7.0), (parameter.Name, parameter.ServerParameterType, parameter.Value));
                });
        }

        /// <summary>
        /// Two sessions at once: while one client is connected, a second client makes and renames fluids again
        /// and again; each change saves the library, whose write waits on a pool thread that both clients'
        /// channels also hold.
        /// </summary>
        [Fact]
        public async Task A_second_session_makes_and_renames_fluids_while_the_first_is_connected()
        {
            await WithServer(async sc =>
            {
                var domain = AppDomain.CreateDomain("second session", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    var second = (SecondSession)domain.CreateInstanceAndUnwrap(typeof(SecondSession).Assembly.FullName, typeof(SecondSession).FullName);
                    await Task.Run(() => second.CreateAndRenameFluids(5));
                    Assert.Equal(5, ((string[])await sc.GetService<ILibraryManager>().GetFluids("process")).Length);
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            });
        }

        /// <summary>A second client: ScAutomation in its own application domain, as another process has its own.</summary>
        public sealed class SecondSession : MarshalByRefObject
        {
            public void CreateAndRenameFluids(int count) => Task.Run(async () =>
            {
                var sc = (ISimCentral)await ScAutomation.Connect();
                var libraries = sc.GetService<ILibraryManager>();
                for (int i = 0; i < count; i++)
                {
                    Assert.True(await libraries.CreateFluid("process", "Fluid" + i, 30000));
                    Assert.True(await libraries.RenameFluid("process", "Fluid" + i, "Water" + i, 30000));
                }

                await sc.Disconnect();
            }).GetAwaiter().GetResult();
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

        /// <summary>The process library copied under another name and imported.</summary>
        private static async Task ImportProcessLibraryAs(ISimCentral sc, string name)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name + ".libx");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, File.ReadAllText(Path.Combine(ServerProcess.StandardLibraries, "process.libx")).Replace("<Name>process</Name>", "<Name>" + name + "</Name>"));
            Assert.True(await sc.GetService<ILibraryManager>().ImportLib(file, name, 120000));
        }
    }
}
