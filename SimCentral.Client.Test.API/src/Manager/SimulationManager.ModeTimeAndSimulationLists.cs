/*
 * Exposes scripted operations on simulations: solving dynamics to steady state, stopping a solve,
 * switching and reading the mode, reading the time and step values, and listing simulation names.
 * The methods that take a name read simulationName and timeOut from a dynamic input. They find an
 * open simulation by name, ignoring case, inside a closure and hand that closure with the timeout
 * to Waiter.ExecuteTask. The methods that start solver work then call Waiter.WaitForResult on
 * clientDataAccess and record errors through commonTasksUtil.SetSimulationErrorStatus. The two
 * list methods skip the waiter and return names straight from clientDataModel or RefreshedAllSims.
 */
using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataAccess.Rest.Model;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Scripting.Interface;
using SimCentral.Client.DataServices.Helpers;


namespace SimCentral.Client.Test.API.Manager
{
    public partial class SimulationManager : IHelper
    {
        //***SOLVE STEADY STATE DYNAMICS***

        [ExportMethod("Solve Steady State Dynamics.")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("boolean", "true if the response is successful")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> SolveSteadyStateDynamics(dynamic input)
        {
            // Members are read through dynamic binding, so a missing or mistyped member fails at
            // run time before any work starts; timeOut must convert to int.
            string simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;

            // The lookup sits inside the closure too, so it runs under Waiter.ExecuteTask with the
            // caller's timeout rather than before it.
            Func<object> execute = delegate () {
                // The match is ordinal and ignores case, so "sim1" finds "SIM1"; if two open names
                // differ only by case, the first in OpenSims wins. No match throws
                // ArgumentException instead of returning false.
                ISimulation sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ??
                    throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

                this.SetupIBrowseSimulation(sim);

                // The cast requires the concrete Simulation type; any other ISimulation
                // implementation throws InvalidCastException here.
                var unitOfWork = ((Simulation)sim).GenerateUowForCommand("DynamicsSolveToSS", "value");
                var result = HelperDirectAccess.ExecuteUOW(unitOfWork, nameof(ISimulationManager), nameof(SolveSteadyStateDynamics), clientDataAccess);
                // Wait blocks this closure until the unit of work ends; a failure surfaces wrapped
                // in an AggregateException.
                result.Wait();

                // Error status is recorded before the null check, so it is set even when no result
                // came back.
                commonTasksUtil.SetSimulationErrorStatus(sim);

                // A null result returns false without waiting. Otherwise the call waits for the
                // data access to settle, and it returns true only for the COMPLETED state.
                if (result.Result != null) {
                    Waiter.WaitForResult(clientDataAccess, sim);
                    return result.Result.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.COMPLETED;
                }

                return false;
            };

            object ret = await Waiter.ExecuteTask(execute, timeout);

            return ret;
        }
        
        //***TRIGGER STOP SOLVE***

        [ExportMethod("Trigger stop solve.")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("boolean", "true if the trigger was sent")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> TriggerStopSolve(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;

            Func<object> execute = delegate () {
                var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ??
                    throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

                // Sends the interrupt, waits and records error status. It then returns true
                // whatever the solver's state, so true only means these steps ran without
                // throwing.
                sim.InterruptSolver();
                Waiter.WaitForResult(clientDataAccess, sim);

                commonTasksUtil.SetSimulationErrorStatus(sim);

                return true;
            };

        

            return await Waiter.ExecuteTask(execute, timeout);
        }

        //***UPDATE SIMULATION MODE***

        [ExportMethod("Update the simulation mode")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("mode: string",  " mode string, one of 'Process', 'FluidFlow' or 'Dynamics'")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("boolean", "return if the simulation is solved or not")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> UpdateSimulationMode(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string mode = (string)input.mode;
            int timeout = (int)input.timeOut;

            Func<object> execute = delegate () {
                ISimulation sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ??
                    throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

                // The simulation becomes active before the mode check, so even a request for the
                // current mode changes ActiveSimulation.
                clientDataModel.ActiveSimulation = sim;

                // The mode is compared by its enum name (the member's first declared name, not an
                // alias such as Dynamic); when it already matches, no switch or wait happens and
                // only the solved state is reported.
                if (sim.CurrentSimulationMode.ToServerName() != mode)
                {
                    SetupIBrowseSimulation(sim);

                    // Enum.Parse is case-sensitive and throws on unknown names: "dynamics" fails
                    // while "Dynamics" parses. Result blocks on SwitchMode. A false result returns
                    // at once, with no wait and no error status.
                    if (!sim.SwitchMode((CommonConstants.SimulationMode)Enum.Parse(typeof(CommonConstants.SimulationMode), mode)).Result)
                    {
                        return false;
                    }
                    Waiter.WaitForResult(clientDataAccess, sim);
                }

                commonTasksUtil.SetSimulationErrorStatus(sim);

                // The value returned is the solved flag, not whether a switch took place.
                return sim.IsSimulationSolved;
            };

            object ret = await Waiter.ExecuteTask(execute, timeout);

            return ret;
        }

        //***GET SIMULATION MODE***

        [ExportMethod("Get simulation mode")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("string", "simulation mode")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetSimulationMode(dynamic input)
        {

            string simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;

            Func<object> execute = delegate () {
                ISimulation sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ??
                    throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

                // Reading the mode also makes this simulation the active one.
                clientDataModel.ActiveSimulation = sim;
                return sim.CurrentSimulationMode.ToServerName();
            };

            object ret = await Waiter.ExecuteTask(execute, timeout);

            return ret;
        }

        //***GET SIMULATION TIME DETAILS***

        [ExportMethod("Get simulation t and dt values")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("timeOut: number", "timeout in ms")]
        [MethodReturn("{timeVariableValue: any, dtParameterValue: any}", "return t and dt values")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetSimulationTimeDetails(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            int timeout = (int)input.timeOut;
            

            Func<object> execute = delegate () {
                ISimulation sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ??
                    throw new ArgumentException("simulation doesn't exists", nameof(simulationName));

                // Get time & dt value 
                var t = commonTasksUtil.GetValue(sim, sim.TimeVariable.Name, sim.TimeVariable.InternalUnit, false);
                var dt = commonTasksUtil.GetValue(sim, sim.DtParameter.Name, sim.DtParameter.InternalUnit, true);

                 // GetValue may return a string. Parsing uses the invariant culture and allows a
                 // trailing sign, so "1.5E+2" becomes 150.0 and "5-" becomes -5. Strings that fail
                 // to parse are returned unchanged, and non-string values pass through as they
                 // are.
                 if (t is string st && double.TryParse(st, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out double tDouble))
                {
                    t = tDouble;
                }
                
                if (dt is string sdt && double.TryParse(sdt, NumberStyles.Float | NumberStyles.AllowTrailingSign, CultureInfo.InvariantCulture, out double dtDouble))
                {
                    dt = dtDouble;
                }

                // Both fields can hold a double or the raw value, which matches the any types in
                // the declared return shape.
                return new ExternalType.TAndDt()
                {
                    timeVariableValue = t,
                    dtParameterValue = dt
                };
            };

            object ret = await Waiter.ExecuteTask(execute, timeout);

            return ret;
        }

        //***GET OPEN SIMULATIONS***

        [ExportMethod("Access the list of open simulation")]
        [MethodReturn("string[]", "list of simulation currently open")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetOpenSimulations(dynamic input)
        {
            // Task.FromResult wraps a value already at hand. Select is deferred, though, so the
            // names are read from OpenSims when the caller enumerates them, not here. The result
            // is a sequence, not an array.
            var sims = await Task.FromResult(clientDataModel.OpenSims.Select(s => s.Name)) ;

            return sims;
        }

        //***GET AVAILABLE SIMULATIONS***

        [ExportMethod("Access the list of available simulation")]
        [MethodReturn("string[]", "list of simulation currently available")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetAvailableSimulations(dynamic input)
        {
            // RefreshedAllSims runs at this point, while the projection to names stays deferred
            // until the sequence is enumerated.
            var sims = await Task.FromResult(RefreshedAllSims().Select(s => s.Name));

            return sims;
        }


    }
}
