/*
 * Checks a solve's outcome as the automation and scenario runs see it: manual solve, a freed
 * specification, a chain of specified values that solves, and scenarios that stop at the command
 * whose solve fails. Each test starts its own server through WithServer and builds its flowsheet
 * from the class's helpers. Scenario tests poll the scenario object with Until until the run has
 * ended with the solver error flagged. Only then do they check which commands ran.
 */
using System.Threading.Tasks;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// A solve's outcome as the automation and a scenario run read it: the solve-status tick the automation waits
    /// on in manual solve, a specification changed through the automation, and a run that stops at a failed solve.
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task In_manual_solve_AddModel_answers_the_models_name()
        {
            await WithServer(async sc =>
            {
                // A valve specified at 600 kPa inlet, 10 kg/s and a 50 kPa drop, solved before
                // manual solve is set.
                var (sim, _, _) = await SpecifiedValve(sc, 600, 10, 50);
                // The answer reports whether solving is automatic, so switching it off answers
                // false.
                Assert.False(await sc.GetService<ISimulationManager>().UpdateSimulationAutomaticSolve(sim, false, 60000));

                // With no solve after the add, the call still answers with the new model's name.
                // Valve1 already exists, so the new one is Valve2.
                Assert.Equal("Valve2", await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 100, 0, 15000));
            });
        }

        [Fact]
        public async Task A_specification_freed_through_the_automation_reads_not_square()
        {
            await WithServer(async sc =>
            {
                // Same 600, 10 and 50 valve, with its three inputs specified, so the system starts
                // square.
                var (sim, valve, variables) = await SpecifiedValve(sc, 600, 10, 50);

                // Freeing the inlet pressure leaves one unknown without its equation, so the
                // system is no longer square.
                Assert.True(await variables.SetVariableSpecification(sim, valve + ".In.P", false, 15000));

                // Index 1 of the status array is the squareness flag, in the order warning,
                // square, solved that the main tests check.
                Assert.False((await sc.GetService<ISimulationManager>().GetSimulationStatus(sim, null))[1]);
            });
        }

        [Fact]
        public async Task Two_valves_inputs_specified_one_by_one_at_their_defaults_and_then_set_solve_with_the_values_set()
        {
            await WithServer(async sc =>
            {
                // A feed, then two valves in series, placed at x 0, 100 and 200 on the main
                // flowsheet.
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var models = sc.GetService<IModelManager>();
                string feed = await models.AddModel(sim, null, "Lib:process.Feed", 0, 0, 60000);
                string valve1 = await models.AddModel(sim, null, "Lib:process.Valve", 100, 0, 60000);
                string valve2 = await models.AddModel(sim, null, "Lib:process.Valve", 200, 0, 60000);
                var connectors = sc.GetService<IConnectorManager>();
                // The feed is joined to Valve1 through a Stream connection model. The valves are
                // joined by a plain connector.
                await connectors.AddConnectionModel(sim, null, feed + ".Out", valve1 + ".In", "Lib:process.Stream", 120000);
                await connectors.AddConnector(sim, null, valve1 + ".Out", valve2 + ".In", 120000);
                var variables = sc.GetService<IVariableManager>();
                // Feed outlet pressure and flow, then each valve's drop: four inputs that together
                // leave Valve2's outlet pressure determined.
                string[] inputs = { feed + ".Out.P", feed + ".Out.W", valve1 + ".DP", valve2 + ".DP" };
                // The fourth makes it square, and the defaults (two drops of 101.325 kPa from 101.325 kPa) fail to solve.
                foreach (string input in inputs)
                {
                    // Each is specified at its default value. Specifying all four makes the system
                    // square before the values are set.
                    Assert.True(await variables.SetVariableSpecification(sim, input, true));
                }

                // All four values go in one call, so the solve runs with all of them set rather
                // than after each one.
                Assert.True(await variables.SetVariableValue(sim, inputs, new[] { 532.25, 14.5, 64.75, 75.5 }));

                // Worked through: 532.25 − 64.75 = 467.5 out of Valve1, then 467.5 − 75.5 = 392.0
                // out of Valve2.
                Assert.Equal(392.0, await variables.GetVariableValue(sim, valve2 + ".Out.P"));
            });
        }

        [Fact]
        public async Task A_scenario_stops_at_a_set_that_leaves_the_flowsheet_unsolved_and_the_command_and_scenario_read_the_solver_error()
        {
            await WithServer(async sc =>
            {
                // Gives the simulation, its valve, the variable manager, a scenario and its first
                // command, the setup both scenario tests share.
                var (sim, valve, variables, scenario, command) = await ScenarioWithCommand(sc);
                // A drop above the inlet's 600 kPa.
                await Fill(command, "VARIABLE", "SET", valve + ".DP", "700");
                // The second command would set the inlet flow to 17 if the run went on past the
                // first.
                await Fill(await AddCommand(scenario), "VARIABLE", "SET", valve + ".In.W", "17");
                // Setting RunState to Run starts the scenario, and the update answers true.
                Assert.True(await scenario.Update("RunState", ScenarioRunState.Run));

                // The same scenario object is polled, and its properties change as the run reports
                // back. The wait ends when both the scenario and the failing command carry the
                // solver error and the run state is Ran, or after two minutes.
                await Until(() => Task.FromResult(scenario), s => s.IsSolverError && command.IsSolverError && s.RunState == ScenarioRunState.Ran);
                // Asserted again after the wait, because Until returns its last read even when the
                // condition never held.
                Assert.Equal((true, true), (command.IsSolverError, scenario.IsSolverError));
                // The later command did not run.
                Assert.Equal(10.0, await variables.GetVariableValue(sim, valve + ".In.W"));
            });
        }

        [Fact]
        public async Task A_scenario_stops_at_a_SOLVE_that_fails_and_the_command_and_scenario_read_the_solver_error()
        {
            await WithServer(async sc =>
            {
                var (sim, valve, variables, scenario, command) = await ScenarioWithCommand(sc);
                // The first command is turned into SOLVER MANUAL, so the next SET does not solve
                // at once and the explicit SOLVE is where the failure shows.
                await Edit(command, "CommandName", "SOLVER");
                await Edit(command, "Arg1", "MANUAL");
                await Fill(await AddCommand(scenario), "VARIABLE", "SET", valve + ".DP", "700");
                // Kept in a variable so that its own error flag can be checked after the run.
                var solve = await AddCommand(scenario);
                // An explicit SOLVE, which fails because the 700 kPa drop set before it exceeds
                // the inlet pressure.
                await Edit(solve, "CommandName", "SOLVE");
                // A SET after the failing SOLVE, which must not run.
                await Fill(await AddCommand(scenario), "VARIABLE", "SET", valve + ".In.W", "17");
                Assert.True(await scenario.Update("RunState", ScenarioRunState.Run));

                // The error belongs to the SOLVE command here, not to the SET before it, because
                // the SET did not solve.
                await Until(() => Task.FromResult(scenario), s => s.IsSolverError && solve.IsSolverError && s.RunState == ScenarioRunState.Ran);
                Assert.Equal((true, true), (solve.IsSolverError, scenario.IsSolverError));
                // The flow still reads 10, not 17, so the run stopped at the SOLVE.
                Assert.Equal(10.0, await variables.GetVariableValue(sim, valve + ".In.W"));
            });
        }
    }
}
