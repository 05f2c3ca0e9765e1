/*
 * Exposes script-callable operations that read a simulation's solve mode, trigger a manual solve
 * with full, partial or no waiting, and run dynamics for a given duration. Every operation finds
 * its simulation by case-insensitive name among the open simulations and throws ArgumentException
 * when none matches. The solve operations put their work in a lambda that Waiter.ExecuteTask runs
 * with the caller's timeout in milliseconds. The dynamics path instead awaits a unit-of-work call
 * to the server directly. Most operations make the found simulation the active one and call
 * SetupIBrowseSimulation before sending a command.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using WCFIxvotoUtilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Operations.SSInterface;
using SimCentral.Client.Test.API.Utilities;
using SimCentral.Scripting.Interface;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataAccess;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using DynamicsMode = SimCentral.Client.DataServices.Interfaces.DynamicsMode;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class SimulationManager : IHelper
    {
        [ExportMethod("Get simulation solve mode as automatic")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("boolean", "simulation solve mode - true if automatic else manual mode")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetSimulationAutomaticSolve(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            int timeOut = (int)input.timeOut;
            Func<object> method = () =>
            {
                // When several open simulations share a name that differs only in case, the first
                // one in OpenSims is used.
                var simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                // The simulation stays active after the call returns, so later calls that rely on
                // the active simulation see this one.
                clientDataModel.ActiveSimulation = simulation;
                // Returns true only for Automatic, and false for any other mode.
                return simulation.SolveSufficiencyMode == CommonConstants.SolveSufficiencyEnabled.Automatic;
            };

            var result = await Waiter.ExecuteTask(method, timeOut);
            return result;
        }

        [ExportMethod("Trigger a manual solve - not fully tested, ensure to get the solve status after this call as potentially not blocking.")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("boolean", "true if the trigger was sent")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> TriggerManualSolve(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            int timeOut = (int)input.timeOut;
            Func<object> method = () =>
            {
                var simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                clientDataModel.ActiveSimulation = simulation;
                // The solve is triggered only in manual mode. In any other mode the lambda goes
                // straight to the error-status update and returns false.
                if (simulation.SolveSufficiencyMode == CommonConstants.SolveSufficiencyEnabled.Manual)
                {
                    SetupIBrowseSimulation(simulation);
                    // Result blocks the lambda until the trigger task finishes. A false result
                    // returns at once, skipping both the wait and the error-status update.
                    if (!simulation.TriggerManualSolve().Result)
                    {
                        return false;
                    }

                    // Blocks until the solve result is available through clientDataAccess, so the
                    // error status read next reflects the finished solve.
                    Waiter.WaitForResult(clientDataAccess, simulation);
                }

                // Runs in both modes, so the error status is refreshed even when no solve was
                // triggered.
                commonTasksUtil.SetSimulationErrorStatus(simulation);
                return simulation.SolveSufficiencyMode == CommonConstants.SolveSufficiencyEnabled.Manual;
            };

            var result = await Waiter.ExecuteTask(method, timeOut);
            return result;
        }

        [ExportMethod("Trigger a manual solve but don't block for the result.")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("solveActivityLevel: number", "the call will be unblock after solve activity 'number' reached this level. Use 0 to not block. Should be [0,1]")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("boolean", "true if the trigger was sent")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> TriggerManualSolvePartialWait(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            double solveActivityLevel = (double)input.solveActivityLevel;
            int timeOut = (int)input.timeOut;
            Func<object> method = () =>
            {
                var simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                // The range is half-open, so 0.5 and 0 pass and 1.0 throws. The check comes after
                // the lookup, so an unknown name is reported before a bad level.
                if (solveActivityLevel >= 1 || solveActivityLevel < 0)
                {
                    throw new ArgumentOutOfRangeException("solveActivityLevel", "solveActivityLevel should be in [0,1[ range");
                }

                clientDataModel.ActiveSimulation = simulation;
                if (simulation.SolveSufficiencyMode == CommonConstants.SolveSufficiencyEnabled.Manual)
                {
                    SetupIBrowseSimulation(simulation);
                    // The returned task is not awaited, so control moves on without waiting for
                    // the trigger to complete.
                    simulation.TriggerManualSolve();

                    // A level of 0 returns as soon as the trigger is issued. A level of 0.3 blocks
                    // until the solver activity reaches 0.3.
                    if (solveActivityLevel > 0)
                    {
                        Waiter.WaitForSolverActivity(simulation, clientDataAccess, solveActivityLevel);
                    }
                    return true;
                }

                // Outside manual mode nothing is triggered and false is returned.
                return false;
            };

            var result = await Waiter.ExecuteTask(method, timeOut);
            return result;
        }

        [ExportMethod("Run Dynamics.")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("time: number", "time in units")]
        [MethodParameter("unit: string", "unit name, pass empty or null if using internal units(sec)")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "true if the command is sent to server")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> RunDynamics(dynamic input)
        {
            // Delegates to the direct unit-of-work implementation and passes the same dynamic
            // input through.
            return await RunDynamics_DirectAccessUOW(input);
        }

        public async Task<object> RunDynamics_DirectAccessUOW(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            double time = (double)input.time;
            string unit = (string)input.unit;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeOut = apiOptions.Timeout.Value;

            // A null or empty unit falls back to seconds.
            if (string.IsNullOrEmpty(unit))
            {
                unit = "s";
            }

            // Zero and negative durations are rejected before the simulation lookup.
            if (time <= 0)
            {
                throw new ArgumentException("Invalid time value. Value should be greater than 0", nameof(time));
            }

            var simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            double timeInSec;

            // Only these three exact, case-sensitive unit names are accepted. For example, "Min"
            // or "h" reach the exception below.
            if (unit == "s" || unit == "min" || unit == "hr")
            {
                // Converts the duration into seconds with the simulation's unit converter, so 1.5
                // with "hr" yields 5400.
                timeInSec = simulation.UomConverter().Convert("s", unit, "Time", time);
            }
            else
            {
                throw new ArgumentException("Invalid UnitName. Valid options are s, min, hr", "unitName");
            }

            SetupIBrowseSimulation(simulation);
            // Invariant culture keeps the decimal point as '.', so 0.5 becomes "0.5" and not "0,5"
            // under a comma-decimal culture.
            UnitOfWorkMsg uowMsg = ((Simulation)simulation).GenerateUowForCommand("DynamicsRunFor", timeInSec.ToString(CultureInfo.InvariantCulture));
            // Sends the unit of work as the RunDynamics operation of ISimulationManager and awaits
            // the server's response.
            Response response = await HelperDirectAccess.ExecuteUOW(uowMsg, "ISimulationManager", "RunDynamics", clientDataAccess);
            commonTasksUtil.SetSimulationErrorStatus(simulation);
            // The error status and the Normal dynamics mode are set whatever state the response
            // carries.
            simulation.CurrentDynamicsMode = DynamicsMode.Normal;
            // Returns true only when the response state is Success.
            return response.State == StatusMsg.State.Success;
        }
    }
}
