/*
 * Helpers for the simulation manager: forwarding a log append, the scripting options or a save to
 * the server, finding a simulation by name, setting up browse monitors, and turning a Python
 * dictionary into a .NET one. Each server request goes through HelperDirectAccess.Execute under
 * the "ISimulationManager" name with a positional argument array, and only an OK response state
 * counts as success. The name lookup tries the cached simulation list first and asks the server
 * for a fresh list only on a miss.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SimCentral.Client.Utilities;
using static SimCentral.Client.Test.API.ExternalType;
using System.Dynamic;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataConnector.Wrapper;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using IODemoModels;
using SimCentral.Scripting.Interface;
using SimCentral.PythonSupport.Interface;
using SimCentral.Client.DataServices.Core;
using SimCentral.Client.DataServices.DataAccess;
using DSS = NextGenServices.Contract.ISimSessionService.Messages.StatusMsg;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class SimulationManager : IHelper
    {
        /// <summary>
        /// Reads the script's input object field by field through dynamic binding, then awaits the
        /// direct server call and returns its boolean result as an object.
        /// </summary>
        [ExportMethod("Appends a message to a log or resets and starts a new log")]
        [MethodParameter("simulationName: string", "The name of the simulation")]
        [MethodParameter("logName: string", "The base name of the log (will have \" (script)\" suffix automatically added)")]
        [MethodParameter("message: string", "The log message to append or initial message if reset is true")]
        [MethodParameter("resetLog?: boolean", "Optional. If true, clears existing content before writing message. Default is false.")]
        [MethodParameter("apiOptions?: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "True if successful, false if the simulation is not found or not open")]
        [MethodExample(
@"
[[[examplefile]]]
")]
        public async Task<object> AppendToLog(object input)
        {
            string simulationName = (string)((dynamic)input).simulationName;
            string logName = (string)((dynamic)input).logName;
            string message = (string)((dynamic)input).message;
            bool resetLog          = false;
            // A null resetLog leaves the default false in place; casting a null straight to bool
            // would throw.
            if (((dynamic)input).resetLog != null)
            {
                 resetLog = (bool)((dynamic)input).resetLog;
            }
            ApiOptions apiOptions = ApiOptionsSupport.Filter(((dynamic)input).apiOptions);
            // The timeout taken from the filtered options is passed down to every step of the
            // server call.
            var timeOut = apiOptions.Timeout.Value;

            var retVal = await AppendToLogDirectAccess(simulationName, logName, message, resetLog, timeOut);
            return retVal;
        }

        private async Task<object> AppendToLogDirectAccess(string simulationName, string logName, string message, bool reset, int timeOut)
        {
            // Arguments are positional, so this order must match the parameters of the server-side
            // AppendToLog.
            var args = new object[] { simulationName, logName, message, reset };

            var response = await HelperDirectAccess.Execute("ISimulationManager", "AppendToLog", args, clientDataAccess, timeOut);
            // Any state other than OK, including a failure reported by the server, becomes false
            // rather than an exception.
            return response.State == DSS.State.OK;
        }
        internal void SetupIBrowseSimulation(ISimulation simulation)
        {
            // Monitors are added only when no Dynamic monitor exists, so calling this again for
            // the same simulation does not set them up twice.
            if (!simulation.Monitoring.HasMonitorForType(Ixvoto.Utilities.IBrowse.IBrowseMonitors.Dynamic))
            {
                monitoringService.SetupMonitorForSimulation(simulation);
                // The main flowsheet's monitor asks for the flowsheet by its key, which comes from the server after
                // the open (asked for without it, the monitor lists no models): set up once it has come, within the
                // browse setup time.
                System.Threading.SpinWait.SpinUntil(() => simulation.MainFlowsheet.ObjectId > 0, SystemHelper.Instance.Value.ApiOptions.BrowseSetupTime.Value);
                // SpinUntil returns once its time runs out even if ObjectId is still 0, so the
                // main flowsheet monitor is set up in either case.
                monitoringService.SetupMainFlowsheetMonitor(simulation);
                // Blocks the calling thread for a further full browse setup time after both
                // monitors are set up.
                System.Threading.Thread.Sleep(SystemHelper.Instance.Value.ApiOptions.BrowseSetupTime.Value);
            }
        }

        /// <summary>
        /// Bool option values become "True" or "False" through ToString; for example, an
        /// UpdateDefaultSnapshot of true is sent as "True".
        /// </summary>
        private bool SetScriptingOptions(string simulationName, IClientDataAccess clientDataAccess, int timeOut)
        {
            var scriptingOptions = new Dictionary<string, string>()
            {
                { "UpdateDefaultSnapshot",                          ApiOptionsSupport.ApiOptions.UpdateDefaultSnapshot.Value.ToString() },
                { "UpdateVarSolveStatusForChangeVarValueInDynamics", ApiOptionsSupport.ApiOptions.UpdateVarSolveStatusForChangeVarValueInDynamics.Value.ToString() },
            };

            var args = new object[] { simulationName, scriptingOptions };

            // Result blocks the caller synchronously until the server call finishes or times out.
            var response = HelperDirectAccess.Execute("ISimulationManager", "SetScriptingOptions", args, clientDataAccess, timeOut).Result;
            return response.State == DSS.State.OK;
        }

        private static bool SaveSim(string simulationName, IClientDataAccess clientDataAccess, int timeOut)
        {
            var args = new object[] { simulationName };

            var response = HelperDirectAccess.Execute("ISimulationManager", "SaveSimulation", args, clientDataAccess, timeOut).Result;
            return response.State == DSS.State.OK;
        }

        /// <summary>
        /// The match is case-insensitive ordinal, so "Tank" finds "tank", and the first match wins.
        /// Null is returned when neither the cached list nor the refreshed list has the name.
        /// </summary>
        private ISimulation FindAvailableSimulationByName(string simulationName)
        {
            ISimulation Find(IEnumerable<ISimulation> allSims, string n) => allSims.FirstOrDefault(s => s.Name.Equals(n, StringComparison.OrdinalIgnoreCase));
            var foundSim = Find(clientDataModel.AllSims, simulationName);
            return foundSim ?? Find(RefreshedAllSims(), simulationName);
        }

        private IEnumerable<ISimulation> RefreshedAllSims()
        {
            //start new list sims request
            clientDataAccess.ListSims();
            //wait for response
            Waiter.WaitForResult(clientDataModel.ClientDataAccess);
            // Returns the model's list after the wait, so it reflects whatever the ListSims
            // response wrote into the model.
            return clientDataModel.AllSims;
        }

        /// <summary>
        /// Turns a Python dictionary into a .NET one: item supplies its keys and dynItem.get reads
        /// each value. For example, {"a": "x", "b": ["p", "q"]} gives "a" → "x" and "b" → string[]
        /// {"p", "q"}.
        /// </summary>
        internal static IDictionary<string, object> ConvertStringDictionaryToDictionary(List<IDictionary<string, object>> ddlist, object item, dynamic dynItem)
        {
            IDictionary<string, object> result = new Dictionary<string, object>();
            // A null or non-array item throws here, naming its type, or an empty string when item
            // is null.
            var dictionaryItems = SystemHelper.ConvertToNetArray<object>(item) ?? throw new InvalidOperationException($"Unexpected item type: {item?.GetType().FullName ?? string.Empty}");

            foreach (var key in dictionaryItems)
            {
                if (key is string dictionaryKey)
                {
                    dynamic fieldValue = dynItem.get(dictionaryKey);
                    dynamic pyObjectName = HelperPython.GetPyObjectClassName(fieldValue);
                    // Compares Python's printed class name, so only true str values are stored as
                    // plain strings.
                    if (pyObjectName == "<class 'str'>")
                    {
                        result.Add(dictionaryKey, fieldValue.ToString());
                    }
                    else
                    {
                        // Any other value must convert to a string array; when it cannot, the
                        // error names the key and its Python class.
                        string[] stringValue = SystemHelper.ConvertToNetArray<string>(fieldValue);
                        if (stringValue != null)
                        {
                            result.Add(dictionaryKey, stringValue);
                        }
                        else
                        {
                            throw new InvalidOperationException(string.Format("Unexpected field type for {0}: {1}", dictionaryKey,  pyObjectName));
                        }
                    }
                }
                else
                {
                    // Every key must be a string; the first non-string key stops the conversion
                    // with an exception.
                    throw new InvalidOperationException($"Unexpected key type: {key?.GetType().FullName ?? string.Empty}");
                }
            }
            return result;
        }

    }
}
