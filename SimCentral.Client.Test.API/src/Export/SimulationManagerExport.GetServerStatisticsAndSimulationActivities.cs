/*
 * Each method logs its name, packs its arguments into a dynamic ExpandoObject and awaits the
 * matching method on the SimulationManager helper obtained from SystemHelper. A string result may
 * be an error marker: the prefix $EXCEPTION raises InvalidOperationException and $TIMEOUT raises
 * TimeoutException. Any other result is returned unchanged. Every call overwrites the shared
 * DiagSupport.LastApiMethodMessage.
 */
using Ixvoto.Utilities.Logging;
using Microsoft.CSharp.RuntimeBinder;
using SimCentral.Client.CPEntityProvider.Controller;
using SimCentral.Client.DataConnector.Manager;
using SimCentral.Client.DataConnector.Model;
using SimCentral.Client.Test.API.DataConnector.Controller;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Export
{
    /// <summary>
    /// exports some methods from SimulationManager
    /// </summary>
    public partial class SimulationManagerExport : IAutomationManager, ISimulationManager
    {
        /// <summary>
        /// Gets the server statistics.
        /// </summary>
        /// <returns>A Task with the result returned by the server.</returns>
        public async Task<object> GetServerStatistics(dynamic apiOptions)
        {
            // The message is recorded before the server call, so it still names this method if
            // that call throws.
            DiagSupport.LastApiMethodMessage = "Scripting: GetServerStatistics";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The caller's options are nested under an apiOptions member, so the helper reads them
            // as opts.apiOptions rather than as top-level fields.
            dynamic opts = new ExpandoObject();
            opts.apiOptions = apiOptions;

            dynamic retVal = null;

            try
            {
                retVal = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().GetServerStatistics(opts);
                if (retVal is string)
                {
                    string str = retVal as string;
                    // The prefix test ignores case, so "$exception: ..." also throws. The whole
                    // string becomes the exception message.
                    if (str.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(str);
                    if (str.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(str);
                }
                return retVal;
            }
            catch (RuntimeBinderException) when (retVal is string)
            {
                // The filter only matches once a string result has been stored. A binder failure
                // before assignment leaves retVal null and propagates unchanged.
                throw new InvalidOperationException(retVal as string);
            }
        }

        /// <summary>
        /// Gets the activities of a simulation.
        /// Uses the standard timeout setting when no timeout is given.
        /// </summary>
        /// <param name="simulationName"></param>
        /// <param name="timeOut"></param>
        /// <returns>A Task with the result returned by the server.</returns>
        public async Task<object> GetSimulationActivities(string simulationName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetSimulationActivities";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic opts = new ExpandoObject();
            opts.simulationName = simulationName;
            // Zero selects the configured default: timeOut 0 sends ApiOptions.Timeout, while 5000
            // sends 5000. Other non-zero values, including negatives, pass through.
            opts.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic retVal = null;

            try
            {
                retVal = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().GetSimulationActivities(opts);
                if (retVal is string)
                {
                    string str = retVal as string;
                    // As in GetServerStatistics, $EXCEPTION is tested before $TIMEOUT.
                    if (str.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(str);
                    if (str.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(str);
                }
                return retVal;
            }
            catch (RuntimeBinderException) when (retVal is string)
            {
                throw new InvalidOperationException(retVal as string);
            }
        }

    }

}
