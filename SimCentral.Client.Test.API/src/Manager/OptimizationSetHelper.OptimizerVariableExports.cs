/*
 * Exposes optimizer-variable operations of an optimization set to test scripts, all reading their
 * fields from a dynamic input object. The exported entry points run through HelperUsingClientAside
 * when the file at Api.ClientAside exists, and otherwise call a matching _DirectAccess method.
 * Those methods pack the arguments into a positional array, call HelperDirectAccess.Execute
 * against IOptimizationSetManager with clientDataAccess and a timeout taken from the filtered
 * apiOptions, and then turn the Response state or JSON value into a return value.
 */
using static SimCentral.Client.Test.API.ExternalType;
using NextGenServices.Proxy.ISimSessionService;
using Newtonsoft.Json;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.Test.API.Properties;
using SimCentral.Client.Utilities.Core;
using SimCentral.Scripting.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class OptimizationSetHelper : IHelper
    {
        #region Export Methods

        /// <summary>
        /// Returns an array of ExternalType.OptimizationVariable built from the JSON list the
        /// service sends back, or null when the call did not complete or sent nothing.
        /// </summary>
        public async Task<object> GetOptimizerVariablesWithReferenceObjectData_DirectAccess(Object input)
        {
            var simulationName = (string)((dynamic)input).simulationName;
            var optimizationSetName = (string)((dynamic)input).optimizationSetName;
            // ApiOptionsSupport.Filter turns the raw apiOptions value into ApiOptions, whose
            // Timeout bounds the remote call below.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(((dynamic)input).apiOptions);
            var timeout = apiOptions.Timeout.Value;

            //Execute the code
            var parameters = new object[] { simulationName, optimizationSetName };
            // The parameter array is positional, so simulationName must come before
            // optimizationSetName to match the remote GetOptimizerVariables call.
            Response result = await HelperDirectAccess.Execute("IOptimizationSetManager", "GetOptimizerVariables", parameters, clientDataAccess, timeout);

            //Process the result
            if (result.State == SimSessionService.StatusMsg.State.Completed && !string.IsNullOrEmpty(result.Value))
            {
                // Each entry is read with the dictionary indexer, so every object in the JSON must
                // carry all nine keys used below, even when its value is null, or a
                // KeyNotFoundException is thrown.
                IList<Dictionary<string, object>> rawResult = JsonConvert.DeserializeObject<IList<Dictionary<string, object>>>(result.Value);
                // The array is sized from the deserialized count, so index fills it exactly once
                // per entry, in service order.
                var response = new ExternalType.OptimizationVariable[rawResult.Count];
                var index = 0;

                foreach (var variable in rawResult)
                {
                    // Numbers are parsed with the invariant culture, so 1.5 reads the same on any
                    // locale. Null bounds stay null rather than becoming 0. Convert.ToString turns
                    // a null variableStatus or errorMessage into an empty string, while the three
                    // reference fields are checked first and stay null.
                    var item = new ExternalType.OptimizationVariable
                    {
                        isActive = Convert.ToBoolean(variable["isActive"], CultureInfo.InvariantCulture),
                        variable = Convert.ToString(variable["variable"], CultureInfo.InvariantCulture),
                        lowerBound = variable["lowerBound"] != null ? (double?)Convert.ToDouble(variable["lowerBound"], CultureInfo.InvariantCulture) : null,
                        upperBound = variable["upperBound"] != null ? (double?)Convert.ToDouble(variable["upperBound"], CultureInfo.InvariantCulture) : null,
                        variableStatus = Convert.ToString(variable["variableStatus"], CultureInfo.InvariantCulture),
                        errorMessage = Convert.ToString(variable["errorMessage"], CultureInfo.InvariantCulture),
                        referenceType = variable["referenceType"] == null ? null : Convert.ToString(variable["referenceType"], CultureInfo.InvariantCulture),
                        referenceObjectName = variable["referenceObjectName"] == null ? null : Convert.ToString(variable["referenceObjectName"], CultureInfo.InvariantCulture),
                        referenceDisplayUnits = variable["referenceDisplayUnits"] == null ? null : Convert.ToString(variable["referenceDisplayUnits"], CultureInfo.InvariantCulture)
                    };

                    response[index] = item;
                    index++;
                }

                return response;
            }
            else
            {
                // A failed call and a completed call with an empty value both reach this branch,
                // so a caller cannot tell them apart from the null alone.
                return null;
            }
        }

        /// <summary>
        /// These attributes hold the description, parameters, return type and example used for the
        /// exported method.
        /// </summary>
        [ExportMethod("Create a new variable for a Optimization set for a specific simulation"), MethodParameter("simulationName: string", "simulation name "), MethodParameter("optimizationSetName: string", "optimization set name"), MethodParameter("variable: string", "variable info"), MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)"), MethodReturn("boolean", "true of the variable was created"), MethodExample("\r\n" +
                                  "[[[examplefile]]]\r\n")]
        public async Task<object> CreateOptimizerVariables(Object input)
        {
            // The existence of the Api.ClientAside file alone decides which path runs. The input
            // is passed on unchanged either way.
            if (File.Exists(Api.ClientAside))
            {
                return await HelperUsingClientAside.Execute(input);
            }
            else
            {
                return await CreateOptimizerVariables_DirectAccess(input);
            }
        }

        public async Task<object> CreateOptimizerVariables_DirectAccess(Object input)
        {
            var simulationName = (string)((dynamic)input).simulationName;
            var optimizationSetName = (string)((dynamic)input).optimizationSetName;
            // The variable is passed as an opaque string. Its format is left to the remote
            // CreateOptimizerVariable operation.
            var variable = (string)((dynamic)input).variable;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(((dynamic)input).apiOptions);
            var timeout = apiOptions.Timeout.Value;

            //Execute the code
            var parameters = new object[] { simulationName, optimizationSetName, variable };
            // Only the Completed state counts as success: any other state returns false, and
            // result.Value is ignored.
            Response result = await HelperDirectAccess.Execute("IOptimizationSetManager", "CreateOptimizerVariable", parameters, clientDataAccess, timeout);

            //Process the result
            return (result.State == SimSessionService.StatusMsg.State.Completed) == true ? true : false;
        }

        /// <summary>
        /// Takes optimizationVariableName and the new variable value along with the simulation and
        /// set names, and uses the same Api.ClientAside check as CreateOptimizerVariables.
        /// </summary>
        [ExportMethod("Change the active state of a variable within an optimization set for a specific simulation"), MethodParameter("simulationName: string", "simulation name "), MethodParameter("optimizationSetName: string", "optimization set name"), MethodParameter("optimizationVariableName: string", "optimization variable name that needs to be updated"), MethodParameter("variable: string", "variable id new value"), MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)"), MethodReturn("boolean", "true of the state was changed"), MethodExample("\r\n" +
                                  "[[[examplefile]]]\r\n")]
        public async Task<object> UpdateOptimizerVariableName(Object input)
        {
            if (File.Exists(Api.ClientAside))
            {
                return await HelperUsingClientAside.Execute(input);
            }
            else
            {
                return await UpdateOptimizerVariableName_DirectAccess(input);
            }
        }
        #endregion Export Methods
    }
}
