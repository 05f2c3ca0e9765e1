/*
 * Implements two simulation queries from the scripting interface by forwarding each to the
 * SimulationManager helper and turning its dynamic reply into a string array. Each method first
 * records its name in the shared DiagSupport.LastApiMethodMessage and logs it, then awaits the
 * helper. A string reply beginning with "$EXCEPTION" or "$TIMEOUT" becomes an exception, a string
 * beginning with "[" is parsed as a JSON array, and any other reply is treated as a string
 * sequence.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json.Linq;
using SimCentral.Scripting.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Client.Test.API.Export
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Exporter", "1")]
    public partial class SimulationManagerExport : SimCentral.Scripting.Interface.ISimulationManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        async System.Threading.Tasks.Task<string[]> ISimulationManager.GetAvailableSimulations()
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetAvailableSimulations";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            // The options object is empty; because it is dynamic, the helper call on the next line
            // binds at run time.
            dynamic apiOptions = new System.Dynamic.ExpandoObject();
            dynamic result = null;
            try
            {
                var task = SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetAvailableSimulations(apiOptions);
                result = await task;
                // The reply may be a marked string, JSON text or a string sequence; this string
                // view picks the path that follows.
                string stringResult = result as string;
                if (stringResult != null)
                {
                    // raise the exception
                    if (stringResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The whole string, marker included, becomes the exception message.
                        throw new InvalidOperationException(stringResult);
                    }

                    if (stringResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(stringResult);
                    }
                }

                // For example, ["a","b"] becomes a two-element array, because each JSON element is
                // cast to string.
                if (stringResult != null && stringResult.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
                {
                    var values = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(stringResult);
                    return ((IEnumerable<JToken>)values).Select(d => (string)d).ToArray();
                }

                // just return the value with the correct cast
                return ((IEnumerable<string>)result).ToArray();
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // Any other string, such as "not ready", reaches the dynamic cast to
                // IEnumerable<string>, which fails at run-time binding because a string is a
                // sequence of chars. The filter turns that failure into an
                // InvalidOperationException that carries the raw text.
                throw new InvalidOperationException((string)result);
            }
        }
        /// <summary>
        /// Follows GetAvailableSimulations step for step, with only the diagnostic message and the
        /// helper method changed.
        /// </summary>
        async System.Threading.Tasks.Task<string[]> ISimulationManager.GetOpenSimulations()
        {
            // This is set before the awaited call, so the shared diagnostic field names this
            // method while the call is pending.
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetOpenSimulations";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic apiOptions = new System.Dynamic.ExpandoObject();
            dynamic result = null;
            try
            {
                var task = SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetOpenSimulations(apiOptions);
                result = await task;
                string stringResult = result as string;
                if (stringResult != null)
                {
                    // raise the exception
                    if (stringResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(stringResult);
                    }

                    if (stringResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(stringResult);
                    }
                }

                if (stringResult != null && stringResult.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
                {
                    var values = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(stringResult);
                    return ((IEnumerable<JToken>)values).Select(d => (string)d).ToArray();
                }

                // just return the value with the correct cast
                return ((IEnumerable<string>)result).ToArray();
            }
            catch (RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException((string)result);
            }
        }
    }
}
