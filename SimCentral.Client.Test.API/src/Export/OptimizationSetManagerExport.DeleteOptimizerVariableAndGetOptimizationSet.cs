using System;
using System.Threading.Tasks;

using SimCentral.Scripting.Interface;

using System.Dynamic;
using SimCentral.Client.Test.API.Manager;
using Microsoft.CSharp.RuntimeBinder;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Client.Test.API.Export
{
    /// <summary>
    /// Automatically generated. Do not edit or modify.
    /// </summary>
    public partial class OptimizationSetManagerExport : IOptimizationSetManager, IAutomationManager
    {
        /// <summary>
        /// Sends the request to delete an optimizer variable from an optimization set.
        /// </summary>
        /// <param name="simulationName">The name of the simulation that holds
        /// the optimization set.</param>
        /// <param name="optimizationSetName">The name of the optimization set that
        /// holds the variable.</param>
        /// <param name="optimizationVariableName">The name of the optimizer variable
        /// to delete.</param>
        /// <param name="apiOptions">Options, specified as a JSON string, to use when making 
        /// the API call.</param>
        /// <returns>True if successful; false with error information otherwise.</returns>          
        public async System.Threading.Tasks.Task<bool> DeleteOptimizerVariable(string simulationName, string optimizationSetName, string optimizationVariableName, object apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: DeleteOptimizerVariable";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic bundle = new ExpandoObject();
            bundle.simulationName = simulationName;
            bundle.optimizationSetName = optimizationSetName;
            bundle.optimizationVariableName = optimizationVariableName;
            bundle.apiOptions = apiOptions;

            dynamic resultValue = null;
            try
            {
                resultValue = await SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>().DeleteOptimizerVariable(bundle);

                string responseText = resultValue as string;
                if (responseText != null)
                {
                    if (responseText.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(responseText);
                    }
                    if (responseText.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(responseText);
                    }
                }

                bool returnValue = resultValue;
                return returnValue;
            }
            catch (RuntimeBinderException) when (resultValue is string)
            {
                throw new InvalidOperationException(resultValue);
            }
        }

        /// <summary>
        /// Sends the request to get an optimization set of a simulation.
        /// </summary>
        /// <param name="simulationName">The name of the simulation that holds
        /// the optimization set.</param>
        /// <param name="optimizationSetName">The name of the optimization set to
        /// get.</param>
        /// <param name="apiOptions">Options, specified as a JSON string, to use when making 
        /// the API call.</param>
        /// <returns>The result returned for the request.</returns>          
        public async System.Threading.Tasks.Task<object> GetOptimizationSet(string simulationName, string optimizationSetName, object apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetOptimizationSet";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic bundle = new ExpandoObject();
            bundle.simulationName = simulationName;
            bundle.optimizationSetName = optimizationSetName;
            bundle.apiOptions = apiOptions;

            dynamic resultValue = null;
            try
            {
                resultValue = await SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>().GetOptimizationSet(bundle);

                string responseText = resultValue as string;
                if (responseText != null)
                {
                    if (responseText.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(responseText);
                    }
                    if (responseText.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(responseText);
                    }
                }

                object returnValue = resultValue;
                return returnValue;
            }
            catch (RuntimeBinderException) when (resultValue is string)
            {
                throw new InvalidOperationException(resultValue);
            }
        }
    }
}
