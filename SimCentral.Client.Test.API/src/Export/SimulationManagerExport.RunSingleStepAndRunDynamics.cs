/*
 * Forwards the RunSingleStep and RunDynamics scripting calls to the SimulationManager helper
 * fetched from SystemHelper, with the arguments packed as ExpandoObject members. Each method first
 * records its name in DiagSupport.LastApiMethodMessage and logs it. A string result starting with
 * "$EXCEPTION" or "$TIMEOUT" becomes an InvalidOperationException or a TimeoutException. Any other
 * string fails the bool conversion on return and is rethrown as InvalidOperationException carrying
 * the text.
 */
using System.Dynamic;
using System.Threading.Tasks;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities.Logging;
using System;
using Microsoft.CSharp.RuntimeBinder;
using SimCentral.Client.Test.API;

namespace SimCentral.Client.Test.API.Export
{
    public partial class SimulationManagerExport : ISimulationManager, IAutomationManager
    {
        public async Task<bool> RunSingleStep(string simulationName, dynamic apiOptions = null)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: RunSingleStep";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The arguments travel as named members of one ExpandoObject; apiOptions is stored
            // even when it is null.
            dynamic dynamicParameterList_0 = new ExpandoObject();
            dynamicParameterList_0.simulationName = simulationName;
            dynamicParameterList_0.apiOptions = apiOptions;
            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<Manager.SimulationManager>().RunSingleStep(dynamicParameterList_0);
                if (result is string)
                {
                    var resultStr = (string)result;
                    // The prefix match ignores case under the current culture, so "$exception..."
                    // also throws; these throws are not RuntimeBinderException, so the catch below
                    // lets them pass.
                    if (resultStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(resultStr);
                    if (resultStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(resultStr);
                }
                // The dynamic result is converted to bool here; a string that matched neither
                // prefix makes this conversion throw RuntimeBinderException.
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // The filter limits this to string results, so binder errors on other result types
                // propagate unchanged.
                throw new InvalidOperationException(result);
            }
        }
        public async Task<bool> RunDynamics(string simulationName, object time, string unit, dynamic apiOptions = null)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: RunDynamics";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic dynamicParameterList_0 = new ExpandoObject();
            dynamicParameterList_0.simulationName = simulationName;
            dynamicParameterList_0.time = time;
            dynamicParameterList_0.unit = unit;
            dynamicParameterList_0.apiOptions = apiOptions;
            dynamic result = null;
            try
            {
                // This follows the same flow as RunSingleStep; time and unit reach the helper
                // exactly as given.
                result = await SystemHelper.Instance.Value.GeHelper<Manager.SimulationManager>().RunDynamics(dynamicParameterList_0);
                if (result is string)
                {
                    var resultStr = (string)result;
                    if (resultStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(resultStr);
                    if (resultStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(resultStr);
                }
                // A non-prefixed string fails here just as in RunSingleStep.
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
        }
    }
}
