using System;
using System.CodeDom.Compiler;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using Ixvoto.Utilities.Logging;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Test.API.Manager;

namespace SimCentral.Client.Test.API.Export
{
    [GeneratedCode("Exporter", "1")]
    public partial class OptimizationSetManagerExport : IOptimizationSetManager, IAutomationManager
    {
        #region IOptimizationSetManager methods
        /// <summary>
        /// get the optimizer variables of an optimization set
        /// </summary>
        /// <param name="simulationName">name of the simulation</param>
        /// <param name="optimizationSetName">name of the optimization set</param>
        /// <param name="apiOptions">options passed on to the helper</param>
        /// <returns>the optimizer variables</returns>
        public async Task<object> GetOptimizerVariables(string simulationName, string optimizationSetName, object apiOptions = null)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetOptimizerVariables";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic settings = new ExpandoObject();
            settings.simulationName = simulationName;
            settings.optimizationSetName = optimizationSetName;
            settings.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>().GetOptimizerVariables(settings);
                if (result is string oo)
                {
                    if (oo.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(oo);
                    }

                    if (oo.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(oo);
                    }
                }
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
        }

        /// <summary>
        /// get the list of optimization sets of a simulation
        /// </summary>
        /// <param name="simulationName">name of the simulation</param>
        /// <param name="apiOptions">options passed on to the helper</param>
        /// <returns>the optimization set list</returns>
        public async Task<object> GetOptimizationSetList(string simulationName, object apiOptions = null)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetOptimizationSetList";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic settings = new ExpandoObject();
            settings.simulationName = simulationName;
            settings.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>().GetOptimizationSetList(settings);
                if (result is string oo)
                {
                    if (oo.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(oo);
                    }

                    if (oo.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(oo);
                    }
                }
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
        }

        #endregion

    }
}
