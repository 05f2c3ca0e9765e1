using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// Scenario runs with the desktop's Run: a second scenario of a simulation, and a run that stops at a command
    /// that fails, as the scenario editor and manager read it through the client data model.
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_second_scenario_of_a_simulation_runs_after_the_first()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables, scenario, command) = await ScenarioWithCommand(sc);
                await Fill(command, "VARIABLE", "SET", valve + ".DP", "80");
                Assert.True(await scenario.Update("RunState", ScenarioRunState.Run));
                Assert.Equal(520.0, await Until(() => variables.GetVariableValue(sim, valve + ".Out.P"), value => 520.0.Equals(value)));

                // The manager's Add, and the editor's monitor and Add for the new scenario.
                var simulation = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim);
                simulation.CreateScenario();
                var second = await Until(() => Task.FromResult(simulation.Scenarios.Skip(1).FirstOrDefault()));
                ServiceProvider.GetService<IMonitoringService>(ServiceProvider.Instance).SetupMonitorForScenarioCommands(second);
                await Fill(await AddCommand(second), "VARIABLE", "SET", valve + ".DP", "70");
                Assert.True(await second.Update("RunState", ScenarioRunState.Run));

                Assert.Equal(530.0, await Until(() => variables.GetVariableValue(sim, valve + ".Out.P"), value => 530.0.Equals(value)));
            });
        }

        [Fact]
        public async Task A_scenario_stops_at_a_set_of_a_calculated_variable_and_the_command_and_scenario_read_the_solver_error()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables, scenario, command) = await ScenarioWithCommand(sc);
                // The outlet pressure is calculated (from the inlet and the drop), so the set does not take.
                await Fill(command, "VARIABLE", "SET", valve + ".Out.P", "300");
                await Fill(await AddCommand(scenario), "VARIABLE", "SET", valve + ".DP", "70");
                Assert.True(await scenario.Update("RunState", ScenarioRunState.Run));

                await Until(() => Task.FromResult(scenario), s => s.IsSolverError && command.IsSolverError && s.RunState == ScenarioRunState.Ran);
                Assert.Equal((true, true), (command.IsSolverError, scenario.IsSolverError));
                // The later command did not run: the drop is still 50.
                Assert.Equal(550.0, await variables.GetVariableValue(sim, valve + ".Out.P"));
            });
        }

        [Fact]
        public async Task A_scenario_stops_at_a_command_whose_variable_was_deleted_and_the_command_and_scenario_read_in_error()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables, scenario, command) = await ScenarioWithCommand(sc);
                var models = sc.GetService<IModelManager>();
                string deleted = await models.AddModel(sim, null, "Lib:process.Valve", 0, 200, 60000);
                await Fill(command, "VARIABLE", "SET", deleted + ".DP", "10");
                await Fill(await AddCommand(scenario), "VARIABLE", "SET", valve + ".DP", "70");
                Assert.True(await models.RemoveModel(sim, deleted, 60000));
                Assert.True(await scenario.Update("RunState", ScenarioRunState.Run));

                await Until(() => Task.FromResult(scenario), s => s.IsParserError && command.IsParserError && s.RunState == ScenarioRunState.ParserError);
                // The editor's row is unchecked (its Status is not IsParserError) and the manager's row reads an error.
                Assert.Equal((true, true, ScenarioRunState.ParserError), (command.IsParserError, scenario.IsParserError, scenario.RunState));
                Assert.Equal(550.0, await variables.GetVariableValue(sim, valve + ".Out.P"));
            });
        }

        /// <summary>The editor's Add of a scenario's next command.</summary>
        private static async Task<IScenarioCommand> AddCommand(IScenario scenario)
        {
            int count = scenario.ScenarioCommands.Count;
            Assert.True(await scenario.CreateScenarioCommand(-1));
            return await Until(() => Task.FromResult(scenario.ScenarioCommands.Skip(count).FirstOrDefault()));
        }

        /// <summary>The editor's row edits of a command's name and arguments, until the server has the last.</summary>
        private static async Task Fill(IScenarioCommand command, params string[] fields)
        {
            foreach (var (name, value) in new[] { "CommandName", "Arg1", "Arg2", "Arg3" }.Zip(fields, (n, v) => (n, v)))
            {
                await Edit(command, name, value);
            }

            await Until(() => Task.FromResult(command), c => c.Argument3 == fields[3]);
        }
    }
}
