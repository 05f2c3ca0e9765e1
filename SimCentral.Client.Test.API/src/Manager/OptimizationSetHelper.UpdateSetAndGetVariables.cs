/*
 * Update an optimization set and read its optimizer variables by calling the
 * "IOptimizationSetManager" interface through HelperDirectAccess.Execute. Each method reads its
 * fields from a dynamic input and gets a timeout from apiOptions through ApiOptionsSupport.Filter.
 * It then packs the values into a positional argument array and checks the State of the returned
 * Response. The exported GetOptimizerVariables goes through a private overload that picks one of
 * two retrieval paths; it passes false, so the direct-access path runs. Variable data comes back
 * as a JSON string and is mapped into ExternalType.OptimizationVariable objects.
 */
namespace SimCentral.Client.Test.API.Manager
{
    using NextGenServices.Proxy.ISimSessionService;
    using Newtonsoft.Json;
    using SimCentral.Client.DataServices.DataAccess.Results;
    using SimCentral.Scripting.Interface;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading.Tasks;

    /// <summary>
    /// Object used to execute Plan Optimization related actions.
    /// </summary>
    public partial class OptimizationSetHelper : IHelper
    {
        /// <summary>
        /// Method to Update optimization set
        /// </summary>
        /// <param name="input">object containing optimization set data as member of itself</param>
        /// <returns>
        /// Returns true or false based on the updation.
        /// </returns>
        public async Task<object> UpdateOptimizationSet_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string optimizationSetName = (string)input.optimizationSetName;
            string optimizationSetDescription = (string)input.optimizationSetDescription;
            string optimizationSetGoal = (string)input.optimizationSetGoal;
            string optimizationSetFunction = (string)input.optimizationSetFunction;

            ApiOptions option = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = option.Timeout.Value;

            // The arguments are positional, so this order must match the parameter order expected
            // by the remote UpdateOptimizationSet operation.
            object[] param = new object[] { simulationName, optimizationSetName, optimizationSetDescription, optimizationSetGoal, optimizationSetFunction };
            Response response = await HelperDirectAccess.Execute("IOptimizationSetManager", "UpdateOptimizationSet", param, clientDataAccess, timeout);
            // The result is a boxed boolean, and any state other than OK, including a failure,
            // gives false.
            return response.State == SimSessionService.StatusMsg.State.OK;
        }

        /// <summary>
        /// Get List of Optimization variable.
        /// </summary>
        /// <param name="input">Input containing simulation name, optimization set name and optional api options.</param>
        /// <returns>List of optimizer variable</returns>
        [ExportMethod("Get Optimization variables list for a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name ")]
        [MethodParameter("optimizationSetName: string", "optimization set name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{ isActive: boolean, variable: string, variableStatus: string, lowerBound: number, upperBound: number, errorMessage: string}[]", "list of variables")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetOptimizerVariables(object input)
        {
            // Passing false selects GetOptimizerVariables_DirectAccess, so the exported method
            // never fetches reference-object data.
            return await GetOptimizerVariables(input, false);
        }

        /// <summary>
        /// The optimizer variables, with their referenced objects' data or without.
        /// </summary>
        private Task<object> GetOptimizerVariables(object input, bool withReferenceObjectData)
        {
            // When true, this returns GetOptimizerVariablesWithReferenceObjectData; otherwise it
            // returns the direct-access call.
            return withReferenceObjectData ? GetOptimizerVariablesWithReferenceObjectData(input) : GetOptimizerVariables_DirectAccess(input);
        }

        public async Task<object> GetOptimizerVariables_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string optimizationSetName = (string)input.optimizationSetName;
            ApiOptions option = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = option.Timeout.Value;

            object[] param = new object[] { simulationName, optimizationSetName };
            // The variables arrive as a JSON string in response.Value rather than as typed
            // objects.
            Response response = await HelperDirectAccess.Execute("IOptimizationSetManager", "GetOptimizerVariables", param, clientDataAccess, timeout);

            // If the state is not OK, or the value is null or empty, the method returns null
            // instead of an empty array.
            if (response.State == SimSessionService.StatusMsg.State.OK && !string.IsNullOrEmpty(response.Value))
            {
                // The JSON must be an array of objects. Each key read below uses the Dictionary
                // indexer, which throws if an entry lacks that key.
                var optimizationVariablesList = JsonConvert.DeserializeObject<IList<Dictionary<string, object>>>(response.Value);

                // The array is sized from the parsed count, and i fills it in list order.
                ExternalType.OptimizationVariable[] optimizationVariables = new ExternalType.OptimizationVariable[optimizationVariablesList.Count];
                int i = 0;
                foreach (Dictionary<string, object> optimizationVariable in optimizationVariablesList)
                {
                    // Null bounds stay null, and other values convert with the invariant culture.
                    // For example, a bound sent as the string "2.5" becomes 2.5 whatever the
                    // machine's locale.
                    optimizationVariables[i++] = new ExternalType.OptimizationVariable()
                    {
                        isActive = Convert.ToBoolean(optimizationVariable["isActive"], CultureInfo.InvariantCulture),
                        variable = Convert.ToString(optimizationVariable["variable"], CultureInfo.InvariantCulture),
                        variableStatus = Convert.ToString(optimizationVariable["variableStatus"], CultureInfo.InvariantCulture),
                        lowerBound = optimizationVariable["lowerBound"] != null ? Convert.ToDouble(optimizationVariable["lowerBound"], CultureInfo.InvariantCulture) : (double?)null,
                        upperBound = optimizationVariable["upperBound"] != null ? Convert.ToDouble(optimizationVariable["upperBound"], CultureInfo.InvariantCulture) : (double?)null,
                        errorMessage = Convert.ToString(optimizationVariable["errorMessage"], CultureInfo.InvariantCulture),
                    };

                }
                // The array matches the shape declared in MethodReturn.
                return optimizationVariables;
            }

            return null;
        }
    }
}
