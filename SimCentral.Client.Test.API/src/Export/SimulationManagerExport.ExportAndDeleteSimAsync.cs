/*
 * Both methods follow one path: log the call, build a dynamic request, send it through the
 * SimulationManager helper from the shared SystemHelper instance, and turn the reply into a bool
 * or an exception. String replies that start with "$EXCEPTION" or "$TIMEOUT" become
 * InvalidOperationException or TimeoutException. Any other string reply fails the runtime
 * conversion to bool and is rethrown as InvalidOperationException carrying that text.
 */
using System;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using SimCentral.Scripting.Interface;
using SimCentral.Scripting.Interface.Services;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Test.API.Export
{
    /// <summary>
    /// This class provides methods to perform the Export Sim and Delete Sim operations
    /// </summary>
    public partial class SimulationManagerExport : ISimulationManager, IAutomationManager
    {
        /// <summary>
        /// Exports a  SimCentral Sim to disk
        /// </summary>
        public async Task<bool> ExportSimAsync(string simulationName, string simulationPath, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: ExportSim";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic requestBody = new System.Dynamic.ExpandoObject();
            requestBody.simulationName = simulationName;
            requestBody.simulationPath = simulationPath;
            // A timeOut of 0 means the configured ApiOptions.Timeout is sent; for example, 0 sends
            // the default, while 30 is sent as 30.
            requestBody.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = null;

            try
            {
                response = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().ExportSim(requestBody);

                // A string reply signals failure; the prefixes are matched ignoring case under the
                // current culture.
                var responseStr = response as string;
                if (responseStr != null)
                {
                    if (responseStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(responseStr);
                    }

                    if (responseStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(responseStr);
                    }
                }
                // The dynamic reply is converted to bool at runtime, so a string that passed both
                // prefix checks throws RuntimeBinderException here.
                return response;
            }

            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (response is string)
            {
                // The filter limits this rewrap to string replies; binder errors on other reply
                // types propagate unchanged.
                throw new InvalidOperationException(response);
            }
        }

        /// <summary>
        /// Deletes a  SimCentral Sim
        /// </summary>
        public async Task<bool> DeleteSimAsync(string simulationName,  int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: DeleteSim";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic requestBody = new System.Dynamic.ExpandoObject();
            requestBody.simulationName = simulationName;
            // As in ExportSimAsync, zero selects the configured default timeout; no path is sent.
            requestBody.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = null;

          try
          {
            response = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().DeleteSim(requestBody);

            // String replies are mapped to exceptions exactly as in ExportSimAsync.
            var responseStr = response as string;
            if (responseStr != null)
            {
              if (responseStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
              {
                throw new InvalidOperationException(responseStr);
              }

              if (responseStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
              {
                throw new TimeoutException(responseStr);
              }
            }
            return response;
          }

           catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (response is string)
          {
           // Only an unrecognised string reply reaches here, and its text becomes the exception
           // message.
           throw new InvalidOperationException(response);
          }
        }


    }
}
