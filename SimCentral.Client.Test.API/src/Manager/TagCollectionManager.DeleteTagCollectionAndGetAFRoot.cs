/*
 * Runs tag-collection operations for a simulation through the direct-access helper: reading tag
 * mappings, deleting a collection and reading its AF root. Each method reads simulationName,
 * tagCollectionName and apiOptions from a dynamic input. It passes the two names, a module name, a
 * method name, the class's clientDataAccess and a timeout to HelperDirectAccess.Execute, then
 * awaits the Response. The result is turned into a TagMapping array, a bool or a string, depending
 * on the operation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Models;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities;
using Newtonsoft.Json;
using static SimCentral.Client.Test.API.ExternalType;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// GetTagMappingsValues - This method uses direct access API.
        /// </summary>

        public async Task<dynamic> GetTagMappingsValues_DirectAccess(dynamic input)
        {
            // The input is dynamic, so these casts are bound at run time, and a property of an
            // incompatible type fails here rather than at compile time.
            string simName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            // The timeout read from the filtered options bounds the remote call made below.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = apiOptions.Timeout.Value;

            // The arguments are positional, simulation name first and tag collection name second,
            // and the same order is used by every operation here.
            var parameters = new object[] { simName, tagCollectionName };

            // Specify the name of the module in .json file
            string moduleName = "ITagCollectionManager";

            // Provide the name of the method to be called
            string methodName = "GetTagMappings";
            // The remote operation is chosen purely by the module and method name strings, so a
            // mistyped name is only detected when the call runs.
            var task = HelperDirectAccess.Execute(moduleName, methodName, parameters, this.clientDataAccess, timeout);
            Response result = await task;
            // Only a success state with a non-empty payload is parsed; a failure, or a success
            // with null or empty Value, falls through to return null.
            if (result.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success && !string.IsNullOrEmpty(result.Value))
            {
                // The payload is a JSON array of objects, and each object becomes one dictionary
                // keyed by property name.
                var resultList = JsonConvert.DeserializeObject<IList<Dictionary<string, object>>>(result.Value);
                // The array is sized from the list count and filled in order by j; for example,
                // three objects give a length-3 array filled at indexes 0, 1 and 2.
                var tagmappings = new TagMapping[resultList.Count];
                int j = 0;
                foreach (var dictionary in resultList)
                {
                    // Each key is read with the dictionary indexer, so an object lacking one of
                    // these properties throws KeyNotFoundException. Convert.ToString turns a JSON
                    // null into an empty string, and Convert.ToInt32 turns a null id into 0.
                    var tagMapping = new TagMapping
                    {
                        tagMappingId = Convert.ToInt32(dictionary["TagMappingId"], CultureInfo.InvariantCulture),
                        quality = Convert.ToString(dictionary["TagQuality"], CultureInfo.InvariantCulture),
                        tagName = Convert.ToString(dictionary["TagFullName"], CultureInfo.InvariantCulture),
                        tagValue = Convert.ToString(dictionary["TagValue"], CultureInfo.InvariantCulture),
                        varName = Convert.ToString(dictionary["VariablePrimaryKey"], CultureInfo.InvariantCulture),
                        varValue = Convert.ToString(dictionary["VarValue"], CultureInfo.InvariantCulture),
                        varUOM = Convert.ToString(dictionary["VarUOM"], CultureInfo.InvariantCulture)
                    };

                    tagmappings[j] = tagMapping;
                    j++;
                }

                return tagmappings;
            }

            // Callers get null both for a failed call and for a successful call with no payload.
            return null;
        }

        /// <summary>
        /// Delete tag collection from .simx file within the SimSuite. 
        /// </summary>
        [ExportMethod("Delete DeleteTagCollection")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return if tagCollection was deleted.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> DeleteTagCollection(dynamic input)
        {
            // The exported entry point only forwards the input to the direct-access
            // implementation.
            return await this.DeleteTagCollection_DirectAccess(input);
        }

        /// <summary>
        /// DeleteTagCollection - This method uses direct access API.
        /// </summary>
        /// <param name="input">input object</param>
        public async Task<dynamic> DeleteTagCollection_DirectAccess(dynamic input)
        {
            string simName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = apiOptions.Timeout.Value;

            var parameters = new object[] { simName, tagCollectionName };

            // Specify the name of the module in .json file
            string moduleName = "ITagCollectionManager";

            // Provide the name of the method to be called
            string methodName = "DeleteTagCollection";
            var task = HelperDirectAccess.Execute(moduleName, methodName, parameters, this.clientDataAccess, timeout);
            Response result = await task;
            // Only the state is checked, and result.Value is ignored, so the caller sees true for
            // success and false for any other state.
            bool success = result.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success;
            return success;
        }

        /// <summary>
        /// GetAFRoot method uses direct access method.
        /// </summary>
        [ExportMethod("Get AFRoot for a specific tagCollection of a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name")]
        [MethodParameter("tagCollectionName: string", "tagCollection name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string", "AFRoot template path configured for a given tag collection")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> GetAFRoot(dynamic input)
        {
            string simName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var timeout = apiOptions.Timeout.Value;

            var parameters = new object[] { simName, tagCollectionName };

            // Specify the name of the module in .json file
            string moduleName = "ITagCollectionManager";

            // Provide the name of the method to be called
            string methodName = "GetAFRoot";
            var task = HelperDirectAccess.Execute(moduleName, methodName, parameters, this.clientDataAccess, timeout);
            Response result = await task;
            // Unlike the tag-mapping lookup, only a null payload is excluded here, so an empty
            // string still reaches deserialization.
            if (result.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Success && result.Value != null)
            {
                // The payload is a JSON-encoded string, so deserializing removes the quotes and
                // escapes; for example, the text "Root" in quotes becomes Root.
                var resultList = JsonConvert.DeserializeObject<string>(result.Value);
                return resultList;
            }

            return null;
        }
    }
}
