/*
 * Three async entry points take a dynamic input, find an open simulation by case-insensitive name
 * in clientDataModel.OpenSims, and either undo or redo its last action, run it for a duration, or
 * advance it one step. Each one checks whether apiOptions.UseClientAccess contains "RunDynamics",
 * ignoring case. If so, the work runs as a delegate passed to Waiter.ExecuteTask together with the
 * options' timeout. Otherwise ActOnSimulation and RunSimulationForStep run the same delegate on
 * Task.Run, and RunSimulationFor hands the input to RunDynamics_DirectAccessUOW. Inside the
 * delegates, simulation tasks are blocked on with Wait or Result, and bad names, actions, units or
 * times are thrown as ArgumentException.
 */
using SimCentral.Api.Common;


using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Events;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.IO;
using SimCentral.Client.DataServices.UnitOfWork.ClientServer.SignalR.UnitOfWorkClient;
using SimCentral.Client.DataServices.UnitOfWork.ClientServer.SignalR.UnitOfWorkServer;
using SimCentral.Client.DataServices.UnitOfWork.DirectAccess;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// API interface for managing simulations
    /// </summary>
    [ExportManager("Simulation", "The SimulationManager object is used to manage simulations and their model instances.\r\n" +
                                 "For instance, you can use it to import, open and close simulations.")]

    public partial class SimulationManager : IHelper

    {
        #region ManagerMethods


        /// <summary>
        /// Run an action on a simulation
        /// </summary>
        /// <param name="input">simulationName</param>
        ///     <code> 
        /// var x = ActOnSimulation("input.json"); 
        /// </code>
        ///  <remarks>
        ///  <para>
        /// Supported actions Undo, Redo
        /// </para>
        ///  </remarks>   
        /// <returns></returns>
        public async Task<dynamic> ActOnSimulation(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var action = (string)input.action;
            // This is a direct cast, so input.apiOptions must already be an ApiOptions instance;
            // RunSimulationFor instead passes it through ApiOptionsSupport.Filter.
            var apiOptions = (ApiOptions)input.apiOptions;
            // The same timeout is given to Waiter.ExecuteTask and to the Wait on the undo/redo
            // task below.
            var timeOut = (int)apiOptions.Timeout;
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "RunDynamics",
                StringComparison.OrdinalIgnoreCase))
            {
                var result = await Waiter.ExecuteTask(() => {
                    // Only the first name match counts; with no match the delegate throws instead
                    // of returning null.
                    var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                    // The action match is case-sensitive, so "undo" falls to the default case and
                    // throws. Undo or redo is also refused when the simulation reports nothing
                    // available.
                    switch (action)
                    {
                        case "Undo":
                            if (!sim.IsUndoAvailable)
                            {
                                throw new ArgumentException("No Action to Undo", nameof(action));
                            }
                            break;
                        case "Redo":
                            if (!sim.IsRedoAvailable)
                            {
                                throw new ArgumentException("No Action to Redo", nameof(action));
                            }
                            break;
                        default:
                            throw new ArgumentException("action should be either Undo or Redo", nameof(action));

                    }
                    // The flowsheet is captured before the undo or redo, and the returned names
                    // are read from this same object once the change has settled.
                    var oldFlowsheet = sim.MainFlowsheet;
                    // True selects undo and false selects redo. Wait blocks for at most timeOut
                    // milliseconds, and its boolean result is not checked.
                    sim.UndoRedoSimulation(action == "Undo").Wait(timeOut);

                    // The code waits for a result, then for no activity on sim.Sim, then for a
                    // result again. This lets any follow-up work from the undo/redo finish before
                    // the names are gathered.
                    Waiter.WaitForResult(clientDataAccess, sim);
                    Waiter.WaitForNoActivity(sim.Sim, clientDataAccess);
                    Waiter.WaitForResult(clientDataAccess, sim);

                    // Names are appended in a fixed order: submodels, variable reference
                    // PlacableNames, trends, profiles, equations. Duplicates are kept, so two
                    // submodels and one equation give a three-item list in that order.
                    var itemNames = ((IModel)oldFlowsheet).Submodels.Select(x => x.Name).ToList();
                    itemNames.AddRange(oldFlowsheet.GetVariableReferences().Select(v => v.PlacableName));
                    itemNames.AddRange(oldFlowsheet.Trends.Select(x => x.Name));
                    itemNames.AddRange(oldFlowsheet.Profiles.Select(x => x.Name));
                    itemNames.AddRange(((IModel)oldFlowsheet).Equations.Select(x => x.Name));
                    return itemNames;
                },timeOut);
                return result;
            }
            else
            {
                
                // This is the same delegate as above, run on the thread pool with no Waiter
                // timeout around it.
                var task = Task.Run(() =>
                {
                    var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                    switch (action)
                    {
                        case "Undo":
                            if (!sim.IsUndoAvailable)
                            {
                                throw new ArgumentException("No Action to Undo", nameof(action));
                            }
                            break;
                        case "Redo":
                            if (!sim.IsRedoAvailable)
                            {
                                throw new ArgumentException("No Action to Redo", nameof(action));
                            }
                            break;
                        default:
                            throw new ArgumentException("action should be either Undo or Redo", nameof(action));

                    }
                    var oldFlowsheet = sim.MainFlowsheet;
                    sim.UndoRedoSimulation(action == "Undo").Wait(timeOut);

                    Waiter.WaitForResult(clientDataAccess, sim);
                    Waiter.WaitForNoActivity(sim.Sim, clientDataAccess);
                    Waiter.WaitForResult(clientDataAccess, sim);

                    var itemNames = ((IModel)oldFlowsheet).Submodels.Select(x => x.Name).ToList();
                    itemNames.AddRange(oldFlowsheet.GetVariableReferences().Select(v => v.PlacableName));
                    itemNames.AddRange(oldFlowsheet.Trends.Select(x => x.Name));
                    itemNames.AddRange(oldFlowsheet.Profiles.Select(x => x.Name));
                    itemNames.AddRange(((IModel)oldFlowsheet).Equations.Select(x => x.Name));
                    return itemNames;
                });
                // The task is awaited, so the caller gets the list of names directly.
                return await task;

            }
            
        }
      
        /// <summary>
        /// Run a simulation for some time
        /// </summary>
        /// <param name="input">simulationName and time</param>
        ///     <code> 
        /// var x = RunSimulationFor(input.json); 
        /// </code>
        ///  <remarks>
        ///  <para>
        /// runs simulation specified for the time specified
        /// unit is optional (s, hr, min) and is se to s by default
        /// </para>
        ///  </remarks>   
        /// <returns></returns>
        public async Task<dynamic> RunSimulationFor(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            // Time is required and cast to double. The unit may be null or empty and is defaulted
            // below.
            var time = (double)input.time;
            var unitName = (string)input.unit;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeOut = (int)apiOptions.Timeout;
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "RunDynamics",
                StringComparison.OrdinalIgnoreCase))
            {
                // The unit is defaulted only on this path; the direct-access path receives the
                // untouched input.
                if (string.IsNullOrEmpty(unitName))
                {
                    unitName = "s";
                }

                var result = await Waiter.ExecuteTask(() =>
                {
                    // The time check runs inside the delegate, so a zero or negative time fails
                    // through the Waiter task rather than before it starts.
                    if (time <= 0)
                    {
                        throw new ArgumentException("Invalid time value. Value should be greater than 0", nameof(time));
                    }
                    var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));



                    double convertedTime;
                    // Units are matched case-sensitively, so "Min" or "sec" throws.
                    switch (unitName)
                    {
                        case "s":
                        case "min":
                        case "hr":
                            // The converter is called with "s" and the requested unit under the
                            // "Time" quantity. Its result, not the raw time, is what RunFor
                            // receives.
                            convertedTime = sim.UomConverter().Convert("s", unitName, "Time", time);
                            break;
                        default:
                            throw new ArgumentException("Invalid UnitName. Valid options are s, min, hr", nameof(unitName));

                    }
                    // The simulation is prepared with SetupIBrowseSimulation before every timed
                    // run.
                    SetupIBrowseSimulation(sim);
                    // Result blocks this delegate until RunFor completes. A false result returns
                    // straight away, with no result wait and no error-status update.
                    if (!sim.RunFor(convertedTime).Result)
                    {
                        return false;
                    }

                    // Once the run succeeds, the code waits for its result before the error status
                    // is set. True is returned whenever RunFor reported success, whatever status
                    // is set.
                    Waiter.WaitForResult(clientDataAccess, sim);

                    commonTasksUtil.SetSimulationErrorStatus(sim);

                    return true;

                },timeOut);

                return result;
            }
            else
            {
                // The original dynamic input is forwarded, not the filtered options or the
                // defaulted unit.
                return await RunDynamics_DirectAccessUOW(input);
            }
        }

        /// <summary>
        /// Run a simulation for one single step
        /// </summary>
        /// <param name="input">simulationName</param>
        ///     <code> 
        /// var x = RunSimulationForStep(input.json); 
        /// </code>
        ///  <remarks>
        ///  <para>
        /// runs simulation specified for one single step
        /// </para>
        ///  </remarks>   
        /// <returns></returns>
        public async Task<dynamic> RunSimulationForStep(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var apiOptions = (ApiOptions)input.apiOptions;
            // As in ActOnSimulation, this is a direct cast rather than ApiOptionsSupport.Filter.
            var timeOut = (int)apiOptions.Timeout;
            if (StringUtilities.Contains(apiOptions.UseClientAccess, "RunDynamics",
                StringComparison.OrdinalIgnoreCase))
            {
                var result = await Waiter.ExecuteTask(() => {
                    var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                    // On both paths the found simulation becomes the model's active simulation
                    // before stepping, and it stays active afterwards.
                    clientDataModel.ActiveSimulation = sim;
                    // A failed step returns false before the error status is updated. After a
                    // successful step, the return value depends on IsSimulationSolved.
                    if (!sim.RunSingleStep().Result)
                    {
                        return false;
                    }
                    commonTasksUtil.SetSimulationErrorStatus(sim);
                    return sim.IsSimulationSolved;//will return true(false) if sim succeeds(fails)
                },timeOut);
                return result;
            }
            else
            {
                // The thread-pool variant runs the same steps without the Waiter timeout.
                var task = Task.Run(() =>
                {
                    var sim = clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
                    clientDataModel.ActiveSimulation = sim;
                    if (!sim.RunSingleStep().Result)
                    {
                        return false;
                    }
                    commonTasksUtil.SetSimulationErrorStatus(sim);
                    return sim.IsSimulationSolved;//will return true(false) if sim succeeds(fails)
                });
                // As in ActOnSimulation, the task is awaited, so the caller gets the boolean.
                return await task;

            }
          
        }
        
        #endregion

    }
}
