using System;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Scenarios;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// The desktop's run controls over the client the automation holds: the scenario panes' Run/Stop (051's
    /// ScenarioDelegateCommands).
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_scenario_running_in_Dynamics_is_stopped_by_a_second_press_of_Run_Stop()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables, scenario, command) = await ScenarioWithCommand(sc);
                await sc.GetService<ISimulationManager>().UpdateSimulationMode(sim, "Dynamics", 120000);
                await Specify(variables, sim, valve, 600, 10, 50);
                // RUN FOR a day of simulation time (dt 0.1 s).
                foreach (var (name, value) in new[] { ("CommandName", "RUN"), ("Arg1", "FOR"), ("Arg2", "86400"), ("Arg3", "s") })
                {
                    await Edit(command, name, value);
                }

                await Until(() => Task.FromResult(command), c => c.Argument3 == "s");
                ScenarioDelegateCommands.RunScenarioCommand.Execute(scenario);
                await Until(() => Task.FromResult(scenario.RunState), s => s == ScenarioRunState.Running);

                ScenarioDelegateCommands.RunScenarioCommand.Execute(scenario);
                Assert.Equal(ScenarioRunState.RunComplete, await Until(() => Task.FromResult(scenario.RunState), s => s == ScenarioRunState.RunComplete));
            });
        }
    }
}
