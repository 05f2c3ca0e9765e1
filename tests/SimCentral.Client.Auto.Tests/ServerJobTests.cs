/*
 * Runs the automation interface against a real server process, one per test. WithServer starts the
 * server, points the client's config.json at it, then connects, runs and disconnects each session
 * in turn. A later session sees what an earlier one left on the server. The client's data model
 * (ServerFactory.ClientDataModel) fills from the server's answers after the calls return, so
 * checks on it wait through Until. Until polls for up to two minutes. The other helpers build
 * common fixtures: a valve with specified inputs, a tag collection over a file-based historian
 * store, a library fluid of petroleum components, and two valves linked by an equation.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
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
    public partial class ServerJobTests
    {
        [Fact]
        public async Task Connect_reaches_the_session_and_Disconnect_drops_it()
        {
            // The standard library installed: connecting waits for the library list, which the server
            // answers once its libraries are open.
            await WithServer(sc =>
            {
                // The cast to ScAutomation reaches SessionId, which a connected session holds as
                // zero or more. WithServer's finally then disconnects the session.
                Assert.True(((ScAutomation)sc).SessionId >= 0);
                // The job has nothing to wait for, so it hands back a completed task.
                return Task.CompletedTask;
            });
        }

        [Fact]
        public async Task CreateSim_makes_and_opens_a_blank_simulation()
        {
            await WithServer(async sc =>
            {
                var simulations = sc.GetService<ISimulationManager>();
                // The user name is "tester", with no template and a two-minute timeout, as every
                // test here creates its simulation.
                string name = await simulations.CreateSim("tester", null, 120000);

                // Creating a simulation also opens it, so its name is among the open ones.
                Assert.Contains(name, await simulations.GetOpenSimulations());
            });
        }

        [Fact]
        public async Task GetLibraries_lists_the_installed_standard_library()
        {
            await WithServer(async sc =>
            {
                // The library list comes back as an untyped object.
                object libraries = await sc.GetService<ILibraryManager>().GetLibraries();

                // Serializing the list to JSON lets the check look for the process library's name
                // field without depending on the returned type.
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
                // Each model's name is its type's name numbered per type, here the first Feed and
                // the first Valve.
                string feed = await models.AddModel(sim, null, "Lib:process.Feed", 0, 0, 60000);
                string valve = await models.AddModel(sim, null, "Lib:process.Valve", 100, 0, 60000);

                // Both names are compared together in add order: Feed1, then Valve1.
                Assert.Equal(new[] { "Feed1", "Valve1" }, new[] { feed, valve });
            });
        }

        [Fact]
        public async Task SetVariableValue_is_solved_and_read_back_through_the_variable_manager()
        {
            await WithServer(async sc =>
            {
                // Inlet pressure 500, flow 10 and drop 100, all specified and then solved.
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);

                // Worked through: the outlet pressure is 500 − 100 = 400. The three values are
                // read in one call, in the order asked.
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
                // Placed at y 200 with nothing specified or connected, so it stays unsolved.
                string loose = await models.AddModel(sim, null, "Lib:process.Valve", 0, 200, 60000);

                // InputError, NotSolved, Stale, InputWarning, Disconnected, CustomError, CustomWarning.
                Assert.Equal(new bool[7], await models.GetModelBadgeStatus(sim, valve));
                // The loose valve shows only NotSolved, the second badge, and no Disconnected
                // badge even with nothing joined.
                Assert.Equal(new[] { false, true, false, false, false, false, false }, await models.GetModelBadgeStatus(sim, loose));
            });
        }

        [Fact]
        public async Task SetVariableIsTrackingGlobalOff_is_read_back()
        {
            await WithServer(async sc =>
            {
                // Only the inlet pressure is given, which is enough to have a DP variable to flag.
                var (sim, valve, variables) = await SpecifiedValve(sc, 500);

                // The flag is set on one variable, and the answer says whether the server took it.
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
                // Read at once without Until, so the client's flowsheet must already hold the
                // connector when AddConnectionModel returns. Single fails if the returned name
                // matches none or several.
                var connector = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.Connectors.Single(c => c.Name == name);
                Assert.Equal((feed + ".Out", valve + ".In"), (connector.FromPort, connector.ToPort));
                // The client holds it as a connection model with the model it uses.
                var connectionModel = Assert.IsAssignableFrom<SimCentral.Client.DataServices.Interfaces.IConnectionModel>(connector);
                Assert.Equal("Lib:process.Stream", connectionModel.ReferencedModel.FullModelType);
                // A non-zero ObjectId shows the referenced model was created on the server, not
                // only named.
                Assert.NotEqual(0, connectionModel.ReferencedModel.ObjectId);
                // The connection model is named after the model it references.
                Assert.Equal(connectionModel.ReferencedModel.Name, connectionModel.ConnModelName);

                var variables = sc.GetService<IVariableManager>();
                // The feed's outlet pressure and flow and the valve's drop. The valve's inlet
                // takes the feed's values through the stream.
                string[] inputs = { feed + ".Out.P", feed + ".Out.W", valve + ".DP" };
                foreach (string input in inputs)
                {
                    Assert.True(await variables.SetVariableSpecification(sim, input, true));
                }

                // All three values are set in one call, and the stream carries the feed's 500 kPa
                // into the valve.
                Assert.True(await variables.SetVariableValue(sim, inputs, new[] { 500.0, 10, 100 }));

                // Worked through: the feed's 500 kPa less the 100 kPa drop gives 400 at the
                // valve's outlet.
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
                // The drop is set without being specified. The snapshot only needs a value to
                // hold.
                await variables.SetVariableValue(sim, valve + ".DP", 100);
                // The snapshot holds DP = 100. The name it answers with identifies it in the
                // revert.
                string snapshot = await snapshots.CreateSnapshot(sim, 60000);
                await variables.SetVariableValue(sim, valve + ".DP", 250);

                // The revert answers true, so DP is back to the snapshot's 100 rather than the 250
                // set after it.
                Assert.True(await snapshots.RevertSnapshot(sim, snapshot, 60000));

                Assert.Equal(100.0, await variables.GetVariableValue(sim, valve + ".DP"));
            });
        }

        [Fact]
        public async Task Review_applies_the_snapshot_again_and_answers_for_the_default_snapshot_too()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                var snapshots = sc.GetService<ISnapshotManager>();
                // Taken while DP is 100, before the change below.
                string snapshot = await snapshots.CreateSnapshot(sim, 60000);
                await variables.SetVariableValue(sim, valve + ".DP", 250);

                // No key variable outside its tolerance (a pressure's overridden here): no review text.
                Assert.Null(await snapshots.Review(sim, snapshot, "[{\"VariableName\":\"P\",\"Tolerance\":0.01}]", 60000));
                // The review applied the snapshot again, so DP is 100 and the outlet 500 − 100 =
                // 400 once more, not 250 and 250.
                Assert.Equal(new[] { 100.0, 400 }, await variables.GetVariableValue(sim, new[] { valve + ".DP", valve + ".Out.P" }));
                // Without a name, the simulation's default snapshot.
                Assert.Null(await snapshots.Review(sim, null, null, 60000));
            });
        }

        [Fact]
        public async Task The_snapshot_export_answers_with_the_simulations_snapshots()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                string snapshot = await sc.GetService<ISnapshotManager>().CreateSnapshot(sim, 60000);
                // An ExpandoObject stands in for the JSON-shaped input the export reads, with
                // simulationName and timeOut members.
                dynamic input = new System.Dynamic.ExpandoObject();
                input.simulationName = sim;
                input.timeOut = 60000;

                // The cast to object binds the call statically. Passing the dynamic value would
                // make the call itself dynamic.
                object answer = await new SimCentral.Client.Test.API.Export.SnapshotExport().GetAllSnapshots((object)input);

                // IsType checks the answer's exact type before the names are read from it.
                Assert.Contains(snapshot, Assert.IsType<ExternalType.SnapshotMetadata[]>(answer).Select(s => s.name));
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
                // GetScenarios answers an object, which is cast to Array for the length check and
                // to the typed array once the list is non-empty.
                var listed = (ExternalType.ScenarioStatus[])await Until(() => scenarios.GetScenarios(sim), l => ((Array)l).Length > 0);

                // Single fails unless exactly one scenario is listed, and gives its name for the
                // run.
                string scenario = Assert.Single(listed).name;
                // The run answers true before its status is read.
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

                // Record.ExceptionAsync returns the exception thrown, or null when the call
                // succeeds.
                Exception error = await Record.ExceptionAsync(() => sc.GetService<IScenarioManager>().GetScenarioStatus(sim, "NoScen1"));

                // With error null, error?.Message is null and Contains fails as an assertion
                // rather than with a NullReferenceException.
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
                // The object type name "HeatCurve", with no parent, position 50, 50 and no string
                // properties. The answer says whether the client sent it.
                Assert.True(flowsheet.CreateObject("HeatCurve", null, new Dictionary<string, double> { { "X", 50 }, { "Y", 50 } }, new Dictionary<string, string>()));
                // The server names the first heat curve HC1. GetHeatCurves is polled until the
                // list is non-empty, then compared in full.
                Assert.Equal(new[] { "HC1" }, await Until(() => thermoDiagrams.GetHeatCurves(sim), l => l.Length > 0));
                // Dropping a heat curve adds no phase envelope.
                Assert.Empty(await thermoDiagrams.GetPhaseEnvelopes(sim));

                // A library fluid of two petroleum components dropped on the curve (048's FluidTypeForThermoDiagramHandler
                // sends the palette item's key), half of each by mass (the curve's component grid): the curve runs from
                // the fluid's temperature and pressure to 450 K, through its bubble and dew points.
                var (library, _) = await PetroleumFluid(sc);
                // The client's copy of the heat curve as a SimObject, which can update single
                // properties on the server.
                var heatCurve = await Until(() => Task.FromResult(flowsheet.GetHeatCurves().Cast<SimObject>().FirstOrDefault()));
                // The library's first fluid type, waited for because the library fills from the
                // server.
                var fluidType = await Until(() => Task.FromResult(library.FluidTypes.Cast<SimObject>().FirstOrDefault()));
                // The fluid is given by its primary key's original key, the value the palette item
                // carries.
                Assert.True(await heatCurve.UpdateValueOnServer("FluidTypeStr", fluidType.PrimaryKeyInfo.OriginalKey));
                foreach (string component in new[] { "NBP300", "NBP400" })
                {
                    // Each component gets a mass fraction of 0.5. The value is cast to double? so
                    // the property receives a nullable double.
                    Assert.True(await heatCurve.UpdateValueOnServer("FluidComponents:" + component, (double?)0.5));
                }
                // The end temperature is sent as a string, 450.
                Assert.True(await heatCurve.UpdateValueOnServer("EndingTemperature", "450"));

                // Its workbook's molar and mass sheets: a title, the groups, the headings, then a row per point.
                var workbook = new XSSFWorkbook(new MemoryStream((byte[])await thermoDiagrams.GetHeatCurveExcel(sim, "HC1")));
                // Rows reads every row of a named sheet from 0 to LastRowNum inclusive, in sheet
                // order.
                List<IRow> Rows(string name) => Enumerable.Range(0, workbook.GetSheet(name).LastRowNum + 1).Select(workbook.GetSheet(name).GetRow).ToList();
                var rows = Rows("Heat Curve_MolarBasis");
                // Points skips the title, group and heading rows (0 to 2). It finds the column in
                // row 2 whose heading starts with the given text and reads that column's number on
                // every later row. Single fails if no heading matches or more than one does.
                double[] Points(List<IRow> sheet, string heading) => sheet.Skip(3).Select(row => row.GetCell(sheet[2].Cells.Single(h => h.ToString().StartsWith(heading)).ColumnIndex).NumericCellValue).ToArray();
                // Both columns come from the molar sheet, so their rows line up point for point.
                double[] temperatures = Points(rows, "Temperature"), vapourFractions = Points(rows, "Vapor Fraction");
                // The mass sheet's vapour weight fraction, one value per point in the same order.
                double[] weightFractions = Points(Rows("Heat Curve_MassBasis"), "Vapor Weight Fraction");

                // Both ends are rounded to six places before comparing, so a tiny difference in
                // the written doubles does not fail the match.
                Assert.Equal((298.15, 450.0), (Math.Round(temperatures.First(), 6), Math.Round(temperatures.Last(), 6)));
                // Zipping each temperature with the next checks that every step rises strictly.
                Assert.True(temperatures.Zip(temperatures.Skip(1), (t1, t2) => t1 < t2).All(rising => rising));
                Assert.Equal(0.0, vapourFractions.First());
                Assert.Equal(1.0, vapourFractions.Last());
                // Vapour fractions never fall from one point to the next. Equal neighbours are
                // allowed.
                Assert.True(vapourFractions.Zip(vapourFractions.Skip(1), (vf1, vf2) => vf1 <= vf2).All(rising => rising));
                // All string cells on the molar sheet, where the bubble and dew point marks are
                // written.
                var marks = rows.SelectMany(row => row.Cells).Where(c => c.CellType == CellType.String).Select(c => c.StringCellValue).ToList();
                Assert.Contains("Bubble Point", marks);
                Assert.Contains("Dew Point", marks);

                // The mass sheet's vapour fraction, from the phases' molecular weights: below the molar one where
                // there are two phases, the vapour being the lighter.
                Assert.Equal(0.0, weightFractions.First());
                // Only the two-phase points (0 < vf < 1) are checked. Each weight fraction must
                // lie between the smallest positive double and the molar fraction, so zero fails
                // too.
                Assert.All(vapourFractions.Zip(weightFractions, (vf, w) => (vf, w)).Where(p => p.vf > 0 && p.vf < 1), p => Assert.InRange(p.w, double.Epsilon, p.vf));

                // The liquid's columns, given where the fluid's liquid fraction says there is liquid: its molecular weight,
                // between the components' (72 and 110), on every row short of the dew point.
                int liquidMw = rows[2].Cells.Single(h => h.ToString().StartsWith("Molecular Weight") && rows[1].GetCell(h.ColumnIndex).ToString() == "Liquid Properties").ColumnIndex;
                // Rows are paired with their vapour fractions, and those at 0.99 or above are
                // skipped. A missing cell reads as 0, which fails the 72 to 110 range.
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
                // A non-null description shows that the client's copy holds the set.
                Assert.Equal("first", (await Set("Opt1", set => set.description != null)).description);
                // A variable changes the set the client holds; a set made after it still arrives.
                Assert.True(await sets.CreateOptimizerVariables(sim, "Opt1", valve + ".In.P"));
                Assert.True(await sets.CreateOptimizationSet(sim, "Opt2", "second"));
                Assert.Equal("second", (await Set("Opt2", set => set.description != null)).description);

                var variable = Assert.Single((ExternalType.OptimizationVariable[])await sets.GetOptimizerVariables(sim, "Opt1"));
                // A variable added this way starts inactive.
                Assert.Equal((valve + ".In.P", false), (variable.variable, variable.isActive));

                // An update returns once the server has applied each change (the client simulation's revision,
                // which the simulation's activities bring, has moved on), and the set is read back changed.
                var update = Task.Run(() => sets.UpdateOptimizationSet(sim, "Opt1", "changed", "Maximize", null));
                // The update must finish within three minutes, or the test fails with the message
                // given.
                Assert.True(await Task.WhenAny(update, Task.Delay(TimeSpan.FromMinutes(3))) == update, "UpdateOptimizationSet did not return");
                Assert.True(await update);
                // Read again until the goal shows Maximize, because the client's copy follows the
                // server.
                var updated = await Set("Opt1", set => set.objectiveGoal == "Maximize");

                Assert.Equal(("changed", "Maximize"), (updated.description, updated.objectiveGoal));
            });
        }

        [Fact]
        public async Task RunOptimization_moves_the_active_variable_within_its_bounds_towards_each_goal()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                var sets = sc.GetService<IOptimizationSetManager>();
                Assert.True(await sets.CreateOptimizationSet(sim, "Opt1", "valve"));
                // Listed by the client, where UpdateOptimizationSet looks it up.
                await Until(() => Task.FromResult(SimCentral.Client.DataServices.Interfaces.OptimizationSetsAddInHelper.GetSimulationOptimizationSets(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim)).OptimizationSets.FirstOrDefault(set => set.Name == "Opt1")));
                Assert.True(await sets.CreateOptimizerVariables(sim, "Opt1", valve + ".DP"));
                // DP is bounded between 20 and 300 kPa.
                Assert.True(await sets.UpdateOptimizerVariableBounds(sim, "Opt1", valve + ".DP", 20.0, 300.0));
                // Only active variables are moved by the optimiser.
                Assert.True(await sets.UpdateOptimizerVariableActiveState(sim, "Opt1", valve + ".DP", true));

                // Out.P = In.P - DP: the lowest outlet pressure at the largest pressure drop, the highest at the smallest.
                foreach (var (goal, dp) in new[] { ("Minimize", 300.0), ("Maximize", 20.0) })
                {
                    // A null description leaves it unchanged. The objective is the valve's outlet
                    // pressure.
                    Assert.True(await sets.UpdateOptimizationSet(sim, "Opt1", null, goal, valve + ".Out.P"));
                    Assert.True(await sets.RunOptimization(sim, "Opt1"));

                    // Worked through: Minimize drives DP to its bound of 300, so Out.P = 500 − 300
                    // = 200. Maximize drives DP to 20, so Out.P = 480.
                    Assert.Equal(new[] { dp, 500 - dp }, await variables.GetVariableValue(sim, new[] { valve + ".DP", valve + ".Out.P" }));
                    // The run status is polled until it reads Optimized, because the client's copy
                    // takes the status after the run.
                    Assert.Equal("Optimized", (await Until(async () => (ExternalType.OptimizationSet)await sets.GetOptimizationSet(sim, "Opt1"), set => set.runStatus == "Optimized")).runStatus);
                }
            });
        }

        [Fact]
        public async Task An_optimization_set_run_with_RunState_Start_as_the_manager_pane_sends_it_converges()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, _) = await SpecifiedValve(sc, 500, 10, 100);
                var sets = sc.GetService<IOptimizationSetManager>();
                Assert.True(await sets.CreateOptimizationSet(sim, "Opt1", "valve"));
                // The client's own set object, whose Update and RunState the pane uses. It is
                // waited for because it arrives through the browse monitor.
                var set = await Until(() => Task.FromResult(SimCentral.Client.DataServices.Interfaces.OptimizationSetsAddInHelper.GetSimulationOptimizationSets(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim)).OptimizationSets.FirstOrDefault(s => s.Name == "Opt1")));
                Assert.True(await sets.CreateOptimizerVariables(sim, "Opt1", valve + ".DP"));
                Assert.True(await sets.UpdateOptimizerVariableBounds(sim, "Opt1", valve + ".DP", 20.0, 300.0));
                Assert.True(await sets.UpdateOptimizerVariableActiveState(sim, "Opt1", valve + ".DP", true));
                // The goal is set before the run, so the run has an objective.
                Assert.True(await sets.UpdateOptimizationSet(sim, "Opt1", null, "Minimize", valve + ".Out.P"));

                // The manager pane's Run, which does not wait for the answer.
                _ = set.Update("RunState", OptimizationSet.OptimizationSetRunState.Start);

                // The same set object is polled until its RunState turns Optimized, or for two
                // minutes.
                Assert.Equal(OptimizationSet.OptimizationSetRunState.Optimized, (await Until(() => Task.FromResult(set), s => s.RunState == OptimizationSet.OptimizationSetRunState.Optimized)).RunState);
            });
        }

        [Fact]
        public async Task A_case_study_created_through_the_client_is_listed_by_its_case_studies()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                // The helper gives the simulation's case study collection in the client.
                var caseStudies = SimCentral.Client.DataServices.Interfaces.CaseStudyAddInHelper.GetSimulationCaseStudies(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim));

                // As the Case Study pane's Add makes it; the list fills from the simulation's browse monitor.
                Assert.True(await caseStudies.CreateCaseStudy());
                // The first case study made is named CaseStudy 1. The ?. lets a missing one fail
                // as a mismatch.
                Assert.Equal("CaseStudy 1", (await Until(() => Task.FromResult(caseStudies.CaseStudies.FirstOrDefault())))?.Name);
            });
        }

        [Fact]
        public async Task A_case_study_run_with_RunState_Update_as_the_desktop_sends_it_runs()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var studies = SimCentral.Client.DataServices.Interfaces.CaseStudyAddInHelper.GetSimulationCaseStudies(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim));
                Assert.True(await studies.CreateCaseStudy());
                // The client's case study object, once the browse monitor has added it.
                var study = await Until(() => Task.FromResult(studies.CaseStudies.FirstOrDefault()));

                // The case study pane's Run, which does not wait for the answer.
                _ = Task.Run(() => study.Update("RunState", CaseStudyRunState.Update));

                // Any state other than NeverRun counts as having run.
                Assert.NotEqual(CaseStudyRunState.NeverRun, (await Until(() => Task.FromResult(study), s => s.RunState != CaseStudyRunState.NeverRun)).RunState);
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

                // Single fails unless exactly one collection is listed.
                var listed = Assert.Single((ExternalType.TagCollection[])await tags.GetTagCollections(sim));
                var read = (ExternalType.TagCollection)await tags.GetTagCollection(sim, "TC1");
                // The listed and the separately read collection must agree on name, description
                // and server.
                foreach (var collection in new[] { listed, read })
                {
                    Assert.Equal(("TC1", "first tags", "server1"), (collection.name, collection.description, collection.server));
                }
            });
        }

        [Fact]
        public async Task The_tag_collection_export_answers_with_the_simulations_tag_collections()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                Assert.True(await sc.GetService<ITagCollectionManager>().CreateTagCollection(sim, "TC1", "tags"));
                dynamic input = new System.Dynamic.ExpandoObject();
                input.simulationName = sim;
                // A null apiOptions is passed as a member, so the export reads it as present and
                // empty.
                input.apiOptions = null;

                object answer = await new SimCentral.Client.Test.API.Export.TagCollectionExport().GetTagCollections((object)input);

                // IsType checks the exact array type, and Single that there is one collection,
                // TC1.
                Assert.Equal("TC1", Assert.Single(Assert.IsType<ExternalType.TagCollection[]>(answer)).name);
            });
        }

        [Fact]
        public async Task SetTimeSpan_sets_the_collections_time_span_read_back()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var tags = sc.GetService<ITagCollectionManager>();
                Assert.True(await tags.CreateTagCollection(sim, "TC1", "tags"));

                // The time span goes in and comes back as an hours:minutes:seconds string.
                Assert.True(await tags.SetTimeSpan(sim, "TC1", "01:30:00"));

                Assert.Equal("01:30:00", await tags.GetTimeSpan(sim, "TC1"));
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

                    // A new collection reads from the server's first historian system, so the
                    // first key answers true and the other false.
                    Assert.Equal(new[] { true, false }, new[] { await tags.IsExternalHistorianSystemSet(sim, "TC1", "OsiPiAttributes"), await tags.IsExternalHistorianSystemSet(sim, "TC1", "Aspen") });
                });
            }
            finally
            {
                // Cleared even when the test fails, so later tests in the run do not inherit the
                // store.
                Environment.SetEnvironmentVariable("OSISOFT_AF_STORE", null);
            }
        }

        [Fact]
        public async Task GetTagMappings_gives_the_ids_variables_are_mapped_by_and_GetTagMappingsValues_and_GetAverageValue_the_values_read()
        {
            await WithHistorian(async (sc, store) =>
            {
                var (sim, valve, _, tags) = await MappedValve(sc);
                // Each mapping's variable name may carry a path prefix.
                var mapped = (ExternalType.TagMapping[])await tags.GetTagMappings(sim, "TC1");
                // The name is cut at the last occurrence of the valve's name, so only the
                // valve-relative part is compared. The valve name must appear in each varName, or
                // Substring is given −1 and throws.
                Assert.Equal(new[] { valve + ".In.P", valve + ".In.W" }, mapped.Select(m => m.varName.Substring(m.varName.LastIndexOf(valve, StringComparison.Ordinal))));

                // Reads the tags' values from the store into the collection. The mappings below
                // then carry them.
                await tags.ReadTags(sim, "TC1");

                var values = (ExternalType.TagMapping[])await tags.GetTagMappingsValues(sim, "TC1");
                // The start time lies after the store's last values, so the later value of each
                // point is read: 600 kPa and 12 kg/s. The variables still read 500 and 10. Values
                // come back as strings, in mapping order.
                Assert.Equal(new[] { ("600", "500", "Good"), ("12", "10", "Good") }, values.Select(v => (v.tagValue, v.varValue, v.quality)));
                // The average of the pressure tag reads 600.
                Assert.Equal(600, ((ExternalType.Vtq)await tags.GetAverageValue(sim, "TC1", "Unit|Pressure")).value);
            });
        }

        [Fact]
        public async Task PreviewTags_reads_the_tags_and_ScreenTags_screens_them()
        {
            await WithHistorian(async (sc, store) =>
            {
                var (sim, _, _, tags) = await MappedValve(sc);
                // The preview only has to answer something.
                Assert.NotNull(await tags.PreviewTags(sim, "TC1"));

                Assert.True(await tags.ScreenTags(sim, "TC1"));
                // Screened values come back in the order of Names, as strings.
                Assert.Equal(new[] { "600", "12" }, await tags.GetScreenedValue(sim, "TC1", Names));
            });
        }

        [Fact]
        public async Task SetTags_and_UpdateModelVariableValue_give_the_valve_their_values_and_solve_its_outlet_each_time()
        {
            await WithHistorian(async (sc, store) =>
            {
                var (sim, valve, variables, tags) = await MappedValve(sc);
                // Reading, screening and setting tags run in that order. SetTags writes the
                // screened values into the mapped variables.
                await tags.ReadTags(sim, "TC1");
                Assert.True(await tags.ScreenTags(sim, "TC1"));
                Assert.True(await tags.SetTags(sim, "TC1"));
                // Worked through: In.P = 600 and In.W = 12 from the tags, and Out.P = 600 − 100 =
                // 500.
                Assert.Equal(new[] { 600.0, 12, 500 }, await variables.GetVariableValue(sim, new[] { valve + ".In.P", valve + ".In.W", valve + ".Out.P" }));

                // Once solved from the tags, the simulation is solved again from the next values.
                Assert.True(await tags.SetScreenedValue(sim, "TC1", "{\"Unit|Pressure\":\"550\"}"));
                Assert.True(await tags.SetTags(sim, "TC1"));
                // Worked through: 550 − 100 gives 450 at the outlet.
                Assert.Equal(450.0, await variables.GetVariableValue(sim, valve + ".Out.P"));
                // The JSON here is keyed by the variable's name rather than the tag's, and sets
                // In.P to 450 directly.
                Assert.True(await tags.UpdateModelVariableValue(sim, "TC1", "{\"" + valve + ".In.P\":\"450\"}"));
                // Worked through: 450 − 100 gives 350.
                Assert.Equal(350.0, await variables.GetVariableValue(sim, valve + ".Out.P"));
            });
        }

        [Fact]
        public async Task GetTags_puts_the_simulation_values_into_the_tags_WriteTags_records_them_and_DeleteHistoryAsync_deletes_them()
        {
            await WithHistorian(async (sc, store) =>
            {
                var (sim, _, _, tags) = await MappedValve(sc);
                // The pressure point's CSV file in the store, which the checks read directly to
                // see what was written.
                string pressure = Path.Combine(store, "PI", "PISRV", "P.csv");

                // GetTags copies the simulation's variable values into the collection's tags. The
                // status field reads OK.
                Assert.Equal("OK", ((ExternalType.StatusMessage)await tags.GetTags(sim, "TC1")).status);
                // The tags now hold the valve's own 500 and 10, in the order of Names.
                Assert.Equal(new[] { "500", "10" }, await tags.GetTagValue(sim, "TC1", Names));
                Assert.True(await tags.WriteTags(sim, "TC1"));
                // WriteTags appends a line at the collection's start time with the value 500 and
                // quality Good. The last line of the file shows it.
                Assert.EndsWith("2024-01-01T09:00:00Z,500,Good", File.ReadAllText(pressure).Trim());

                // Deleting history from a time between the store's first two values removes every
                // later line.
                Assert.True(await tags.DeleteHistoryAsync(sim, "TC1", "2024-01-01 00:30:00"));
                // The file is left with only its first value, 400.
                Assert.Equal("2024-01-01T00:00:00Z,400,Good", File.ReadAllText(pressure).Trim());
            });
        }

        [Fact]
        public async Task GetBadQualityOptions_and_GetLastGoodValue_read_back_what_was_set()
        {
            await WithHistorian(async (sc, store) =>
            {
                var (sim, _, _, tags) = await MappedValve(sc);
                // Bad-quality handling and last good values are set as JSON objects keyed by tag
                // name.
                Assert.True(await tags.SetBadQualityOptions(sim, "TC1", "{\"Unit|Flow\":\"Do Nothing\"}"));
                Assert.True(await tags.SetLastGoodValue(sim, "TC1", "{\"Unit|Pressure\":\"555\"}"));

                Assert.Equal(new[] { "Do Nothing" }, await tags.GetBadQualityOptions(sim, "TC1", new[] { "Unit|Flow" }));
                // Only the pressure tag was given a last good value. The flow tag reads back as an
                // empty string.
                Assert.Equal(new[] { "555", "" }, await tags.GetLastGoodValue(sim, "TC1", Names));
            });
        }

        /// <summary>The tags of the AF store <see cref="WithHistorian"/> makes.</summary>
        private static readonly string[] Names = { "Unit|Pressure", "Unit|Flow" };

        /// <summary>
        /// The server with the OSI PI add-in over an AF store (the AF SDK stand-in's) of its own: the database
        /// AFSRV\Plant, whose element Unit holds Pressure (kPa) and Flow (kg/s) over the PI points P and W, each with
        /// two values an hour apart; the job is given the store's folder.
        /// </summary>
        private static async Task WithHistorian(Func<ISimCentral, string, Task> job)
        {
            // A fresh folder per call, so parallel or repeated runs do not share a store.
            string store = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "afstore-" + Guid.NewGuid().ToString("N"))).FullName;
            Directory.CreateDirectory(Path.Combine(store, "AF", "AFSRV"));
            Directory.CreateDirectory(Path.Combine(store, "PI", "PISRV"));
            // The database file gives the element Unit two attributes, each tied to a point on
            // PISRV.
            File.WriteAllText(Path.Combine(store, "AF", "AFSRV", "Plant.xml"), @"<Database><Element Name=""Unit"">
                <Attribute Name=""Pressure"" UOM=""kPa"" PIPoint=""PISRV\P"" /><Attribute Name=""Flow"" UOM=""kg/s"" PIPoint=""PISRV\W"" />
              </Element></Database>");
            // Two pressure values an hour apart, 400 then 600. The later one is what a read after
            // them returns.
            File.WriteAllText(Path.Combine(store, "PI", "PISRV", "P.csv"), "2024-01-01T00:00:00Z,400\n2024-01-01T01:00:00Z,600\n");
            File.WriteAllText(Path.Combine(store, "PI", "PISRV", "W.csv"), "2024-01-01T00:00:00Z,8\n2024-01-01T01:00:00Z,12\n");
            // Set before the server starts, because the server's add-in reads the store's location
            // from the environment.
            Environment.SetEnvironmentVariable("OSISOFT_AF_STORE", store);
            try
            {
                // A single session, with the store's path passed on so tests can read the point
                // files.
                await WithServer(sc => job(sc, store));
            }
            finally
            {
                Environment.SetEnvironmentVariable("OSISOFT_AF_STORE", null);
                // The folder is deleted after the environment variable is cleared, even when the
                // job fails.
                Directory.Delete(store, true);
            }
        }

        /// <summary>
        /// A specified valve (500 kPa, 10 kg/s, 100 kPa; solved) and the tag collection TC1 on AFSRV\Plant, started
        /// after the store's last values, whose tags are mapped to the valve's inlet pressure and flow by the ids
        /// GetTagMappings gives.
        /// </summary>
        private static async Task<(string Sim, string Valve, IVariableManager Variables, ITagCollectionManager Tags)> MappedValve(ISimCentral sc)
        {
            // 500 kPa inlet, 10 kg/s and a 100 kPa drop, so the outlet solves to 400 before any
            // tag is read.
            var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
            var tags = sc.GetService<ITagCollectionManager>();
            Assert.True(await tags.CreateTagCollection(sim, "TC1", "tags"));
            // The collection's server is the database path AFSRV\Plant, written as a verbatim
            // string to keep the backslash.
            Assert.True(await tags.UpdateTagCollection(sim, "TC1", null, @"AFSRV\Plant"));
            // After the store's last values, so reads take the later values 600 and 12.
            Assert.True(await tags.SetStartDateTime(sim, "TC1", "2024-01-01 09:00:00"));
            // The search under Unit comes first, and it finds the tags added by full name next.
            await tags.SearchTags(sim, "TC1", "Unit");
            foreach (string name in Names)
            {
                Assert.True(await tags.AddTagByTagFullName(sim, "TC1", name));
            }

            // The ids to map by come from GetTagMappings, not from the tag names.
            var mappings = (ExternalType.TagMapping[])await tags.GetTagMappings(sim, "TC1");
            // Mappings are paired in returned order with In.P and In.W, so they must come back in
            // the order the tags were added. Zip stops at the shorter list.
            foreach (var (mapping, variable) in mappings.Zip(new[] { ".In.P", ".In.W" }, (m, v) => (m, v)))
            {
                // Each mapping id is tied to the valve's variable by its valve-relative name.
                Assert.True(await tags.UpdateVariableByPrimaryKey(sim, "TC1", mapping.tagMappingId, valve + variable));
            }

            return (sim, valve, variables, tags);
        }

        /// <summary>
        /// Each function in sessions runs in its own connection, one after another, against the
        /// same server. A later session sees what earlier ones saved.
        /// </summary>
        private static async Task WithServer(params Func<ISimCentral, Task>[] sessions)
        {
            // The automation blocks a pool thread on each wait for the client's next tick, which comes on a pool
            // thread; Mono adds no threads past the minimum while the CPUs are busy, so on two cores a second
            // simulation or session waited out its timeout (as the server program, 059, the test host raises it).
            System.Threading.ThreadPool.GetMinThreads(out _, out int completionPortThreads);
            // Raises the minimum worker threads to 100 so that waits blocking pool threads get
            // threads at once rather than after the pool's slow growth.
            System.Threading.ThreadPool.SetMinThreads(100, completionPortThreads);
            // The licence server string is passed as given. The using block disposes the server
            // process after every session.
            using (var server = new ServerProcess(testLicenseServer: "3000;3000;3004;3004;3035;3035"))
            {
                // The config file is the one beside the ScAutomation assembly, which Connect
                // reads.
                string configPath = Path.Combine(Path.GetDirectoryName(typeof(ScAutomation).Assembly.Location), "config.json");
                // The shipped text is kept whole so that it can be written back exactly.
                string shipped = File.ReadAllText(configPath);
                JObject config = JObject.Parse(shipped);
                config["server"]["SimSessionBaseAddress"] = server.SimSessionAddress;
                config["server"]["IDataBaseAddress"] = server.IDataAddress;
                config["server"]["IBrowseBaseAddress"] = server.IBrowseAddress;
                // Written before any Connect, so every session reaches this test's server.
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
                            // Disconnect runs even when the job throws, so the next session starts
                            // on a clean connection.
                            await sc.Disconnect();
                        }
                    }
                }
                finally
                {
                    // Restored in a finally, so a failing test does not leave the file pointing at
                    // a server that is gone.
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
                // The main flowsheet's name forms part of the full path the paste needs.
                string flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.Name;

                // The target is the full dotted path: simulation, flowsheet, valve, variable. The
                // pasted value is the text 150.
                Assert.True(await sc.GetService<ICopyPasteManager>().PasteRecords(sim, sim + "." + flowsheet + "." + valve + ".DP", "150", 60000));

                // 350.0.Equals(value) holds only when the boxed value is a double equal to 350, so
                // a value of another numeric type keeps the wait going. Worked through: 500 − 150
                // = 350.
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
                // The revert brings DP back to 100 before the scenario is made.
                Assert.True(await snapshots.RevertSnapshot(sim, snapshot, 60000));

                var scenarios = sc.GetService<IScenarioManager>();
                ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).CreateScenario();
                // The scenario is made through the client, so its listing is waited for.
                var listed = (ExternalType.ScenarioStatus[])await Until(() => scenarios.GetScenarios(sim), l => ((Array)l).Length > 0);

                Assert.True(await scenarios.RunScenario(sim, Assert.Single(listed).name));
                // The run solves from the reverted inputs, giving DP 100 and outlet 400, not 250
                // and 250.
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

                // The counts are compared as boxed objects, so they must come back as int: 1 for
                // the connected inlet and 0 for the free outlet.
                Assert.Equal(new object[] { 1, 0 }, new[] { await connectors.GetPortConnectionCount(sim, valve + ".In", 60000), await connectors.GetPortConnectionCount(sim, valve + ".Out", 60000) });
            });
        }

        [Fact]
        public async Task AddFlowsheet_adds_a_sub_flowsheet_to_the_main_flowsheet()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);

                // The first sub-flowsheet is named FS1. The numbers are its x and y on the main
                // flowsheet.
                Assert.Equal("FS1", await sc.GetService<IFlowsheetManager>().AddFlowsheet(sim, 300, 100, 60000));
            });
        }

        [Fact]
        public async Task CreateEquation_on_the_flowsheet_sets_the_valve_pressure_drop()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10);

                // Only inlet pressure and flow are specified, leaving DP for the equation to set.
                // The answer contains the equation's name.
                Assert.Contains("Eq1", await sc.GetService<IFlowsheetManager>().CreateEquation(sim, "Eq1", valve + ".DP = 12.5"));

                // Worked through: the equation gives DP = 12.5, so the outlet reads 500 − 12.5 =
                // 487.5.
                Assert.Equal(487.5, await Until(() => variables.GetVariableValue(sim, valve + ".Out.P"), value => 487.5.Equals(value)));
            });
        }

        [Fact]
        public async Task A_sub_flowsheet_is_renamed_and_another_removed()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var flowsheets = sc.GetService<IFlowsheetManager>();
                await flowsheets.AddFlowsheet(sim, 300, 100, 60000);
                // The second added flowsheet is named FS2.
                await flowsheets.AddFlowsheet(sim, 500, 100, 60000);

                // Renamed by its old name, with a 30-second timeout.
                Assert.True(await flowsheets.RenameFlowsheet(sim, "FS1", "Area7", 30000));
                Assert.True(await flowsheets.RemoveFlowsheet(sim, "FS2", 30000));
                // The client's main flowsheet lists only Area7: FS1 under its new name, with FS2
                // gone.
                Assert.Equal(new[] { "Area7" }, ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.GetGraphicalFlowsheets().Select(f => f.Name));
            });
        }

        [Fact]
        public async Task A_removed_equation_no_longer_sets_its_variable()
        {
            await WithServer(async sc =>
            {
                // Valve2.DP starts at 130 under Eq7.
                var (sim, variables) = await ValvesWithEquation(sc);

                // Removed by name. The client must already list Eq7, which the helper waits for.
                Assert.True(await sc.GetService<IFlowsheetManager>().RemoveEquation(sim, "Eq7", 30000));

                // Worked through: with Eq7 gone, Valve2.DP keeps its own 55, so Valve2's outlet
                // reads 500 − 55 = 445. Valve1's change to 150 does not reach it.
                Assert.Equal(new[] { 55.0, 445 }, await OwnValveDP(sim, variables));
            });
        }

        [Fact]
        public async Task An_equation_made_inactive_in_Process_mode_is_not_followed_and_made_active_is_again()
        {
            await WithServer(async sc =>
            {
                var (sim, variables) = await ValvesWithEquation(sc);
                var flowsheets = sc.GetService<IFlowsheetManager>();

                // Eq7 is switched off only in Process mode.
                Assert.True(await flowsheets.SetEquationActiveInMode(sim, "Eq7", "Process", false));
                // With Eq7 inactive, the same 55 and 445 read as with it removed.
                Assert.Equal(new[] { 55.0, 445 }, await OwnValveDP(sim, variables));

                // Valve2.DP is freed again so that the equation can set it once it is active.
                Assert.True(await variables.SetVariableSpecification(sim, "Valve2.DP", false));
                Assert.True(await flowsheets.SetEquationActiveInMode(sim, "Eq7", "Process", true));
                await variables.SetVariableValue(sim, "Valve1.DP", 120);
                // Worked through: active again, Eq7 gives 120 + 30 = 150. The value is polled with
                // a typed comparison until it arrives.
                Assert.Equal(150.0, await Until(() => variables.GetVariableValue(sim, "Valve2.DP"), value => 150.0.Equals(value)));
            });
        }

        [Fact]
        public async Task An_equation_made_inactive_in_Process_mode_is_removed()
        {
            await WithServer(async sc =>
            {
                var (sim, _) = await ValvesWithEquation(sc);
                var flowsheets = sc.GetService<IFlowsheetManager>();

                Assert.True(await flowsheets.SetEquationActiveInMode(sim, "Eq7", "Process", false));
                // An equation inactive in a mode can still be removed.
                Assert.True(await flowsheets.RemoveEquation(sim, "Eq7", 30000));
            });
        }

        /// <summary>Two valves (inlet pressure 500 and flow given), Valve1.DP 100 given and Valve2.DP set by the equation Eq7.</summary>
        private static async Task<(string Sim, IVariableManager Variables)> ValvesWithEquation(ISimCentral sc)
        {
            // Valve1 at 500, 10 and 100. Its name is not returned, because the equation and the
            // checks name Valve1 and Valve2 directly.
            var (sim, _, variables) = await SpecifiedValve(sc, 500, 10, 100);
            // The second valve is named Valve2, placed at x 100 and not connected.
            await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 100, 0, 60000);
            foreach (string input in new[] { "Valve2.In.P", "Valve2.In.W" })
            {
                Assert.True(await variables.SetVariableSpecification(sim, input, true));
            }

            // Valve2's inlet matches Valve1's, at 500 kPa and 10 kg/s.
            Assert.True(await variables.SetVariableValue(sim, new[] { "Valve2.In.P", "Valve2.In.W" }, new[] { 500.0, 10 }));
            await sc.GetService<IFlowsheetManager>().CreateEquation(sim, "Eq7", "Valve2.DP = Valve1.DP + 30");
            // Worked through: Eq7 gives Valve2.DP = 100 + 30 = 130. The solve is waited for until
            // the value is exactly 130.0.
            Assert.Equal(130.0, await Until(() => variables.GetVariableValue(sim, "Valve2.DP"), value => 130.0.Equals(value)));
            // Listed by the client, where the flowsheet manager's remove looks it up.
            await Until(() => Task.FromResult(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet.Equations.GetSimObject("Eq7")));
            return (sim, variables);
        }

        /// <summary>Valve2.DP given its own value (55) and Valve1.DP changed: Valve2's pressure drop and outlet pressure as solved.</summary>
        private static async Task<double[]> OwnValveDP(string sim, IVariableManager variables)
        {
            // Specified first, so the 55 set next is held rather than solved over.
            Assert.True(await variables.SetVariableSpecification(sim, "Valve2.DP", true));
            await variables.SetVariableValue(sim, "Valve2.DP", 55);
            // A changed Valve1.DP shows whether anything still ties Valve2.DP to it.
            await variables.SetVariableValue(sim, "Valve1.DP", 150);
            // A multi-name read answers an object, cast here to double[] in the order asked.
            return (double[])await variables.GetVariableValue(sim, new[] { "Valve2.DP", "Valve2.Out.P" });
        }

        /// <summary>A new simulation's valve with its inlet pressure and flow (and the pressure drop, when given) specified and set.</summary>
        private static async Task<(string Sim, string Valve, IVariableManager Variables)> SpecifiedValve(ISimCentral sc, params double[] values)
        {
            // Every call makes a new simulation, so tests never share a valve.
            string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
            string valve = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);
            var variables = sc.GetService<IVariableManager>();
            // The valve's inlet pressure, flow and drop are specified and set by Specify.
            await Specify(variables, sim, valve, values);
            return (sim, valve, variables);
        }

        /// <summary>The valve's inlet pressure and flow (and the pressure drop, when given) specified and set in the simulation's mode.</summary>
        private static async Task Specify(IVariableManager variables, string sim, string valve, params double[] values)
        {
            // Take keeps as many inputs as values: one value sets only In.P, two add In.W, and
            // three add DP. A fourth value would have no input to go to.
            string[] inputs = new[] { valve + ".In.P", valve + ".In.W", valve + ".DP" }.Take(values.Length).ToArray();
            foreach (string input in inputs)
            {
                // Each input is specified before any value is set, so the values land on specified
                // variables.
                Assert.True(await variables.SetVariableSpecification(sim, input, true));
            }

            // One call with all the values, so the simulation solves once with them together.
            Assert.True(await variables.SetVariableValue(sim, inputs, values));
        }

        /// <summary>
        /// The value read again until it is <paramref name="done"/> (without it, until it is there), or the last one
        /// read after two minutes; until then a read that throws is tried again.
        /// </summary>
        private static async Task<T> Until<T>(Func<Task<T>> read, Func<T, bool> done = null)
        {
            // The deadline is fixed before the first read. The 200 ms pause runs between tries,
            // never before the first.
            for (var deadline = DateTime.UtcNow.AddMinutes(2); ; await Task.Delay(200))
            {
                try
                {
                    T value = await read();
                    // With no done, the read counts as done once it is non-null, and a value type
                    // counts at once. After the deadline the last value is returned whatever it
                    // is.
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

                // Each reads the simulation's error status (its IData item ERRORLIST); the
                // open waits until the server has the simulation ready.
                Assert.True(await simulations.CloseSimulation(sim, false, 120000));
                Assert.DoesNotContain(sim, await simulations.GetOpenSimulations());
                // Reopened by name and waited on until the server has it ready.
                Assert.True(await simulations.OpenSimulation(sim, 120000));
                Assert.Contains(sim, await simulations.GetOpenSimulations());
                // Closing all open simulations answers a value that converts to 1, with the one
                // reopened simulation open.
                Assert.Equal(1, Convert.ToInt32(await simulations.CloseOpenSimulations(120000)));
            });
        }

        [Fact]
        public async Task A_valve_specified_in_fluid_flow_mode_is_solved_there_and_again_back_in_process_mode()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                var simulations = sc.GetService<ISimulationManager>();

                // A mode has its own specifications.
                await simulations.UpdateSimulationMode(sim, "FluidFlow", 120000);
                // A 150 drop in this mode, so the outlet differs from Process mode's 400.
                await Specify(variables, sim, valve, 500, 10, 150);
                Assert.Equal("FluidFlow", await simulations.GetSimulationMode(sim, 60000));
                // Worked through: 500 − 150 = 350 in FluidFlow.
                Assert.Equal(350.0, await variables.GetVariableValue(sim, valve + ".Out.P"));

                // The result is whether the simulation is solved in the mode.
                Assert.True(await simulations.UpdateSimulationMode(sim, "Process", 120000));
            });
        }

        [Fact]
        public async Task In_dynamics_mode_a_run_and_a_single_step_from_a_pause_advance_the_simulation_time()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                var simulations = sc.GetService<ISimulationManager>();
                await simulations.UpdateSimulationMode(sim, "Dynamics", 120000);
                // Specified again in Dynamics, as each mode needs its own.
                await Specify(variables, sim, valve, 500, 10, 100);
                Assert.Equal("Dynamics", await simulations.GetSimulationMode(sim, 60000));

                // Each starts from a pause (the solver stopped); the time step dt is 0.1 s.
                Assert.True(await simulations.TriggerStopSolve(sim, 60000));
                // Runs two seconds of simulation time, in seconds, within two minutes.
                Assert.True(await simulations.RunDynamics(sim, 2.0, "s", new { Timeout = 120000 }));
                Assert.True(await simulations.TriggerStopSolve(sim, 60000));
                // One more step of dt = 0.1 s.
                Assert.True(await simulations.RunSingleStep(sim, new { Timeout = 60000 }));

                // The client's main flowsheet holds its time variable t.
                var time = (ExternalType.TAndDt)await simulations.GetSimulationTimeDetails(sim, 60000);
                // Worked through: 2.0 + 0.1 = 2.1. Rounding to nine places absorbs the error left
                // by summing 0.1 steps in binary floating point.
                Assert.Equal((2.1, 0.1), (Math.Round(Convert.ToDouble(time.timeVariableValue), 9), Convert.ToDouble(time.dtParameterValue)));
            });
        }

        [Fact]
        public async Task Automatic_solve_switched_off_is_read_back_and_a_manual_solve_is_triggered()
        {
            await WithServer(async sc =>
            {
                var (sim, _, _) = await SpecifiedValve(sc, 500, 10, 100);
                var simulations = sc.GetService<ISimulationManager>();

                // Each answers whether the solve is automatic, as the client reads it back from the server.
                Assert.False(await simulations.UpdateSimulationAutomaticSolve(sim, false, 60000));
                // Read back from the server, also false.
                Assert.False(await simulations.GetSimulationAutomaticSolve(sim, 60000));
                // A manual solve still answers true with automatic solve off.
                Assert.True(await simulations.TriggerManualSolve(sim, 60000));
            });
        }

        [Fact]
        public async Task GetSimulationStatus_of_a_solved_valve_gives_no_warning_square_and_solved()
        {
            await WithServer(async sc =>
            {
                var (sim, _, _) = await SpecifiedValve(sc, 500, 10, 100);

                // Order: no warning, square, solved. All three are true for the fully specified
                // valve. A null second argument passes no options.
                Assert.Equal(new[] { true, true, true }, await sc.GetService<ISimulationManager>().GetSimulationStatus(sim, null));
            });
        }

        [Fact]
        public async Task ImportSim_of_the_file_ExportSim_wrote_opens_the_simulation_with_its_solved_valve()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                var simulations = sc.GetService<ISimulationManager>();
                // A fresh folder per export, with the file named Exported.simx.
                string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName, "Exported.simx");
                Assert.True(await simulations.ExportSim(sim, file, 60000));

                // The import waits for the simulation's first solve.
                string imported = await simulations.ImportSim(file, 120000);

                // The imported simulation is named after the file, Exported.
                Assert.Equal("Exported", imported);
                // The valve keeps its name in the copy, and its outlet is already solved to 500 −
                // 100 = 400.
                Assert.Equal(400.0, await variables.GetVariableValue(imported, valve + ".Out.P"));
            });
        }

        [Fact]
        public async Task A_slate_chosen_with_UpdateSlate_is_the_one_ExportSim_writes()
        {
            await WithServer(async sc =>
            {
                var simulations = sc.GetService<ISimulationManager>();
                string sim = await simulations.CreateSim("tester", null, 120000);
                string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName, "Slated.simx");

                // The Units group's choice of a repository slate.
                await ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).UpdateSlate("Uom:", "English");

                Assert.True(await simulations.ExportSim(sim, file, 60000));
                // The Slate element is matched by local name, so the file's namespace does not
                // matter.
                Assert.Equal("English", XDocument.Load(file).Root.Elements().Single(e => e.Name.LocalName == "Slate").Value);
            });
        }

        [Fact]
        public async Task GetSimulationStats_counts_the_blocks_and_equations_of_a_solved_valve()
        {
            await WithServer(async sc =>
            {
                var (sim, _, _) = await SpecifiedValve(sc, 500, 10, 100);

                var stats = (ExternalType.SimulationStatistics)await sc.GetService<ISimulationManager>().GetSimulationStats(sim, 60000);

                // Its two equations (pressure drop, mass balance) each solve one outlet variable: two blocks of one.
                Assert.Equal((1, 2, 1, 2, (int?)null), (stats.largestBlock, stats.blockCount, stats.iterationCount, stats.equationCount, stats.homotopyIterationCount));
            });
        }

        [Fact]
        public async Task A_line_AppendToLog_writes_reaches_the_clients_simulation_log()
        {
            await WithServer(async sc =>
            {
                var simulations = sc.GetService<ISimulationManager>();
                string sim = await simulations.CreateSim("tester", null, 120000);

                // Appends the text to the log named Notes. The false and the options' 60-second
                // timeout are passed as given.
                Assert.True(await simulations.AppendToLog(sim, "Notes", "first line", false, new { Timeout = 60000 }));

                // The client's simulation log (its log pane's collection) takes the logs from the simulation's browse.
                var logs = SimCentral.Client.DataServices.Helpers.Helper.GetSimulationLogCollection(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim)).LogCollection;
                // The client lists the log under its name with " (script)" appended, and the log
                // is waited for until the browse brings it.
                var log = await Until(() => Task.FromResult(logs.FirstOrDefault(l => l.Name == "Notes (script)")));
                // The log's details hold the line written.
                Assert.Equal("first line", log?.LogDetails);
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

                // Renamed with a two-minute wait for the client to follow.
                Assert.True(await simulations.RenameSim(sim, "Renamed", 120000));

                // The simulation is the only open one, now under its new name.
                Assert.Equal(new[] { "Renamed" }, await simulations.GetOpenSimulations());
            });
        }

        [Fact]
        public async Task A_renamed_simulation_takes_a_feed_and_a_valve_connected_and_solves_the_outlet()
        {
            await WithServer(async sc =>
            {
                var simulations = sc.GetService<ISimulationManager>();
                // Created and renamed at once. Every later call addresses the simulation by the
                // new name.
                Assert.True(await simulations.RenameSim(await simulations.CreateSim("tester", null, 120000), "Renamed", 120000));
                var models = sc.GetService<IModelManager>();
                string feed = await models.AddModel("Renamed", null, "Lib:process.Feed", 0, 0, 60000);
                string valve = await models.AddModel("Renamed", null, "Lib:process.Valve", 100, 0, 60000);
                await sc.GetService<IConnectorManager>().AddConnectionModel("Renamed", null, feed + ".Out", valve + ".In", "Lib:process.Stream", 120000);

                var variables = sc.GetService<IVariableManager>();
                // Specified on the renamed simulation, so the solve runs under its new name.
                await Specify(variables, "Renamed", valve, 500, 10, 100);

                // Worked through: 500 − 100 = 400 through the connected valve.
                Assert.Equal(400.0, await variables.GetVariableValue("Renamed", valve + ".Out.P"));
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

                // The renamed snapshot is the only one listed.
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
                // Two snapshots, so deleting one leaves a known survivor.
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
                // The library Mine with a fluid of NBP300 and NBP400, and the fluid's name.
                var (library, fluid) = await PetroleumFluid(sc);
                // The PPDX migration's user library, whose bank sample:BASE the fluid takes a component from.
                string ppdx = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "sample.ikc"));
                // Sends the sample file's contents to the server as a migration into Mine's
                // library.
                await new MigrationUOWSender(ServerFactory.ClientDataAccess).SendMigrationDataToServer("sample.ikc", ppdx, library);
                // The server takes the bank up once it sees the import's support file among the user libraries.
                Assert.Equal(true, await Until(() => sc.GetService<ILibraryManager>().AddComponent("Mine", fluid, "sample:BASE", new[] { "METHANE" }, 60000)));

                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                string feed = await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.FluidFeed", 0, 0, 60000);
                // The feed's Fluid parameter names the library and the fluid joined by a dot.
                Assert.True(await sc.GetService<IParameterManager>().UpdateParameterValue(sim, feed + ".Fluid", "Mine." + fluid));
                var variables = sc.GetService<IVariableManager>();
                // Mole fractions of 0.4, 0.4 and 0.2, and a pressure of 500.
                await variables.SetVariableValue(sim, new[] { feed + ".z[NBP300]", feed + ".z[NBP400]", feed + ".z[METHANE]", feed + ".P" }, new[] { 0.4, 0.4, 0.2, 500 });
                var states = new double[3][];
                // Three temperatures, each with the index of its result row.
                foreach (var (t, i) in new[] { (150.0, 0), (350.0, 1), (450.0, 2) })
                {
                    await variables.SetVariableValue(sim, feed + ".T", t);
                    // Vapour fraction and enthalpy at each temperature, read after each set.
                    states[i] = (double[])await variables.GetVariableValue(sim, new[] { feed + ".VF", feed + ".H" });
                }

                // All liquid below the bubble point, two phases between, all vapour above the dew point.
                Assert.Equal(0.0, states[0][0]);
                // Only the middle temperature gives two phases, with a vapour fraction strictly
                // inside 0.01 to 0.99.
                Assert.InRange(states[1][0], 0.01, 0.99);
                Assert.Equal(1.0, states[2][0]);
                // Enthalpy rises with temperature across all three states.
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
                // Lib.NoSuch names a fluid the library Lib does not hold. The update still answers
                // true.
                Assert.True(await sc.GetService<IParameterManager>().UpdateParameterValue(sim, feed + ".Fluid", "Lib.NoSuch"));

                // The client's model takes its errors from its IData item (the server's ERROR of the model).
                var options = new ApiOptions { UseClientAccess = "GetModelErrorMessages" };
                // Polled until the dictionary has an entry, because the error arrives through the
                // client's item.
                var errors = await Until(async () => (Dictionary<string, string>)await models.GetModelErrorMessages(sim, feed, options), e => e.Count > 0);

                // The missing fluid appears under the Disconnected badge, with the server's
                // message.
                Assert.Equal(new Dictionary<string, string> { { "Disconnected", "Fluid type NoSuch not found in the Repository Library Lib." } }, errors);
            });
        }

        /// <summary>A new library "Mine" with a fluid of the petroleum components NBP300 and NBP400 (and NBP350).</summary>
        private static async Task<(SimCentral.Client.DataServices.Interfaces.ILibrary Library, string Fluid)> PetroleumFluid(ISimCentral sc, int components = 2)
        {
            var libraries = sc.GetService<ILibraryManager>();
            // The library is made through the client's data access and then waited for in the
            // client's library manager.
            ServerFactory.ClientDataAccess.CreateLibrary("Mine");
            var library = await Until(() => Task.FromResult(ServerFactory.ClientDataModel.LibraryManager.FindLibrary("Mine")));
            Assert.True(await libraries.CreateEmptyFluid("Mine", 60000));
            // Single fails unless the new library holds exactly one fluid, the empty one just
            // made.
            string fluid = Assert.Single((string[])await libraries.GetFluids("Mine"));
            // components picks how many of NBP300, NBP400 and NBP350 to use, in that order.
            string[] petro = new[] { "NBP300", "NBP400", "NBP350" }.Take(components).ToArray();
            await libraries.AddComponent("Mine", fluid, null, petro, 60000);
            // Take cuts each per-component list to the same count, so two components get 300 and
            // 400, 0.65 and 0.75, and 72 and 110.
            double[] Take(params double[] values) => values.Take(components).ToArray();
            // Every component must answer true, one result per component.
            Assert.Equal(petro.Select(_ => true), await libraries.UpdatePetroComponent("Mine", fluid, petro, Take(300, 400, 350), Take(0.65, 0.75, 0.7), Take(72, 110, 90)));
            return (library, fluid);
        }

        [Fact]
        public async Task A_ternary_diagram_given_a_three_component_fluid_gives_its_workbook()
        {
            await WithServer(async sc =>
            {
                // Three components, so the diagram has all three to pick.
                var (library, _) = await PetroleumFluid(sc, 3);
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var thermoDiagrams = sc.GetService<IThermoDiagramManager>();
                // As the canvas's drop of the palette's ternary diagram, then its fluid and its three components picked.
                var flowsheet = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet;
                Assert.True(flowsheet.CreateObject("TernaryPhaseDiagram", null, new Dictionary<string, double> { { "X", 50 }, { "Y", 50 } }, new Dictionary<string, string>()));
                // Single fails unless exactly one ternary diagram is listed.
                string name = Assert.Single(await Until(() => thermoDiagrams.GetTernaryPhases(sim), l => l.Length > 0));
                var diagram = await Until(() => Task.FromResult(flowsheet.GetTernaryPhaseDiagrams().Cast<SimObject>().FirstOrDefault()));
                var fluidType = await Until(() => Task.FromResult(library.FluidTypes.Cast<SimObject>().FirstOrDefault()));
                Assert.True(await diagram.UpdateValueOnServer("FluidTypeStr", fluidType.PrimaryKeyInfo.OriginalKey));
                // The components are given in the order first, second, third: NBP300, NBP350,
                // NBP400.
                foreach (var (key, component) in new[] { ("FirstComponentStr", "NBP300"), ("SecondComponentStr", "NBP350"), ("ThirdComponentStr", "NBP400") })
                {
                    Assert.True(await diagram.UpdateValueOnServer(key, component));
                }

                // Its azeotropes and tie lines are calculated at the fluid's pressure and vapour fraction (with the
                // thermo stand-in's ideal solution there are none), and the workbook gives their sheets.
                var workbook = new XSSFWorkbook(new MemoryStream((byte[])await thermoDiagrams.GetTernaryPhaseExcel(sim, name)));

                // The sheet names are checked in workbook order.
                Assert.Equal(new[] { "Azeotropes", "LLETieLines", "Fluid Data" }, Enumerable.Range(0, workbook.NumberOfSheets).Select(workbook.GetSheetName));
            });
        }

        [Fact]
        public async Task A_fluids_interaction_parameters_are_taken_as_numbers_and_a_missing_fluids_method_update_is_refused()
        {
            await WithServer(async sc =>
            {
                var (_, fluid) = await PetroleumFluid(sc);
                var libraries = sc.GetService<ILibraryManager>();

                // Both parameters of the NRTL pair are taken as numbers, one true per parameter.
                Assert.Equal(new[] { true, true }, await libraries.UpdateBIPParameter("Mine", fluid, "NBP300", "NBP400", new[] { "aij", "aji" }, "NRTL", new[] { 1.1, 0.5 }));
                // An update of a fluid named NoSuch, which Mine does not hold, answers false.
                Assert.False((bool)await libraries.UpdateFluidMethodData("Mine", "NoSuch", "Phases", "Vapor/Liquid (VLE)"));
            });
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
                // Fractions of 0.5 each, a pressure of 246 and a temperature of 350, which solve.
                await variables.SetVariableValue(sim, new[] { feed + ".z[NBP300]", feed + ".z[NBP400]", feed + ".P", feed + ".T" }, new[] { 0.5, 0.5, 246, 350 });
                // The model's badges, as the client holds them.
                async Task<Dictionary<string, string>> Errors() => (Dictionary<string, string>)await sc.GetService<IModelManager>().GetModelErrorMessages(sim, feed, new { UseClientAccess = "GetModelErrorMessages" });
                // The wait lasts until NotSolved is gone, so the model starts solved.
                Assert.DoesNotContain("NotSolved", (await Until(Errors, e => !e.ContainsKey("NotSolved"))).Keys);

                // The set is accepted, and the failure shows afterwards as a badge.
                Assert.True(await variables.SetVariableValue(sim, feed + ".T", -49.5));

                // The wait lasts until the client's errors include NotSolved.
                Assert.Contains("NotSolved", (await Until(Errors, e => e.ContainsKey("NotSolved"))).Keys);
            });
        }

        [Fact]
        public async Task CreateFluid_makes_a_fluid_of_the_name_given()
        {
            await WithServer(async sc =>
            {
                var libraries = sc.GetService<ILibraryManager>();

                // The fluid goes into the process library under the name Water.
                Assert.True(await libraries.CreateFluid("process", "Water", 120000));

                // Water must be the only fluid in the process library, so the library starts with
                // none.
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
                // The one fluid made here, under its generated name.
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
                    // Listed by the client, where AddParameter looks the model up.
                    await Until(() => Task.FromResult(ServerFactory.ClientDataModel.LibraryManager.FindLibrary("process")?.Models.FirstOrDefault(m => m.Name == "Valve")));
                    // A Real parameter Cv with default 5, then updated to 7.
                    Assert.True(await libraries.AddParameter("process", "Valve", "Cv", "Real", "5", 60000));
                    Assert.True(await libraries.UpdateParameter("process", "Valve", "Cv", "7", 60000));
                    Assert.True(await libraries.AddParameter("process", "Valve", "Comments", "String", "Default Comments", 60000));
                },
                // A new session reads the library from the server.
                async sc =>
                {
                    // A new session waits for Valve's Cv to appear in the client's library.
                    var parameter = await Until(() => Task.FromResult(ServerFactory.ClientDataModel.LibraryManager.FindLibrary("process")?.Models.FirstOrDefault(m => m.Name == "Valve")?.Parameters.FirstOrDefault(p => p.Name == "Cv")));
                    // The value reads back as the double 7.0, the update and not the default.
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
                // A separate application domain gets its own copy of ScAutomation's static client
                // state, like a second process.
                var domain = AppDomain.CreateDomain("second session", null, AppDomain.CurrentDomain.SetupInformation);
                try
                {
                    // Returns a proxy, so calls on it run in the other domain.
                    var second = (SecondSession)domain.CreateInstanceAndUnwrap(typeof(SecondSession).Assembly.FullName, typeof(SecondSession).FullName);
                    // Task.Run keeps the blocking cross-domain call off the test's thread.
                    await Task.Run(() => second.CreateAndRenameFluids(5));
                    // Five fluids, made and renamed Water0 to Water4, are all in the process
                    // library. The library starts with none.
                    Assert.Equal(5, ((string[])await sc.GetService<ILibraryManager>().GetFluids("process")).Length);
                }
                finally
                {
                    // Unloaded even when the test fails, dropping the second client's state.
                    AppDomain.Unload(domain);
                }
            });
        }

        /// <summary>A second client: ScAutomation in its own application domain, as another process has its own.</summary>
        public sealed partial class SecondSession : MarshalByRefObject
        {
            /// <summary>
            /// Blocks until the loop is done, so the caller's task ends only then. GetResult
            /// rethrows an assertion failure as itself rather than wrapped.
            /// </summary>
            public void CreateAndRenameFluids(int count) => Task.Run(async () =>
            {
                var sc = (ISimCentral)await ScAutomation.Connect();
                var libraries = sc.GetService<ILibraryManager>();
                for (int i = 0; i < count; i++)
                {
                    // Each fluid is made and then renamed before the next, so each save follows a
                    // change in turn.
                    Assert.True(await libraries.CreateFluid("process", "Fluid" + i, 30000));
                    Assert.True(await libraries.RenameFluid("process", "Fluid" + i, "Water" + i, 30000));
                }

                // The session disconnects once the last rename is done.
                await sc.Disconnect();
            }).GetAwaiter().GetResult();

            /// <summary>
            /// The session Read opens on its first call and keeps for later calls.
            /// </summary>
            private ISimCentral opened;

            /// <summary>
            /// The simulation opened in this session (at the first call), then what <paramref name="read"/> reads of its
            /// main flowsheet once it reads <paramref name="expected"/> (any, when null), or after two minutes.
            /// </summary>
            private string Read(string sim, Func<SimCentral.Client.DataServices.Interfaces.IFlowsheet, string> read, string expected) => Task.Run(async () =>
            {
                // Connects and opens the simulation only once. Later calls reuse the session.
                if (opened == null)
                {
                    opened = (ISimCentral)await ScAutomation.Connect();
                    Assert.True(await opened.GetService<ISimulationManager>().OpenSimulation(sim, 120000));
                }

                // Read is applied to the client's main flowsheet until it gives expected. With
                // expected null, any value ends the wait.
                return await Until(() => Task.FromResult(read(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).MainFlowsheet)), value => expected == null || value == expected);
            }).GetAwaiter().GetResult();
        }

        [Fact]
        public async Task DeleteLib_deletes_an_imported_library()
        {
            await WithServer(async sc =>
            {
                // A copy of the process library, imported as pipes.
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
            // A fresh folder per import, with the file named after the library.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name + ".libx");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // The copy replaces the <Name> element with the new name, so it imports as a library
            // of its own.
            File.WriteAllText(file, File.ReadAllText(Path.Combine(ServerProcess.StandardLibraries, "process.libx")).Replace("<Name>process</Name>", "<Name>" + name + "</Name>"));
            Assert.True(await sc.GetService<ILibraryManager>().ImportLib(file, name, 120000));
        }
    }
}
