/*
 * Handles delete, edit and copy requests for a named optimization set in an open simulation, with
 * inputs read from a dynamic request object. Each operation finds the simulation among the
 * client's open simulations by case-insensitive name, then finds the set in that simulation's
 * optimization sets the same way, and throws ArgumentException if either is absent. Delete and
 * copy pick their path from the apiOptions UseClientAccess entry. The synchronous path runs under
 * Waiter.ExecuteTask with a timeout, and every operation uses Waiter helpers to wait on the
 * simulation through clientDataAccess.
 */
using Ixvoto.Utilities;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Services;
using SimCentral.Scripting.Interface;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{

    [ExportManager("OptimizationSet", "")]

    public partial class OptimizationSetHelper : IHelper
    {


        /// <summary>
        /// Execute Delete Optimization set 
        /// The methods have to return an object - otherwise the object is not serializeable and the api cannot return it
        /// </summary>
        /// <param name="input"></param>
        public async Task<object> ExecuteDeleteOptimizationSet(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var optimizationSetName = ((string)input.optimizationSetName);
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // A missing Timeout does not throw: the message goes into ExecutionContext.ErrorString
            // and the caller still gets a normal result object, so callers must check ErrorString
            // to notice it.
            if (apiOptions.Timeout == null)
            {
                ExecutionContext.ErrorString.Add("Api Option setting: There is no Timeout!");
                return new { result = "OK: please setting Time out!" };
            }
            // The wait limit comes from input.globalTimeout, not apiOptions.Timeout, which only
            // gates entry. Converting through decimal and casting to int truncates, so 30.9
            // becomes 30.
            var timeout = (int)(Convert.ToDecimal(input.globalTimeout));
            // This Contains call has no StringComparison, unlike the copy method's check, so the
            // entry must match in case.
            if (apiOptions.UseClientAccess.Contains("DeleteOptimizationSet"))
            {
                var result =await Waiter.ExecuteTask(() => DeleteOptimizationSet_DirectAccess(simulationName, optimizationSetName), timeout);
                return result;
            }
            else
            {
                // Because input is dynamic, this one-argument call is bound at run time, and no
                // timeout wrapper is applied on this branch.
                var result = await DeleteOptimizationSet_DirectAccess(input);
                return result;
            }
        }

        /// <summary>
        /// Runs synchronously. The delete request is passed to Waiter.WaitForExecutionThenResult,
        /// and whatever that returns is passed back unchanged to the caller.
        /// </summary>
        private object DeleteOptimizationSet_DirectAccess(string simulationName, string optimizationSetName)
        {
            var sim = this.clientDataModel.OpenSims.FirstOrDefault(sim => String.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));  // simulation must be running

            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", "simulationName");
            }

            var simOptimizationSets = sim.GetSimulationOptimizationSets();
            var optimizationSet = simOptimizationSets.OptimizationSets.FirstOrDefault(e => String.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));
            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", "optimizationSetName");
            }
            var result = Waiter.WaitForExecutionThenResult(sim, optimizationSet.RequestDelete, this.clientDataAccess);

            return result;

        }


        /// <summary>
        /// Execute a SetPropertyOfOptimizationSet 
        /// </summary> 
        /// <param name="input"></param>
        public async Task<object> ExecuteSetPropertyOfOptimizationSet(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var optimizationSetName = ((string)input.optimizationSetName);
            var optimizationSetDescription = ((string)input.optimizationSetDescription);
            var result = await SetPropertyOfOptimizationSet(simulationName, optimizationSetName, optimizationSetDescription);
            return result;
        }


        /// <summary>
        /// Both updates are awaited in turn before the results are combined, so the description is
        /// written even when the name update fails.
        /// </summary>
        private async Task<object> SetPropertyOfOptimizationSet(string simulationName, string optimizationSetName, string optimizationSetDescription)
        {
            var sim = this.clientDataModel.OpenSims.FirstOrDefault(sim => String.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));  // simulation must be running

            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", "simulationName");
            }

            var simOptimizationSets = sim.GetSimulationOptimizationSets();

            var optimizationSet = simOptimizationSets.OptimizationSets.FirstOrDefault(e => String.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));

            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", "optimizationSetName");
            }
            // Waits on the simulation through clientDataAccess before any property is written.
            Waiter.WaitForResult(this.clientDataAccess, sim, null);
            // Update
            var nameSetResult = await optimizationSet.Update("Name", optimizationSetName);
            var descriptionSetResult = await optimizationSet.Update("Description", optimizationSetDescription);

            // Returns a boolean boxed as object, true only when both updates report success.
            return nameSetResult && descriptionSetResult;
        }

        /// <summary>
        /// CopzOptimizationSet (Simulation Screen) api
        /// </summary>
        /// <param name="input"></param>

        public async Task<object> ExecuteCopyOptimizationSet(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var optimizationSetName = (string)input.optimizationSetName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // The timeout here comes from apiOptions.Timeout with no null check, unlike the delete
            // path.
            var timeout = (int)apiOptions.Timeout;

            // The match ignores case, so an entry of "copyoptimizationset" selects the synchronous
            // path.
            if (apiOptions.UseClientAccess.Contains("CopyOptimizationSet", StringComparison.OrdinalIgnoreCase))
            {
                var result =
                    await Waiter.ExecuteTask(() => CopyOptimizationSet_DirectAccess(simulationName, optimizationSetName), timeout);
                return result;
            }
            else
            {
                var result = await CopyOptimizationSet_DirectAccess(input);
                return result;
            }
        }

        private object CopyOptimizationSet_DirectAccess(string simulationName, string optimizationSetName)
        {
            var sim = this.clientDataModel.OpenSims.FirstOrDefault(sim => String.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));  // simulation must be running

            if (sim == null)
            {
                throw new ArgumentException("simulation doesn't exists", "simulationName");
            }

            var simOptimizationSets = sim.GetSimulationOptimizationSets();

            var optimizationSet = simOptimizationSets.OptimizationSets.FirstOrDefault(e => String.Equals(e.Name, optimizationSetName, StringComparison.OrdinalIgnoreCase));

            if (optimizationSet == null)
            {
                throw new ArgumentException("No optimization set with such name exists", "optimizationSetName");
            }
            // The copy is run and awaited through the Waiter before the new set is looked up, so
            // it should already be in the collection when searched.
            var result = Waiter.WaitForExecutionThenResult(sim, optimizationSet.Copy, this.clientDataAccess);

            // Direct monitor of new created optimization set attribute
            var variableSetBrowser = DependencyContainer.ServiceProvider.GetService<IMonitoringService>(DependencyContainer.ServiceProvider.Instance);
            // The copy is found by suffixing " - Copy" to the requested name, case-insensitively.
            // For example, a set named "Base" is looked up as "Base - Copy". The lookup uses the
            // requested name rather than the stored name.
            var optimizationSetCopy = simOptimizationSets.OptimizationSets.FirstOrDefault(e => String.Equals(e.Name, optimizationSetName + " - Copy", StringComparison.OrdinalIgnoreCase));
            variableSetBrowser.SetupMonitorForOptimizationSetVariable(optimizationSetCopy);
            
            // Waits on the simulation again after monitoring is set up, so the returned result
            // follows both the copy and the monitor setup.
            Waiter.WaitForResult(this.clientDataAccess, sim, null);
            return result;
        }

    }
}
