/*
 * Exposes scripting-API operations on a simulation's optimization sets: listing them, reading one
 * set or its variables, updating its description, goal and function, and starting or stopping a
 * run. The exported methods share one lookup path. They find the open simulation by name, ignoring
 * case, then fetch its set collection from OptimizationSetsAddInHelper, then find the set by name,
 * ignoring case. If either is missing they throw ArgumentException. The read methods open a
 * ScopedOptimizationSetMonitoring on the set and call Waiter.WaitForResult before building their
 * output. Run and stop skip the local model and send both names to "IOptimizationSetManager"
 * through HelperDirectAccess with the caller's timeout.
 */
using Newtonsoft.Json;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Scripting.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using static SimCentral.Client.DataServices.DataModel.OptimizationSet;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class OptimizationSetHelper : IHelper
    {
        /// <summary>
        /// Blocks through Waiter until the set's RunState is anything other than InProgress, then
        /// reports through IsOptimized whether that final state counts as a clean run.
        /// </summary>
        private bool WaitForOptimizationRunCompletion(IOptimizationSet optimizationSet, ISimulation simulation)
        {
            // The lambda reads RunState anew each time it is evaluated, so it sees state changes
            // made to the same set object while Waiter is running.
            Waiter.WaitForInprogress(
                                    () => (optimizationSet.RunState != OptimizationSetRunState.InProgress)
                                    , clientDataAccess, simulation);

            // Leaving InProgress is not enough for true. A Completed state with IsSolverError set,
            // or any state other than Completed, yields false.
            return IsOptimized(optimizationSet);
        }

        private static bool IsOptimized(IOptimizationSet optimizationSet)
        {
            // Both conditions must hold. For example, Completed with IsSolverError = true gives
            // false, and Completed with no solver error gives true.
            return optimizationSet.RunState == OptimizationSetRunState.Completed && !optimizationSet.IsSolverError;
        }

        public async Task<object> RunOptimization_DirectAccess(dynamic input)
        {
            //validate input
            string simulationName = (string)input.simulationName;
            // Both names are passed through as given. Unlike the exported methods below, no local
            // lookup checks that the simulation or the set exists before the remote call.
            string optimizationSetName = (string)input.optimizationSetName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // Only the Timeout of the filtered options is used. It is handed to Execute along with
            // the call.
            int timeout = apiOptions.Timeout.Value;

            // The remote method is named by strings, and its arguments go positionally: simulation
            // name first, then optimization set name.
            var response = await HelperDirectAccess.Execute("IOptimizationSetManager", "RunOptimization", new object[] { simulationName, optimizationSetName }
                                                            , clientDataAccess, timeout);
            // Gives false when the call did not reach Finished or returned an empty value.
            // Otherwise the reply must be a JSON object with a "result" key. For example,
            // {"result": true} returns true, and a missing key throws KeyNotFoundException from
            // the dictionary indexer.
            return response.State == StatusMsg.State.Finished
                    && !string.IsNullOrEmpty(response.Value)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(response.Value)["result"] : false;
        }

        /// <summary>
        /// Sends a stop request the same way RunOptimization_DirectAccess sends a run request, with
        /// the same two name arguments and the filtered timeout.
        /// </summary>
        public async Task<object> StopOptimization_DirectAccess(dynamic input)
        {
            //validate input
            string simulationName = (string)input.simulationName;
            string optimizationSetName = (string)input.optimizationSetName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            var response = await HelperDirectAccess.Execute("IOptimizationSetManager", "StopOptimization", new object[] { simulationName, optimizationSetName }
                                                            , clientDataAccess, timeout);
            // Only the call status is checked and the reply body is ignored, so true means the
            // service finished handling the request.
            return response.State == StatusMsg.State.Finished;
        }

        [ExportMethod("Find optimization sets")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("array of objects: NameDescription", "")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> OptimizationSetList(dynamic input)
        {
            // step 1: validate input
            string simulationName = input.simulationName;

            //step 2: fetch entity
            ISimulation simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            // An unknown simulation name, compared ignoring case, ends here before any set
            // collection is fetched.
            if (simulation == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }
            // The collection comes from OptimizationSetsAddInHelper for this simulation. No
            // monitoring or wait happens in this method, so names and descriptions are whatever
            // the local model holds now.
            ISimulationOptimizationSets simOptimizationSetsCollection = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation);
            // Select is deferred. The set collection is enumerated and each NameDescription built
            // only when the caller enumerates the returned sequence.
            return simOptimizationSetsCollection.OptimizationSets.Select(d => new ExternalType.NameDescription
            {
                name = d.Name,
                description = d.Description
            });
        }

        [ExportMethod("Get optimization set")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("optimizationSetName: string", "optimizationSetName name ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("optimization set run result", "")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetOptimizationSet(dynamic input)
        {
            // step 1: validate input
            string simulationName = input.simulationName;
            string optimizationSetName = input.optimizationSetName;

            //step 2: fetch entity
            ISimulation simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (simulation == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }            
            ISimulationOptimizationSets simOptimizationSetsCollection = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation);                        
            // Set names are matched ignoring case. If two sets differ only by case, the first one
            // in the collection wins.
            IOptimizationSet optimizationSet = simOptimizationSetsCollection.OptimizationSets.FirstOrDefault(
                                e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }

            //step 3: forced an update before returning optimization result
            using (var monitoring = new ScopedOptimizationSetMonitoring(monitoringService, optimizationSet))
            {                
                // The wait runs while monitoring of this set is active. That order is kept by the
                // using block, which disposes the monitoring only after the return value has been
                // produced.
                Waiter.WaitForResult(clientDataAccess, simulation);
                // Create runs inside the using block, so the external snapshot is built before the
                // monitoring scope is disposed.
                return ExternalType.OptimizationSet.Create(optimizationSet);                
            }
        }

        [ExportMethod("Find optimization set variables")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("optimizationSetName: string", "optimizationSetName name ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("array of objects: [boolean, string, string, double, double, string]", "")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> FindOptimizationSetVariables(dynamic input)
        {
            // step 1: validate input
            string simulationName = input.simulationName;
            string optimizationSetName = input.optimizationSetName;

            //step 2: fetch entity
            ISimulation simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (simulation == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }            
            ISimulationOptimizationSets simOptimizationSetsCollection = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation);                        
            IOptimizationSet optimizationSet = simOptimizationSetsCollection.OptimizationSets.FirstOrDefault(
                                e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }

            //step 3: forced an update before returning optimization result
            using (var monitoring = new ScopedOptimizationSetMonitoring(monitoringService, optimizationSet))
            {                
                // Same pattern as GetOptimizationSet: wait for a result on the simulation while
                // the set is being monitored, then read its variables.
                Waiter.WaitForResult(clientDataAccess, simulation);                
                // Each row carries the variable's active flag, key, status as its enum name,
                // bounds and error message. The fields are read from the variable objects when the
                // sequence is enumerated.
                return optimizationSet.Variables.Select(d => new
                {
                    d.IsActive,
                    d.VariablePrimaryKey,
                    VariableStatus = d.VariableStatus.ToString(),
                    d.LowerBound,
                    d.UpperBound,
                    d.ErrorMessage
                });                
            }
        }

        [ExportMethod("Find optimization set variables full")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("optimizationSetName: string", "optimizationSetName name ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("array of objects: [boolean, string, string, double, double, string, string, string, string]", "")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> FindOptimizationSetVariablesFull(dynamic input)
        {
            // step 1: validate input
            string simulationName = input.simulationName;
            string optimizationSetName = input.optimizationSetName;

            //step 2: fetch entity
            ISimulation simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (simulation == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }
            ISimulationOptimizationSets simOptimizationSetsCollection = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation);
            IOptimizationSet optimizationSet = simOptimizationSetsCollection.OptimizationSets.FirstOrDefault(
                                e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }

            //step 3: forced an update before returning optimization result
            using (var monitoring = new ScopedOptimizationSetMonitoring(monitoringService, optimizationSet))
            {
                // Waits on the simulation inside the monitoring scope before the variables are
                // read, as in the shorter variant.
                Waiter.WaitForResult(clientDataAccess, simulation);
                // Extends the shorter projection with the reference type and two fields of the
                // referenced object. Projection initializers take the last member name, so those
                // columns are called Name and ServerObjectDisplayUnits. A variable whose
                // ReferenceObject is null throws when its row is built.
                return optimizationSet.Variables.Select(d => new
                {
                    d.IsActive,
                    d.VariablePrimaryKey,
                    VariableStatus = d.VariableStatus.ToString(),
                    d.LowerBound,
                    d.UpperBound,
                    d.ErrorMessage,
                    d.ReferencesType,
                    d.ReferenceObject.Name,
                    d.ReferenceObject.ServerObjectDisplayUnits
                });
            }
        }

        [ExportMethod("Update optimization set")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("optimizationSetName: string", "optimizationSetName name ")]
        [MethodParameter("optimizeSetDescription: any ", "A new description ")]
        [MethodParameter("optimizationSetGoal: MAXIMIZE | MINIMIZE", "")]
        [MethodParameter("optimizationSetFunction: string", "")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> UpdateOptimizationSet(dynamic input)
        {
            // step 1: validate input
            string simulationName = input.simulationName;
            string optimizationSetName = input.optimizationSetName;
            // A null field means leave that property unchanged. An empty string is not null and is
            // sent as given.
            string optimizationSetDescription = input.optimizationSetDescription;
            string optimizationSetGoal = input.optimizationSetGoal;
            string optimizationSetFunction = input.optimizationSetFunction;

            //step 2: fetch entity
            ISimulation simulation = clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (simulation == null)
            {
                throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            }            
            ISimulationOptimizationSets simOptimizationSetsCollection = OptimizationSetsAddInHelper.GetSimulationOptimizationSets(simulation);
            IOptimizationSet optimizationSet = simOptimizationSetsCollection.OptimizationSets.FirstOrDefault(
                                    e => string.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", nameof(optimizationSetName));
            }

            // step3: update properties
            if (optimizationSetDescription != null)  
            {
                // Each property goes out in its own Waiter call, keyed by the server property name
                // "Description", before the goal and the function are handled.
                Waiter.WaitForExecutionThenResult(simulation, () => optimizationSet.Update("Description", optimizationSetDescription), clientDataAccess);
            }
            if (optimizationSetGoal != null)
            {                
                // Only checks that the text names an ObjectiveFunctionGoal member; the parsed
                // value's name is what gets sent. The parse ignores case, so "maximize" and
                // "Maximize" both pass. Because
                // TryParse also accepts numeric text, a string such as "5" passes this check too.
                if(System.Enum.TryParse(optimizationSetGoal, true, out ObjectiveFunctionGoal result))
                {
                    // The text sent is the parsed member's name, not the caller's text. Any
                    // accepted casing of a member name is therefore sent in a single form.
                    Waiter.WaitForExecutionThenResult(simulation, () => optimizationSet.Update("ObjectiveGoal", result.ToString()), clientDataAccess);
                }
                else
                {
                    // Description is handled first, so if this throws, a description update
                    // already issued stays applied and the function update is skipped.
                    throw new ArgumentException("optimizationSetGoal should be either Minimize or Maximize", nameof(optimizationSetGoal));
                }                
            }
            if (optimizationSetFunction != null)
            {
                // The objective function text is sent without any parsing or check on this side.
                Waiter.WaitForExecutionThenResult(simulation, () => optimizationSet.Update("ObjectiveFunction", optimizationSetFunction), clientDataAccess);
            }
            // Returns true once every supplied property has been sent. Failures show up only as
            // exceptions from the lookups, the goal check or the Waiter calls.
            return true;
        }
    }
}
