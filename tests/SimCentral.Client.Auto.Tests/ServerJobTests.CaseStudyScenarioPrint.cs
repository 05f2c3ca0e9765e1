/*
 * Sends case study, scenario command and print changes through client data model objects, the way
 * the desktop editors do, and waits for each value to come back on the client. The case study and
 * scenario tests start from a specified valve whose asserted outlet pressures work out as 600
 * minus DP. ScenarioWithCommand builds a scenario with one empty command for the scenario tests to
 * fill in, and Edit sends each field with a one-minute limit.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.DataModel.Print;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Interfaces.Print;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// A case study's variable parameters and results, a scenario's commands and Run, and the print settings, as the
    /// desktop's editors and Print group reach the server and read them back through the client data model.
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_case_study_with_a_manipulated_and_a_result_parameter_runs_and_the_client_holds_its_samples()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, _) = await SpecifiedValve(sc, 600, 10, 50);
                var studies = CaseStudyAddInHelper.GetSimulationCaseStudies(ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim));
                Assert.True(await studies.CreateCaseStudy());
                var study = (CaseStudy)await Until(() => Task.FromResult(studies.CaseStudies.FirstOrDefault()));

                // As the case study editor: its monitor, then two parameters added and set.
                ServiceProvider.GetService<IMonitoringService>(ServiceProvider.Instance).SetupMonitorForCaseStudyVariableParameter(study);
                Assert.True(await study.AddCaseStudyVariableParameter());
                Assert.True(await study.AddCaseStudyVariableParameter());
                // Both rows must be on the client before either is updated; they are cast to
                // CaseStudyVariableParameterData to reach Update.
                var parameters = (await Until(() => Task.FromResult(study.VariableParameters.ToArray()), p => p.Length == 2)).Cast<CaseStudyVariableParameterData>().ToArray();
                // The first value is cast to object so the array can hold string, bool, double and
                // int values. A range of 20 to 80 in 4 steps gives 5 samples, 15 apart.
                foreach (var (name, value) in new[] { ("VariablePrimaryKey", (object)(valve + ".DP")), ("IsManipulated", true), ("Minimum", 20.0), ("Maximum", 80.0), ("Steps", 4) })
                {
                    Assert.True(await parameters[0].Update(name, value));
                }

                // The second row only names the outlet pressure and is not marked manipulated, so
                // it carries the result.
                Assert.True(await parameters[1].Update("VariablePrimaryKey", valve + ".Out.P"));
                // Waits until the last update of each row, Steps and the outlet key, has come
                // back.
                await Until(() => Task.FromResult(parameters), p => p[0].Steps == 4 && p[1].VariablePrimaryKey == valve + ".Out.P");

                // Started on the thread pool and not awaited; the run is judged by RunState and
                // the sample percentage instead.
                _ = Task.Run(() => study.Update("RunState", CaseStudyRunState.Update));

                await Until(() => Task.FromResult(study), s => s.RunState == CaseStudyRunState.RunAllConverged && s.CaseSamplesRunPercentage == 100);
                Assert.Equal((CaseStudyRunState.RunAllConverged, 100.0), (study.RunState, study.CaseSamplesRunPercentage));
                // The five rows after the first pair a DP with an outlet pressure; DP 35 gives 600
                // minus 35, which is 565.
                Assert.Equal(new[] { "20 580", "35 565", "50 550", "65 535", "80 520" }, study.CaseStudyAggregateData.Rows.Skip(1).Select(r => r.Cells[3].Value + " " + r.Cells[4].Value));
            });
        }

        [Fact]
        public async Task A_scenario_command_made_and_edited_through_the_client_is_applied_by_the_desktops_Run()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables, scenario, command) = await ScenarioWithCommand(sc);
                // Builds VARIABLE SET on the valve's DP to 80, one field per edit, in this order.
                foreach (var (name, value) in new[] { ("CommandName", "VARIABLE"), ("Arg1", "SET"), ("Arg2", valve + ".DP"), ("Arg3", "80") })
                {
                    await Edit(command, name, value);
                }

                // Arg3 is the last field sent, so its arrival is what the wait checks before Run.
                await Until(() => Task.FromResult(command), c => c.Argument3 == "80");
                // The scenario pane's Run.
                Assert.True(await scenario.Update("RunState", ScenarioRunState.Run));
                // An outlet of 520 is 600 minus the command's 80.
                Assert.Equal(520.0, await Until(() => variables.GetVariableValue(sim, valve + ".Out.P"), value => 520.0.Equals(value)));

                // Edited again (the scenario is not run any more), then run through the automation's client access.
                await Edit(command, "Arg3", "70");
                // Both must hold before the second run: the edit to 70 has landed and the run
                // state is back to NeverRun.
                await Until(() => Task.FromResult(scenario), s => command.Argument3 == "70" && s.RunState == ScenarioRunState.NeverRun);
                Assert.True(await sc.GetService<IScenarioManager>().RunScenario(sim, scenario.Name, new { UseClientAccess = "RunScenario", Timeout = 60000 }));
                // Read once with no wait because RunScenario was awaited; 600 minus 70 gives 530.
                Assert.Equal(530.0, await variables.GetVariableValue(sim, valve + ".Out.P"));
            });
        }

        [Fact]
        public async Task A_scenario_command_the_parser_refuses_marks_its_editor_row_and_its_scenario_in_error()
        {
            await WithServer(async sc =>
            {
                var (_, valve, _, scenario, command) = await ScenarioWithCommand(sc);
                // As the editor's row: VARIABLE SETT, an Argument 1 the parser does not know.
                foreach (var (name, value) in new[] { ("CommandName", "VARIABLE"), ("Arg1", "SETT"), ("Arg2", valve + ".DP"), ("Arg3", "80") })
                {
                    await Edit(command, name, value);
                }

                // Waits for the last field and for both the command's and the scenario's parser
                // flags.
                await Until(() => Task.FromResult(command), c => c.Argument3 == "80" && c.IsParserError && scenario.IsParserError);
                Assert.Equal(("Invalid Argument 1 SETT in command VARIABLE", true, true), (command.ErrorMessage, command.IsParserError, scenario.IsParserError));
            });
        }

        [Fact]
        public async Task Print_settings_sent_through_the_Print_groups_unit_of_work_are_read_back_from_the_clients_print_info()
        {
            await WithServer(async sc =>
            {
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var simulation = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim);
                // The Print group calls below take no simulation argument, so this simulation is
                // made active first.
                ServerFactory.ClientDataModel.ActiveSimulation = simulation;

                // The Print group's page size, orientation and page breaks, for the main flowsheet (no graphical flowsheet).
                var print = ServiceProvider.GetService<IPrintUOW>(ServiceProvider.Instance);
                print.UpdatePageSize(string.Empty, "A3");
                print.UpdatePageOrientation(string.Empty, true);
                print.UpdatePageBreak(string.Empty, true);

                // Only ShowPageBreak gates the wait; page size and orientation are asserted
                // together once it is true.
                var printInfo = await Until(() => Task.FromResult(PrintInfoHelper.GetPrintInfo(simulation.MainFlowsheet)), i => i.ShowPageBreak);
                Assert.Equal(("A3", true, true), (printInfo.PageSize, printInfo.IsLandscapeOrientation, printInfo.ShowPageBreak));
            });
        }

        /// <summary>A solved valve's scenario with a command, as the manager's Add and the scenario editor (its command monitor and Add) make them.</summary>
        private static async Task<(string Sim, string Valve, IVariableManager Variables, IScenario Scenario, IScenarioCommand Command)> ScenarioWithCommand(ISimCentral sc)
        {
            var (sim, valve, variables) = await SpecifiedValve(sc, 600, 10, 50);
            var simulation = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim);
            // Not awaited, so the scenario is picked up from Scenarios once the client holds it.
            simulation.CreateScenario();
            var scenario = await Until(() => Task.FromResult(simulation.Scenarios.FirstOrDefault()));
            // The commands monitor is set before the command is created, and the command is then
            // read from ScenarioCommands.
            ServiceProvider.GetService<IMonitoringService>(ServiceProvider.Instance).SetupMonitorForScenarioCommands(scenario);
            Assert.True(await scenario.CreateScenarioCommand(-1));
            return (sim, valve, variables, scenario, await Until(() => Task.FromResult(scenario.ScenarioCommands.FirstOrDefault())));
        }

        /// <summary>The editor's edit of a command's field, which waits for the server's answer.</summary>
        private static async Task Edit(IScenarioCommand command, string name, string value)
        {
            // Run on the thread pool so that a call that does not return can be given up on after
            // the limit.
            var edit = Task.Run(() => command.SetEntityData(name, value));
            // If the one-minute delay ends first, the assert fails with the field's name and the
            // edit task is left running.
            Assert.True(await Task.WhenAny(edit, Task.Delay(TimeSpan.FromMinutes(1))) == edit, name + " was not taken");
        }
    }
}
