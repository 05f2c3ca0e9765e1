/*
 * Exposes three simulation operations (import, load and read time details) to scripting. Each
 * method records and logs its call name, builds a dynamic options bag holding its argument and a
 * timeout, and awaits the matching call on the SimulationManager helper from SystemHelper. A
 * string result starting with "$EXCEPTION" or "$TIMEOUT" is turned into an
 * InvalidOperationException or a TimeoutException. Each method overwrites the shared static
 * DiagSupport.LastApiMethodMessage before logging it.
 */
namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Dynamic;
    using System.Threading.Tasks;
    using SimCentral.Scripting.Interface;

    public partial class SimulationManagerExport : ISimulationManager, IAutomationManager
    {
        public async System.Threading.Tasks.Task<string> ImportSim(string simulationPath, int timeOut = 0)
        {
            // The message is set before logging, so the log entry and the shared diagnostic value
            // name the same call until the next API method replaces it.
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: ImportSim";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            // The helper call is bound dynamically against this ExpandoObject, so a member the
            // helper does not find surfaces only at run time.
            dynamic options = new ExpandoObject();
            options.simulationPath = simulationPath;
            // A timeOut of 0 selects the configured ApiOptions.Timeout: ImportSim(path) sends that
            // default, while ImportSim(path, 5000) sends 5000. Any other value, including a
            // negative one, is passed on unchanged.
            options.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic result = null;

            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().ImportSim(options);
                // For a non-string result, `as string` gives null, so the marker checks are
                // skipped.
                string rString = result as string;

                if (rString != null)
                {

                    // The prefix test ignores case under the current culture, so "$exception..."
                    // also matches. The full marker string becomes the exception message.
                    if (rString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(rString);
                    }

                    if (rString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(rString);
                    }
                }

                // Because result is dynamic, it is converted to string at run time. A
                // RuntimeBinderException is caught only when result already holds a string;
                // otherwise it propagates as is.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                // This is for OA wrapper where the Task is actually a string exception code
                throw new InvalidOperationException(result);
            }
        }

        public async System.Threading.Tasks.Task<bool> LoadSimulation(string simulationName, int timeOut = 0)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: LoadSimulation";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic options = new ExpandoObject();
            options.simulationName = simulationName;
            // The same zero-means-default timeout rule as ImportSim applies here.
            options.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic result = null;

            try
            {
                // The awaited value must convert to bool on return unless it is a marker string,
                // which throws first.
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().LoadSimulation(options);
                string rString = result as string;

                if (rString != null)
                {

                    if (rString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(rString);
                    }

                    if (rString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(rString);
                    }
                }

                // A result that is neither bool nor a marker string fails the runtime conversion
                // to bool here.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                // This is for OA wrapper where the Task is actually a string exception code
                throw new InvalidOperationException(result);
            }
        }

        public async System.Threading.Tasks.Task<object> GetSimulationTimeDetails(string simulationName, int timeOut = 0)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetSimulationTimeDetails";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic options = new ExpandoObject();
            options.simulationName = simulationName;
            options.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic result = null;

            try
            {
                // The return type is object, so any result that is not a marker string is passed
                // back as is, including null.
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetSimulationTimeDetails(options);
                string rString = result as string;

                if (rString != null)
                {

                    if (rString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(rString);
                    }

                    if (rString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(rString);
                    }
                }

                // No conversion is needed for object, so the binder catch below applies only to
                // failures raised while binding or awaiting the helper call.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                // This is for OA wrapper where the Task is actually a string exception code
                throw new InvalidOperationException(result);
            }
        }
    }
}
