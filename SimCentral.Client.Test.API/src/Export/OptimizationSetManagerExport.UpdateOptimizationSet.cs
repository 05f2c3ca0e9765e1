using System;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.Test.API.Export
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Exporter", "1")]
    public partial class OptimizationSetManagerExport : SimCentral.Scripting.Interface.IOptimizationSetManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        public async System.Threading.Tasks.Task<bool> UpdateOptimizationSet(string simulationName,string optimizationSetName,string optimizationSetDescription,string optimizationSetGoal,string optimizationSetFunction, dynamic apiOptions)
        {

            DiagSupport.LastApiMethodMessage = "Scripting: UpdateOptimizationSet";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic config = new System.Dynamic.ExpandoObject();

            config.simulationName = simulationName;

            config.optimizationSetName = optimizationSetName;

            config.optimizationSetDescription = optimizationSetDescription;

            config.optimizationSetGoal = optimizationSetGoal;

            config.optimizationSetFunction = optimizationSetFunction;

            config.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                dynamic task = SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>().UpdateOptimizationSet(config);

                result = await task;
                String errorString = result as String;
                if (errorString != null)
                {
                    if (errorString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(errorString);
                    if (errorString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(errorString);
                }

                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
                when (result is String)
            {
                throw new InvalidOperationException(result);
            }
        }
    }
}
