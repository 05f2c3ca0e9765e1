/*
 * Fetches optimization set data for a named simulation by calling the IOptimizationSetManager
 * service through HelperDirectAccess.Execute, using the shared clientDataAccess field and a
 * timeout taken from the filtered apiOptions. One method returns the names and descriptions of a
 * simulation's sets, and the other returns one set in detail. Each parses the JSON text in
 * response.Value with Newtonsoft.Json and copies fields into ExternalType result objects. Both
 * return null unless the call reports success with a non-empty value.
 */
using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Scripting.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using static SimCentral.Client.DataServices.DataModel.OptimizationSet;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class OptimizationSetHelper : IHelper
    {
        public async Task<object> GetOptimizationSetList_DirectAccess(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeoutMs = apiOptions.Timeout.Value;

            // The array is positional, so its order gives the arguments passed to the remote
            // GetOptimizationSetList.
            var param = new Object[] { simulationName };

            var response = await HelperDirectAccess.Execute("IOptimizationSetManager", "GetOptimizationSetList", param, clientDataAccess, timeoutMs);

            // Any other state, or a null or empty value, falls through to the null return below.
            if (response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.StateSuccess && !string.IsNullOrEmpty(response.Value))
            {
                // The reply must be a JSON array of objects; an empty array "[]" yields an empty
                // results array.
                IList<Dictionary<string, object>> simListAsDictionary = JsonConvert.DeserializeObject<IList<Dictionary<string, object>>>(response.Value);
                ExternalType.NameDescription[] results = new ExternalType.NameDescription[simListAsDictionary.Count];

                int index = 0;
                foreach (Dictionary<string, object> item in simListAsDictionary)
                {
                    // Each object must carry "Name" and "Description" keys, or the indexer throws.
                    // Convert.ToString turns a JSON null into an empty string, so an empty or null
                    // description becomes null here.
                    var resultItem = new ExternalType.NameDescription
                    {
                        name = Convert.ToString(item["Name"], CultureInfo.InvariantCulture),
                        description = string.IsNullOrEmpty(Convert.ToString(item["Description"], CultureInfo.InvariantCulture)) ? null : Convert.ToString(item["Description"], CultureInfo.InvariantCulture)
                    };

                    // index follows the foreach order, so results keep the order of the JSON
                    // array.
                    results[index] = resultItem;
                    index++;
                }

                return results;
            }

            return null;
        }

        public async Task<object> GetOptimizationSet_DirectAccess(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var optimizationSetName = (string)input.optimizationSetName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeoutMs = apiOptions.Timeout.Value;

            // Simulation name comes first and set name second, matching the remote
            // GetOptimizationSet arguments.
            var param = new Object[] { simulationName, optimizationSetName };

            var response = await HelperDirectAccess.Execute("IOptimizationSetManager", "GetOptimizationSet", param, clientDataAccess, timeoutMs);

            if (response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.StateSuccess && !string.IsNullOrEmpty(response.Value))
            {
                // Every value is read as a string, so each key below must be present or the
                // indexer throws.
                var resultDict = JsonConvert.DeserializeObject<IDictionary<String, String>>(response.Value);

                var resultItem = new ExternalType.OptimizationSet();
                resultItem.name = Convert.ToString(resultDict["name"], CultureInfo.InvariantCulture);
                resultItem.description = Convert.ToString(resultDict["description"], CultureInfo.InvariantCulture);
                resultItem.errorMessage = Convert.ToString(resultDict["errorMessage"], CultureInfo.InvariantCulture);
                // Convert.ToBoolean accepts "True" or "False" in any case; other text throws
                // FormatException.
                resultItem.isStaleError = Convert.ToBoolean(resultDict["isStaleError"], CultureInfo.InvariantCulture);
                resultItem.isParserError = Convert.ToBoolean(resultDict["isParserError"], CultureInfo.InvariantCulture);
                resultItem.isSolverError = Convert.ToBoolean(resultDict["isSolverError"], CultureInfo.InvariantCulture);
                resultItem.runStatus = Convert.ToString(resultDict["runStatus"], CultureInfo.InvariantCulture);
                resultItem.objectiveGoal = Convert.ToString(resultDict["objectiveGoal"], CultureInfo.InvariantCulture);
                resultItem.objectiveFunction = Convert.ToString(resultDict["objectiveFunction"], CultureInfo.InvariantCulture);
                resultItem.hasObjectiveFunctionError = Convert.ToBoolean(resultDict["hasObjectiveFunctionError"], CultureInfo.InvariantCulture);
                resultItem.objectiveFunctionErrorMessage = Convert.ToString(resultDict["objectiveFunctionErrorMessage"], CultureInfo.InvariantCulture);
                // A null value falls back to the name "None"; Enum.Parse matches the text against
                // VariableErrorType member names case-sensitively and throws on an unknown name.
                resultItem.variablesError = (VariableErrorType)Enum.Parse(typeof(VariableErrorType), Convert.ToString(resultDict["variablesError"] ?? "None", CultureInfo.InvariantCulture));

                return resultItem;
            }

            return null;
        }
    }
}
