using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimCentral.Client.Test.API.Export
{
    /// <summary>This is the script-scoping wrapper for the ThermoDiagramManager class.  Each method has automatic logging.</summary>
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public partial class ThermoDiagramManagerExport : SimCentral.Scripting.Interface.IThermoDiagramManager, SimCentral.Scripting.Interface.IAutomationManager
    {

        /// <summary>Returns the names of all of the Heat Curves defined with the current model configuration.</summary>
        /// <param name="simulationName">The name of the simulation object.</param>
        /// <param name="apiOptions">optional. Custom options for zero or more Api methods.
        /// Specify null to accept all default behavior.  Specify as an ExpandoObject string, e.g. {option1: "abc", option2: 123}.
        /// Supported options are in the simulation ObjectTypeConfig Options section.</param>
        public async Task<string[]> GetHeatCurves(string simulationName, object apiOptions = null)
        {
            const string __timer__ = "GetHeatCurves";

            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetHeatCurves";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            dynamic __data__ = new ExpandoObject();
            __data__.simulationName = simulationName;
            __data__.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetHeatCurves(__data__);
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

                if ( (resultString != null && resultString.StartsWith("[", StringComparison.CurrentCultureIgnoreCase)))
                {
                    var parsedResult = (JArray)JsonConvert.DeserializeObject(resultString);
                    return parsedResult.Select(d => (string)d).ToArray();
                }

                return ((IEnumerable<string>)result).ToArray();
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // If the result from the runspace script call is a string, it has been serialized with some error
                throw new System.InvalidOperationException(result);
            }
        }

        /// <summary>Returns the names of all of the Phase Envelopes defined with the current model configuration.</summary>
        /// <param name="simulationName">The name of the simulation object.</param>
        /// <param name="apiOptions">optional. Custom options for zero or more Api methods.
        /// Specify null to accept all default behavior.  Specify as an ExpandoObject string, e.g. {option1: "abc", option2: 123}.
        /// Supported options are in the simulation ObjectTypeConfig Options section.</param>
        public async Task<string[]> GetPhaseEnvelopes(string simulationName, object apiOptions = null)
        {
            const string __timer__ = "GetPhaseEnvelopes";

            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetPhaseEnvelopes";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            dynamic __data__ = new ExpandoObject();
            __data__.simulationName = simulationName;
            __data__.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetPhaseEnvelopes(__data__);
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

                if ( (resultString != null && resultString.StartsWith("[", StringComparison.CurrentCultureIgnoreCase)))
                {
                    var parsedResult = (JArray)JsonConvert.DeserializeObject(resultString);
                    return parsedResult.Select(d => (string)d).ToArray();
                }

                return ((IEnumerable<string>)result).ToArray();
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // If the result from the runspace script call is a string, it has been serialized with some error
                throw new System.InvalidOperationException(result);
            }
        }

        /// <summary>Returns the names of all of the Binary Phases defined with the current model configuration.</summary>
        /// <param name="simulationName">The name of the simulation object.</param>
        /// <param name="apiOptions">optional. Custom options for zero or more Api methods.
        /// Specify null to accept all default behavior.  Specify as an ExpandoObject string, e.g. {option1: "abc", option2: 123}.
        /// Supported options are in the simulation ObjectTypeConfig Options section.</param>
        public async Task<string[]> GetBinaryPhases(string simulationName, object apiOptions = null)
        {
            const string __timer__ = "GetBinaryPhases";

            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetBinaryPhases";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            dynamic __data__ = new ExpandoObject();
            __data__.simulationName = simulationName;
            __data__.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetBinaryPhases(__data__);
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

                if ( (resultString != null && resultString.StartsWith("[", StringComparison.CurrentCultureIgnoreCase)))
                {
                    var parsedResult = (JArray)JsonConvert.DeserializeObject(resultString);
                    return parsedResult.Select(d => (string)d).ToArray();
                }

                return ((IEnumerable<string>)result).ToArray();
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // If the result from the runspace script call is a string, it has been serialized with some error
                throw new System.InvalidOperationException(result);
            }
        }

        /// <summary>Returns the names of all of the Ternary Phases defined with the current model configuration.</summary>
        /// <param name="simulationName">The name of the simulation object.</param>
        /// <param name="apiOptions">optional. Custom options for zero or more Api methods.
        /// Specify null to accept all default behavior.  Specify as an ExpandoObject string, e.g. {option1: "abc", option2: 123}.
        /// Supported options are in the simulation ObjectTypeConfig Options section.</param>
        public async Task<string[]> GetTernaryPhases(string simulationName, object apiOptions = null)
        {
            const string __timer__ = "GetTernaryPhases";

            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetTernaryPhases";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

            dynamic __data__ = new ExpandoObject();
            __data__.simulationName = simulationName;
            __data__.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ThermoDiagramManager>().GetTernaryPhases(__data__);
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

                if ( (resultString != null && resultString.StartsWith("[", StringComparison.CurrentCultureIgnoreCase)))
                {
                    var parsedResult = (JArray)JsonConvert.DeserializeObject(resultString);
                    return parsedResult.Select(d => (string)d).ToArray();
                }

                return ((IEnumerable<string>)result).ToArray();
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // If the result from the runspace script call is a string, it has been serialized with some error
                throw new System.InvalidOperationException(result);
            }
        }
    }
}
