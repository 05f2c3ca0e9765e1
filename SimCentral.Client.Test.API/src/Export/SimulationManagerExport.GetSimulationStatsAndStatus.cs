/*
 * Wraps two scripting calls, simulation statistics and simulation status, around the
 * SimulationManager helper. Each call records and logs its name in DiagSupport, packs its
 * arguments into an ExpandoObject and awaits the helper. A string reply starting with "$EXCEPTION"
 * or "$TIMEOUT", in any case, becomes an InvalidOperationException or a TimeoutException. Status
 * replies are converted to a bool array.
 */
using SimCentral.Client.CommonServices.LogEvents;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Client.Test.API.Model.TestResults;
using SimCentral.Scripting.Interface;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

using Ixvoto.Utilities.Logging;

using NextGenServices.Proxy.ISimSessionService;

using SimCentral.Utility;

using System.ComponentModel.Composition;
using System.Threading.Tasks;

using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimCentral.Client.Test.API.Export
{
    using SimCentral.Scripting.Interface;

    public partial class SimulationManagerExport : ISimulationManager, IAutomationManager
    {

        public async Task<object> GetSimulationStats(string simulationName, int timeOut = default(int))
        { DiagSupport.LastApiMethodMessage = "Scripting: GetSimulationStats";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic param = new ExpandoObject();
            param.simulationName = simulationName;
            // A timeout of 0, the default, falls back to the configured ApiOptions.Timeout, so
            // GetSimulationStats("A") sends the global value while 5000 passes through unchanged.
            param.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic value = null;
            // Because value is dynamic, the calls below bind at runtime; a binder failure while
            // value holds a string is rethrown by the catch as InvalidOperationException carrying
            // that text.
            try
            {
                value = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().GetSimulationStats(param);
                if (value is string)
                {
                    if (value.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) { throw new InvalidOperationException(value); }
                    if (value.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) { throw new TimeoutException(value); }
                }
                // Non-string results, and strings with neither marker, are returned unchanged.
                return value;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (value is string) { throw new System.InvalidOperationException(value); }
        }
        public async Task<bool[]> GetSimulationStatus(string simulationName, dynamic apiOptions)
        { DiagSupport.LastApiMethodMessage = "Scripting: GetSimulationStatus";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic param = new ExpandoObject();
            param.simulationName = simulationName;
            param.apiOptions = apiOptions;
            dynamic value = null;
            try
            {
                value = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().GetSimulationStatus(param);
                if (value is string)
                {
                    if (value.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) { throw new InvalidOperationException(value); }
                    if (value.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) { throw new TimeoutException(value); }
                }
                // A string such as "[true,false]" is parsed as JSON into {true, false}; each
                // element must convert to bool.
                if (value is string && value.StartsWith("[", StringComparison.CurrentCultureIgnoreCase)) { return ((JArray)JsonConvert.DeserializeObject((string)value)).Select(d => (bool)d).ToArray(); }
                // Otherwise the result must already be an enumerable of bool.
                return ((IEnumerable<bool>)value).ToArray();
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (value is string) { throw new System.InvalidOperationException(value); }
        }
    }
}
