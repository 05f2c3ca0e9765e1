/*
 * Logs the call, packs the arguments into one dynamic object for the optimization set helper, and
 * returns the helper's result as a bool. String results that begin with "$EXCEPTION" or "$TIMEOUT"
 * become thrown exceptions. Any other string reply is also rethrown as an
 * InvalidOperationException.
 */
namespace SimCentral.Client.Test.API.Export
{
    using System;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Client.Test.API;
    using System.Dynamic;
    using System.Threading.Tasks;
    using SimCentral.Scripting.Interface;

    public partial class OptimizationSetManagerExport : IOptimizationSetManager, IAutomationManager
    {
        public async Task<bool> UpdateOptimizerVariableActiveState(string simulationName, string optimizationSetName, string optimizationVariableName, bool isActive, dynamic apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateOptimizerVariableActiveState";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The helper takes one dynamic bag, so its member names must match what the helper
            // reads.
            dynamic paramObjs = new ExpandoObject();

            paramObjs.simulationName = simulationName;
            paramObjs.optimizationSetName = optimizationSetName;
            paramObjs.optimizationVariableName = optimizationVariableName;
            paramObjs.isActive = isActive;
            paramObjs.apiOptions = apiOptions;


            dynamic resultObj = default(object);

            try
            {
                var webResult = await SystemHelper.Instance.Value.GeHelper<Manager.OptimizationSetHelper>().UpdateOptimizerVariableActiveState(paramObjs);
                resultObj = webResult;

                // Error replies arrive as strings rather than as thrown exceptions.
                if (resultObj is string resultStr)
                {
                    if (resultStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(resultStr);
                    if (resultStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(resultStr);

                }


                // The dynamic result is converted to bool at run time; a string fails that
                // conversion and lands in the catch below.
                return resultObj;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (resultObj is string)
            {
                // The string reply becomes the exception message.
                throw new InvalidOperationException(resultObj);
            }
        }

    }
}
