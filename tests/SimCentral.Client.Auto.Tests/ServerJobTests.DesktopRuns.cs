/*
 * Presses the desktop's run controls from the test: a scenario's Run/Stop command is executed
 * twice, and the Dynamics tab's Run/Pause toggle is executed twice. Each test switches the
 * simulation to Dynamics, specifies the valve again, and reads server state, either the scenario's
 * run state or the simulation time, to confirm that each press took effect.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Test.API;
using SimCentral.Client.ViewModel.MenuBar;
using SimCentral.Client.ViewModel.Scenarios;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// The desktop's run controls over the client the automation holds: the Dynamics tab's Run/Pause (051's
    /// SimulationModeViewModel) on the active simulation, and the scenario panes' Run/Stop (051's ScenarioDelegateCommands).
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
                // Specified again after the switch to Dynamics, with the same 600, 10 and 50 that
                // the scenario's valve was built with.
                await Specify(variables, sim, valve, 600, 10, 50);
                // RUN FOR a day of simulation time (dt 0.1 s).
                foreach (var (name, value) in new[] { ("CommandName", "RUN"), ("Arg1", "FOR"), ("Arg2", "86400"), ("Arg3", "s") })
                {
                    await Edit(command, name, value);
                }

                await Until(() => Task.FromResult(command), c => c.Argument3 == "s");
                ScenarioDelegateCommands.RunScenarioCommand.Execute(scenario);
                // The second press must find the scenario Running, so this wait sits between the
                // two presses.
                await Until(() => Task.FromResult(scenario.RunState), s => s == ScenarioRunState.Running);

                ScenarioDelegateCommands.RunScenarioCommand.Execute(scenario);
                // A second Execute on a running scenario is expected to end in RunComplete rather
                // than run out the full day.
                Assert.Equal(ScenarioRunState.RunComplete, await Until(() => Task.FromResult(scenario.RunState), s => s == ScenarioRunState.RunComplete));
            });
        }

        [Fact]
        public async Task The_Dynamics_tabs_Run_Pause_runs_a_simulation_in_Dynamics_and_the_next_press_pauses_it()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables) = await SpecifiedValve(sc, 500, 10, 100);
                var simulations = sc.GetService<ISimulationManager>();
                await simulations.UpdateSimulationMode(sim, "Dynamics", 120000);
                await Specify(variables, sim, valve, 500, 10, 100);
                // Run/Pause acts on the active simulation, so this simulation is made active
                // before the view model is built.
                ServerFactory.ClientDataModel.ActiveSimulation = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim);
                var runPause = new SimulationModeViewModel(ServerFactory.ClientDataModel).ToggleRunPauseCommand;

                // Run: the simulation time t (dt 0.1 s) advances.
                runPause.Execute(null);
                // With dt 0.1 s, a t of at least 1.0 means ten or more steps have run.
                Assert.True(await Until(Time, t => t >= 1.0) >= 1.0);

                // Pause: t no longer advances.
                runPause.Execute(null);
                // Exactly 0.0 is required, so any step taken during the measured second fails the
                // check.
                Assert.Equal(0.0, await Until(AdvanceOverASecond, advance => advance == 0.0));

                // The server's time details are cast to ExternalType.TAndDt and t is converted to
                // a double.
                async Task<double> Time() => Convert.ToDouble(((ExternalType.TAndDt)await simulations.GetSimulationTimeDetails(sim, 60000)).timeVariableValue);

                async Task<double> AdvanceOverASecond()
                {
                    double before = await Time();
                    await Task.Delay(1000);
                    // The difference of two reads taken one second apart; 0.0 when paused.
                    return await Time() - before;
                }
            });
        }
    }
}
