/*
 * Both methods forward a scripting call to the SimulationManager helper from SystemHelper and pass
 * it their arguments in a dynamic ExpandoObject. Each one first sets and logs
 * DiagSupport.LastApiMethodMessage, then awaits the dynamic reply. A string reply that starts with
 * "$EXCEPTION" becomes an InvalidOperationException, and one that starts with "$TIMEOUT" becomes a
 * TimeoutException. Otherwise undo/redo turns the reply into a string array, and automatic solve
 * returns it converted to bool. A failed dynamic conversion of a string reply is rethrown as an
 * InvalidOperationException that carries that text.
 */
namespace SimCentral.Client.Test.API.Export
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.Threading.Tasks;

    using Ixvoto.Utilities.Logging;
    using Microsoft.CSharp.RuntimeBinder;
    using SimCentral.Client.Test.API.Manager;
    using SimCentral.Scripting.Interface;

    #region SimulationManagerExport

    public partial class SimulationManagerExport : ISimulationManager, IAutomationManager
    {
        #region Methods

        public async Task<string[]> UndoRedoSimulationAsync(string simulationName, string action, dynamic apiOptions)
        {
            // Log main API call
            DiagSupport.LastApiMethodMessage = "Scripting: UndoRedoSimulation";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            
            dynamic options = new ExpandoObject();
            options.simulationName = simulationName;
            options.action = action;
            options.apiOptions = apiOptions;

            // Declared outside the try so the catch filter can inspect it. It stays null until the
            // await completes, so a binder failure raised earlier is not handled by that filter.
            dynamic response = null;
            try
            {
                var data = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().UndoRedoSimulation(options);   // User API method call
                response = data;

                // A non-string reply gives null here, which skips the prefix checks and the JSON
                // parse.
                string sData = response as string;
                if (sData != null)
                {
                    // Exception return
                    if (sData.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(sData);
                    }

                    // Timeout return
                    if (sData.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(sData);
                    }
                }

                // Check for an array structure...
                if (sData != null && sData.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Text that starts with "[" is treated as a JSON array, and each element is
                    // cast to string; for example ["a","b"] yields {"a","b"}.
                    var jsonResponse = (JArray)JsonConvert.DeserializeObject(sData);
                    return jsonResponse.Select(d => (string)d).ToArray();
                }

                // Cast to array as is...
                return ((IEnumerable<string>)response).ToArray();
            }
            catch (RuntimeBinderException) when (response is string)
            {
                // A plain string reply that does not start with "[" cannot be cast to
                // IEnumerable<string>, so the dynamic cast throws and the text is surfaced here as
                // the error message.
                throw new InvalidOperationException((string)response);
            }
        }

        #endregion
        #region IAutomationManager Methods

        public async Task<bool> UpdateSimulationAutomaticSolveAsync(string simulationName, bool isAutomatic, int timeOut)
        {
            // Log main API call
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateSimulationAutomaticSolve";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            
            dynamic options = new ExpandoObject();
            options.simulationName = simulationName;
            options.isAutomatic = isAutomatic;
            // Zero means use the configured ApiOptions.Timeout; for example 0 takes that default,
            // while 30 is passed as 30.
            options.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = null;
            try
            {
                var data = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().UpdateSimulationAutomaticSolve(options);   // User API method call
                response = data;

                string sData = response as string;
                if (sData != null)
                {
                    // Exception return
                    if (sData.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(sData);
                    }

                    // Timeout return
                    if (sData.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(sData);
                    }
                }

                // Cast to bool as is...
                return response;
            }
            catch (RuntimeBinderException) when (response is string)
            {
                // A string reply without a special prefix, such as "done", cannot convert to bool
                // on return, so the binder failure is reported with that text.
                throw new InvalidOperationException((string)response);
            }
        }

        #endregion
    }

    #endregion
}
