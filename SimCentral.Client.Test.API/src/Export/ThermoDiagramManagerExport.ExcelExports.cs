using System;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimCentral.Client.Test.API.Export
{
    /// <summary>This is the script-scoping wrapper for the ThermoDiagramManager class.  Each method has automatic logging.</summary>
    public partial class ThermoDiagramManagerExport : SimCentral.Scripting.Interface.IThermoDiagramManager
    {

        /// <summary>Provides data for plotting Heat Curves as a JSON string with the keys: calorimetryTable and curves</summary>
        /// <param name="simulationName">The name of the simulation object.</param>
        /// <param name="heatCurveName">The name of the heat curve.</param>
        /// <param name="apiOptions">optional. Custom options for zero or more Api methods.
        /// Specify null to accept all default behavior.  Specify as an ExpandoObject string, e.g. {option1: "abc", option2: 123}.
        /// Supported options are in the simulation ObjectTypeConfig Options section.</param>
        public async Task<object> GetHeatCurveExcel(string simulationName, string heatCurveName, object apiOptions = null)
        {
            // The constant is declared but never read in this method.
            const string __timer__ = "GetHeatCurveExcel";

            // LastApiMethodMessage is set before the call so it still names this method if the
            // call below throws.
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetHeatCurveExcel";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            dynamic __data__ = new ExpandoObject();
            // The member names on __data__ are the keys the manager reads from the dynamic object.
            // Renaming one here changes the payload it receives.
            __data__.simulationName = simulationName;
            __data__.heatCurveName = heatCurveName;
            __data__.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                // The call goes through dynamic dispatch on an ExpandoObject. If the reply has a
                // shape the binder cannot use, a RuntimeBinderException is thrown, and the catch
                // below rethrows it as InvalidOperationException only when the reply was a string.
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetHeatCurveExcel(__data__);
                var resultString = result as string;

                // A null reply skips both marker checks and is returned as null.
                if (resultString != null)
                {
                    // Marker checks ignore case and look only at the prefix, so any text that
                    // begins with "$exception" counts as a failure. The exception check runs
                    // before the timeout check, so a reply can raise only one of the two.
                    if (resultString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(resultString);
                    }

                    // A "$TIMEOUT" prefix becomes a TimeoutException rather than an
                    // InvalidOperationException, so scripts can catch timeouts on their own. The
                    // whole marker text becomes the exception message.
                    if (resultString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(resultString);
                    }
                }

                // The reply is returned unparsed, whatever its type, as long as it is not a marker
                // string. A JSON string reaches the script as a string, and no JArray conversion
                // is done here, unlike the name-list methods.
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // If the result from the runspace script call is a string, it has been serialized with some error
                throw new System.InvalidOperationException(result);
            }
        }

        /// <summary>Provides data for plotting Phase Envelopes as a JSON string with the keys: calorimetryTable and curves</summary>
        /// <param name="simulationName">The name of the simulation object.</param>
        /// <param name="phaseEnvelopeName">The name of the Phase Envelope.</param>
        /// <param name="apiOptions">optional. Custom options for zero or more Api methods.
        /// Specify null to accept all default behavior.  Specify as an ExpandoObject string, e.g. {option1: "abc", option2: 123}.
        /// Supported options are in the simulation ObjectTypeConfig Options section.</param>
        public async Task<object> GetPhaseEnvelopeExcel(string simulationName, string phaseEnvelopeName, object apiOptions = null)
        {
            const string __timer__ = "GetPhaseEnvelopeExcel";

            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetPhaseEnvelopeExcel";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            dynamic __data__ = new ExpandoObject();
            // Same payload shape as the heat curve request, with phaseEnvelopeName as the member
            // that holds the item name.
            __data__.simulationName = simulationName;
            __data__.phaseEnvelopeName = phaseEnvelopeName;
            __data__.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                // The error and timeout handling here is the same as in GetHeatCurveExcel.
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetPhaseEnvelopeExcel(__data__);
                var resultString = result as string;

                if (resultString != null)
                {
                    if (resultString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(resultString);
                    }

                    if (resultString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(resultString);
                    }
                }

                // Returned unparsed, as in GetHeatCurveExcel.
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // If the result from the runspace script call is a string, it has been serialized with some error
                throw new System.InvalidOperationException(result);
            }
        }

        /// <summary>Provides data for plotting Binary Phases as a JSON string with the keys: calorimetryTable and curves</summary>
        /// <param name="simulationName">The name of the simulation object.</param>
        /// <param name="binaryphaseName">The name of the binaryphase.</param>
        /// <param name="apiOptions">optional. Custom options for zero or more Api methods.
        /// Specify null to accept all default behavior.  Specify as an ExpandoObject string, e.g. {option1: "abc", option2: 123}.
        /// Supported options are in the simulation ObjectTypeConfig Options section.</param>
        public async Task<object> GetBinaryPhaseExcel(string simulationName, string binaryphaseName, object apiOptions = null)
        {
            const string __timer__ = "GetBinaryPhaseExcel";

            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetBinaryPhaseExcel";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            dynamic __data__ = new ExpandoObject();
            // The member is spelled binaryphaseName, with a lower-case p, to match the parameter
            // name. The manager reads it under that exact name.
            __data__.simulationName = simulationName;
            __data__.binaryphaseName = binaryphaseName;
            __data__.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                // The error and timeout handling here is the same as in GetHeatCurveExcel.
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetBinaryPhaseExcel(__data__);
                var resultString = result as string;

                if (resultString != null)
                {
                    if (resultString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(resultString);
                    }

                    if (resultString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(resultString);
                    }
                }

                // Returned unparsed, as in GetHeatCurveExcel.
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // If the result from the runspace script call is a string, it has been serialized with some error
                throw new System.InvalidOperationException(result);
            }
        }

        /// <summary>Provides data for plotting Ternary Phases as a JSON string with the keys: calorimetryTable and curves</summary>
        /// <param name="simulationName">The name of the simulation object.</param>
        /// <param name="ternaryphaseName">The name of the ternaryphase.</param>
        /// <param name="apiOptions">optional. Custom options for zero or more Api methods.
        /// Specify null to accept all default behavior.  Specify as an ExpandoObject string, e.g. {option1: "abc", option2: 123}.
        /// Supported options are in the simulation ObjectTypeConfig Options section.</param>
        public async Task<object> GetTernaryPhaseExcel(string simulationName, string ternaryphaseName, object apiOptions = null)
        {
            const string __timer__ = "GetTernaryPhaseExcel";

            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetTernaryPhaseExcel";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            dynamic __data__ = new ExpandoObject();
            // The member is spelled ternaryphaseName, with a lower-case p, to match the parameter
            // name. The manager reads it under that exact name.
            __data__.simulationName = simulationName;
            __data__.ternaryphaseName = ternaryphaseName;
            __data__.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                // The error and timeout handling here is the same as in GetHeatCurveExcel.
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetTernaryPhaseExcel(__data__);
                var resultString = result as string;

                if (resultString != null)
                {
                    if (resultString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(resultString);
                    }

                    if (resultString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(resultString);
                    }
                }

                // Returned unparsed, as in GetHeatCurveExcel.
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // If the result from the runspace script call is a string, it has been serialized with some error
                throw new System.InvalidOperationException(result);
            }
        }
    }
}
