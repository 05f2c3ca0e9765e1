/*
 * Both methods pack their arguments into an ExpandoObject and pass it to the SimulationManager
 * helper from SystemHelper. They turn string replies that start with "$EXCEPTION" into
 * InvalidOperationException and replies that start with "$TIMEOUT" into TimeoutException. Any
 * other reply is returned as the bool result. Before forwarding, each call writes its name to the
 * shared DiagSupport.LastApiMethodMessage and logs it, so that field holds the most recent API
 * call.
 */
#pragma warning disable 660, 661

namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.CodeDom.Compiler;
    using System.Dynamic;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;

    using Ixvoto;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    
    using Newtonsoft.Json;

    using SimCentral.Client.Test.API.Manager;

    using SimCentral.Scripting.Interface;

    using NL = System.Environment;

    using SCRI = SimCentral.Scripting.Interface;

    #region SimulationManagerExport

    public partial class SimulationManagerExport: ISimulationManager, IAutomationManager
    {
        #region [ Async ]

        #region [ Public Asyncronous Methods ]

        /// <summary>
        /// Explicit save of simulation
        /// </summary>
        /// <param name="simulationName">Name of simulation</param>
        /// <param name="timeOut">Time out</param>
        public async Task<bool> SaveSimulation(string simulationName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: SaveSimulation";

            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic properties;

            properties = new ExpandoObject();

            properties.simulationName = simulationName;
            // Zero means "use the configured default": timeOut 5000 sends 5000, while the default
            // 0 sends ApiOptions.Timeout. Negative values pass through unchanged.
            properties.timeOut        = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic resultObj = null;

            try
            {
                resultObj = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().SaveSimulation(properties);

                string dynString = resultObj as string;

                // Non-string replies such as a bool skip the marker checks. The prefix match
                // ignores case under the current culture.
                if (dynString != null)
                {
                    if (dynString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(dynString);
                    }
                    else if (dynString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(dynString);
                    }
                }

                // The dynamic reply is converted to bool at runtime. A string without either
                // marker fails that conversion with RuntimeBinderException, which the handler
                // below catches.
                return resultObj;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (resultObj is string)
            {
                // The filter only catches binder failures on string replies, so the reply text
                // becomes the exception message. Other binder failures, including a null reply,
                // propagate unchanged.
                throw new InvalidOperationException(resultObj);
            }
        }

        /// <summary>
        /// Switcher auto / manual save mode
        /// </summary>
        /// <param name="simulationName">Name of simulation</param>
        /// <param name="autoMode">Auto mode</param>
        /// <param name="timeOut">Time out</param>
        public async Task<bool> SetAutoSaveMode(string simulationName, bool autoMode, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: SetAutoSaveMode";

            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic properties;

            properties = new ExpandoObject();

            properties.simulationName = simulationName;
            properties.autoMode       = autoMode;
            // Same defaulting rule as SaveSimulation: 0 is replaced by ApiOptions.Timeout.
            properties.timeOut        = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic resultObj = null;

            try
            {
                // The helper receives the autoMode flag alongside the name and timeout. The reply
                // handling after this call matches SaveSimulation step for step.
                resultObj = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().SetAutoSaveMode(properties);

                string dynString = resultObj as string;

                if (dynString != null)
                {
                    if (dynString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(dynString);
                    }
                    else if (dynString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(dynString);
                    }
                }

                return resultObj;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (resultObj is string)
            {
                // As in SaveSimulation, a string reply that could not become a bool is rethrown
                // with its text as the message.
                throw new InvalidOperationException(resultObj);
            }
        }

        #endregion [ Public Asyncronous Methods ]

        #endregion [ Async ]
    }

    #endregion SimulationManagerExport

}
