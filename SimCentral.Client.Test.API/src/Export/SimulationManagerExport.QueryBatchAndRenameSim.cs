/*
 * Runs two scripting calls, a batch query and a simulation rename, on the SimulationManager helper
 * from SystemHelper. Each method sets and logs a shared diagnostic message, then packs its
 * arguments into an ExpandoObject and awaits the helper. The helper reports failures as strings,
 * so each method turns strings with known prefixes into exceptions. Both methods follow the same
 * steps, so a change to one usually belongs in the other.
 */
namespace SimCentral.Client.Test.API.Export {
    public partial class SimulationManagerExport : SimCentral.Scripting.Interface.ISimulationManager, SimCentral.Scripting.Interface.IAutomationManager {
        
        public async System.Threading.Tasks.Task<dynamic> QueryBatch(string area, object[] queries, int timeOut) {
            // The static message is set before logging so it names the API call now running.
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: QueryBatch";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic parameters = new System.Dynamic.ExpandoObject();
            parameters.area = area;
            parameters.queries = queries;
            // A timeOut of zero means the configured API default; other values pass through
            // unchanged, so 0 becomes ApiOptions.Timeout and 30 stays 30.
            parameters.timeOut = ((timeOut == 0) 
                            ? SystemHelper.Instance.Value.ApiOptions.Timeout : ((int?)(timeOut)));
            dynamic result = null;
            try {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().QueryBatch(parameters);
                // A string result starting with $EXCEPTION, ignoring case, becomes
                // InvalidOperationException and one starting with $TIMEOUT becomes
                // TimeoutException; $EXCEPTION is checked first, and other strings are returned
                // unchanged.
                string m = (result as string);
                if ((m != null)) {
                    if (m.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase)) {
                        throw new System.InvalidOperationException(m);
                    }
                    else if (m.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase)) {
                        throw new System.TimeoutException(m);
                    }
                }
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) {
                // The string result becomes the exception message.
                throw new System.InvalidOperationException(result);
            }
        }
        
        public async System.Threading.Tasks.Task<bool> RenameSim(string oldName, string newName, int timeOut) {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: RenameSim";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic parameters = new System.Dynamic.ExpandoObject();
            parameters.oldName = oldName;
            parameters.newName = newName;
            // The same zero-means-default timeout rule as in QueryBatch.
            parameters.timeOut = ((timeOut == 0) 
                            ? SystemHelper.Instance.Value.ApiOptions.Timeout : ((int?)(timeOut)));
            dynamic result = null;
            try {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().RenameSim(parameters);
                string m = (result as string);
                if ((m != null)) {
                    if (m.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase)) {
                        throw new System.InvalidOperationException(m);
                    }
                    else if (m.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase)) {
                        throw new System.TimeoutException(m);
                    }
                }
                // Converting a plain string result to bool fails at runtime; the filter below
                // turns that binding failure into an InvalidOperationException carrying the
                // string.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) {
                throw new System.InvalidOperationException(result);
            }
        }
    }
}
