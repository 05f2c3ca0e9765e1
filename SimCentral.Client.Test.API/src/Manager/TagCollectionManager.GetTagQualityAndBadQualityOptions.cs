/*
 * Forwards tag operations on one tag collection of one simulation to a remote
 * "ITagCollectionManager" through HelperDirectAccess.Execute. Each call sends an operation name, a
 * positional parameter array, the shared clientDataAccess and a timeout taken from the filtered
 * apiOptions. The attributed methods are the exported entry points, and each one only awaits its
 * _DirectAccess counterpart. Reads turn the reply's JSON Value into a string array, while the
 * setter reduces the reply to whether its state was OK.
 */
using Microsoft.CSharp.RuntimeBinder;
using NextGenServices.Proxy.ISimSessionService;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Server.Utilities;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;


namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager :IHelper
    {
        /// <summary>
        /// Reads simulationName, tagCollectionName and tagNames from the dynamic input. It returns
        /// a string[] parsed from the reply's JSON Value, so a Value of ["1.5","2"] yields two
        /// elements. Otherwise it returns null.
        /// </summary>
        public async Task<dynamic> GetTagValue_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            dynamic tagNames = input.tagNames;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // Timeout is cast to int after ApiOptionsSupport.Filter, so the value sent is whatever
            // Timeout holds once filtering is done.
            int timeout = (int)apiOptions.Timeout;
            // Parameters are passed by position, so the remote operation receives them in exactly
            // this order.
            object[] parameters = new object[3] { simulationName, tagCollectionName, tagNames };

            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTagValue", parameters, clientDataAccess, timeout);
            // A non-OK state and an empty Value both lead to null, so a caller cannot tell a
            // failed call from an empty reply.
            if (response.State == SimSessionService.StatusMsg.State.OK && !string.IsNullOrEmpty(response.Value))
                return (string[])JsonConvert.DeserializeObject<string[]>(response.Value);
            else
                return null;
        }

        [ExportMethod("Get tag quality for a list of tags in a specific tagCollection of a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name ")]
        [MethodParameter("tagCollectionName: string", "tagCollection name")]
        [MethodParameter("tagNames: string[]", "input with array of tagNames")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string[]", "array of tag quality values")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> GetTagQuality(dynamic input)
        {
            // Only awaits GetTagQuality_DirectAccess, so any change in behaviour belongs in that
            // method.
            return await GetTagQuality_DirectAccess(input);
        }

        /// <summary>
        /// Follows the same path as GetTagValue_DirectAccess and differs only in the
        /// "GetTagQuality" operation name.
        /// </summary>
        public async Task<dynamic> GetTagQuality_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            dynamic tagNames = input.tagNames;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;
            object[] parameters = new object[3] { simulationName, tagCollectionName, tagNames };

            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTagQuality", parameters, clientDataAccess, timeout);
            // The JSON is only parsed when the state is OK and Value is non-empty; otherwise the
            // result is null.
            if (response.State == SimSessionService.StatusMsg.State.OK&& !string.IsNullOrEmpty(response.Value))
                return (string[])JsonConvert.DeserializeObject<string[]>(response.Value);
            else
                return null;
        }

        [ExportMethod("Set BadQualityOption either UseLastGoodValue or DoNothing of the tag collection.")]
        [MethodParameter("simulationName: string", "simulationName")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName")]
        [MethodParameter("tagMappingData: string", "input string with dictionary of tagName, badQualityOption}.  Format is a standard JSON object: {'tagName':'badQualityOption'}.  Valid values for badQualityOption can be: 'Do Nothing', 'Use Last Good Value' and 'Report Error'.")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodRemarks("Valid values for badQualityOption can be: 'Do Nothing', 'Use Last Good Value' and 'Report Error'.")]
        [MethodExample(@"Example: var returnResult = await tc.SetBadQualityOptions(simName, &quot;MEASUREMENTS&quot;, &quot;{tagName':'Report Error'}&quot;);")]
        [MethodReturn("boolean", "return true if BadQualityOption was set with the tagName.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> SetBadQualityOptions(dynamic input)
        {
            // Only awaits SetBadQualityOptions_DirectAccess and passes its boolean result through
            // unchanged.
            return await SetBadQualityOptions_DirectAccess(input);
        }

        public async Task<dynamic> SetBadQualityOptions_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            // tagMappingData is not parsed here; the whole JSON text is sent as a single string
            // parameter.
            string tagMappingData = input.tagMappingData;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout;
            object[] parameters = new object[3] { simulationName, tagCollectionName, tagMappingData };

            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "SetBadQualityOptions", parameters, clientDataAccess, timeout);
            // The reply's Value is ignored, and the result is true exactly when the state is OK.
            return (response.State == SimSessionService.StatusMsg.State.OK);
        }

        [ExportMethod("Get BadQualityOption of the tag collection.")]
        [MethodParameter("simulationName: string", "simulationName")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName")]
        [MethodParameter("tagNames: string[]", "input with array of tagNames")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string[]", "array of IfBadQualityOptions")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> GetBadQualityOptions(dynamic input)
        {
            // Only awaits GetBadQualityOptions_DirectAccess, which receives the same dynamic input
            // unchanged.
            return await GetBadQualityOptions_DirectAccess(input);
        }
    }
}
