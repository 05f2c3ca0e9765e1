/*
 * Runs the scripting call that renames an optimization variable: it records and logs the call
 * name, packs the arguments into a dynamic object, awaits the optimization set helper, and turns
 * string replies that start with $EXCEPTION or $TIMEOUT into thrown exceptions.
 */
namespace SimCentral.Client.Test.API.Export
{
    using SimCentral.Automation.API;
    using SimCentral.Scripting.Interface;
    using System;
    using SimCentral.Client.Test.API.Manager;

    public partial class OptimizationSetManagerExport: IOptimizationSetManager 
    {
        public async System.Threading.Tasks.Task<bool> UpdateOptimizerVariableName(string simulationName, string optimizationSetName, string optimizationVariableName, string variable, object apiOptions)
        {
            // Stored in shared DiagSupport state so that the log line below names the most recent
            // scripting call.
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: UpdateOptimizerVariableName";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            // The helper reads these arguments by property name from the ExpandoObject.
            dynamic param = new System.Dynamic.ExpandoObject();
                    
            param.simulationName = simulationName;            
            param.optimizationSetName = optimizationSetName;            
            param.optimizationVariableName = optimizationVariableName;            
            param.variable = variable;            
            param.apiOptions = apiOptions;                                                
            dynamic result = null;

            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>().UpdateOptimizerVariableName(param);
                // Non-string results, such as a bool, skip both prefix checks.
                string message = result as string;
                if (message != null)
                {
                    if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(message);
                    }
                    if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(message);
                    }
                }
                // Returning the dynamic result converts it to bool, so a string matching neither
                // prefix fails here with RuntimeBinderException.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                // The helper's string reply becomes the exception message.
                throw new System.InvalidOperationException(result);
            }
        }
    }
}
