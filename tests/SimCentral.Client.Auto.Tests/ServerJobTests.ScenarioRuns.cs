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
    /// Scenario runs with the desktop's Run: a second scenario of a simulation, as the scenario editor and manager
    /// read it through the client data model.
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
