/*
 * Forwards tag-collection operations for a named simulation to the remote "ITagCollectionManager"
 * service through HelperDirectAccess.Execute, then turns each reply into a result for the caller.
 * Every method follows the same path. It reads simulationName, and tagCollectionName where used,
 * from the dynamic input, filters apiOptions to get a timeout, and packs the names into a
 * positional parameter array. It then awaits the call and interprets the Response by its State and
 * Value. Methods differ only in the operation name sent and in how the reply is shaped: raw parsed
 * JSON, a TagCollection array, a single "result" field, or a success flag. The preview, screen and
 * last-good-value operations each come as an exported method and a _DirectAccess method that send
 * identical requests.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using static SimCentral.Client.Test.API.ExternalType;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{

    [ExportManager("TagCollection", "")]

    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Fetches the check state of every tag collection in the simulation and maps each JSON
        /// entry onto a TagCollection. It returns null when the call fails or when Value is null or
        /// empty, so callers must tell null apart from an empty array, which comes back when the
        /// service replies with an empty JSON list.
        /// </summary>
        public async Task<object> CheckAllTagCollections_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // Because apiOptions is typed as ApiOptions here, Timeout is unwrapped with .Value
            // rather than converted at runtime.
            int timeout = apiOptions.Timeout.Value;
            //when the proctype NextGenServices.Proxy.ISimProject.PointGroupFolder, there is no method allowed, 
            //so to use the HelperDirectAccess, we need to use the simulationName
            //HelperDirectAccess only accepts ISimSession and ISimProject
            object[] refParam = { simulationName };
            // Only the simulation name is sent, so refParam holds a single element in the position
            // the remote operation expects.
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "CheckAllTagsCollections", refParam, clientDataAccess, timeout);
            if (response.State == SimSessionService.StatusMsg.State.Success && !String.IsNullOrEmpty(response.Value))
            {
                // Each entry is a flat name-to-value map. Indexing it by key below throws
                // KeyNotFoundException when a key such as "Server" is absent. A key that is
                // present with a null value becomes an empty string through Convert.ToString.
                IList<Dictionary<String, object>> result = JsonConvert.DeserializeObject<IList<Dictionary<String, object>>>(response.Value);
                // The array is sized from the list count, so ii walks from 0 to Count-1 and keeps
                // the reply's order.
                TagCollection[] tagCollectionResult = new TagCollection[result.Count];
                int ii = 0;
                foreach (var dict in result)
                {
                    TagCollection tc = new TagCollection();
                    tc.name = Convert.ToString(dict["Name"], CultureInfo.InvariantCulture);
                    tc.description = Convert.ToString(dict["Description"], CultureInfo.InvariantCulture);
                    tc.provider = Convert.ToString(dict["Provider"], CultureInfo.InvariantCulture);
                    tc.server = Convert.ToString(dict["Server"], CultureInfo.InvariantCulture);
                    // A null status falls back to TagCheckPending, whose Convert.ToString is its
                    // member name. The string is parsed into TagMappingStatus and turned back into
                    // a name, so a numeric string comes out as the matching member name when one
                    // is defined. An unrecognised name makes Enum.Parse throw.
                    tc.tagCollectionCheckStatus = ((TagMappingStatus)System.Enum.Parse(typeof(TagMappingStatus), Convert.ToString(dict["TagCollectionCheckStatus"]??TagMappingStatus.TagCheckPending, CultureInfo.InvariantCulture))).ToString();
                    tagCollectionResult[ii] = tc;
                    ii++;
                }
                return tagCollectionResult;
            }
            return null;
        }


        /// <summary>
        /// Sends the simulation and collection names to the remote "PreviewTags" operation and
        /// returns the reply parsed as untyped JSON. A non-success State yields null. On success,
        /// Value is parsed with no empty check, so the result is whatever Json.NET builds, such as
        /// a JObject for an object reply.
        /// </summary>
        [ExportMethod("Preview tags based on current tag mappings, this API will be deprecated soon please use ReadTags API")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{status: string, errorMessage: string}", "status of tags preview")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]

        public async Task<object> PreviewTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            // Filter receives a dynamic argument, so apiOptions and its Timeout are bound at
            // runtime and converted to int on assignment.
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout;
            //when the proctype NextGenServices.Proxy.ISimProject.PointGroupFolder, there is no method allowed, 
            //so to use the HelperDirectAccess, we need to use the simulationName
            //HelperDirectAccess only accepts ISimSession and ISimProject
            object[] refParam = { simulationName, tagCollectionName };
            // The simulation name goes first and the collection name second, matching every
            // two-argument call in this class.
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "PreviewTags", refParam, clientDataAccess, timeout);
            if (response.State != SimSessionService.StatusMsg.State.Success)
            {
                return null;
            }
            return JsonConvert.DeserializeObject(response.Value);
        }


        /// <summary>
        /// Sends the same request and handles the reply the same way as PreviewTags, but carries
        /// none of the export attributes.
        /// </summary>
        public async Task<object> PreviewTags_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout;
            //when the proctype NextGenServices.Proxy.ISimProject.PointGroupFolder, there is no method allowed, 
            //so to use the HelperDirectAccess, we need to use the simulationName
            //HelperDirectAccess only accepts ISimSession and ISimProject
            object[] refParam = { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "PreviewTags", refParam, clientDataAccess, timeout);
            if (response.State != SimSessionService.StatusMsg.State.Success)
            {
                return null;
            }
            return JsonConvert.DeserializeObject(response.Value);
        }



        /// <summary>
        /// Asks the remote "ScreenTags" operation to screen the collection's tags. It returns false
        /// when State is not success or when Value is null or empty.
        /// </summary>
        [ExportMethod("Screen tags based on current tag mappings")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "True if screen operation is successful or False if unsuccessful")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]

        public async Task<object> ScreenTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout;
            //when the proctype NextGenServices.Proxy.ISimProject.PointGroupFolder, there is no method allowed, 
            //so to use the HelperDirectAccess, we need to use the simulationName
            //HelperDirectAccess only accepts ISimSession and ISimProject
            object[] refParam = { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "ScreenTags", refParam, clientDataAccess, timeout);
            // On success, Value must be a JSON object holding a "result" key, and that key's value
            // is returned as deserialized, so {"result": true} gives true. A missing key throws
            // KeyNotFoundException instead of returning false.
            return (response.State == SimSessionService.StatusMsg.State.Success && !String.IsNullOrEmpty(response.Value)) ? JsonConvert.DeserializeObject<Dictionary<String, object>>(response.Value)["result"] : false;
        }


        /// <summary>
        /// Sends the same request as ScreenTags and returns the same result, but reads Timeout
        /// through the typed ApiOptions with .Value.
        /// </summary>
        public async Task<object> ScreenTags_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;
            //when the proctype NextGenServices.Proxy.ISimProject.PointGroupFolder, there is no method allowed, 
            //so to use the HelperDirectAccess, we need to use the simulationName
            //HelperDirectAccess only accepts ISimSession and ISimProject
            object[] refParam = { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "ScreenTags", refParam, clientDataAccess, timeout);
            return (response.State == SimSessionService.StatusMsg.State.Success && !String.IsNullOrEmpty(response.Value)) ? JsonConvert.DeserializeObject<Dictionary<String, object>>(response.Value)["result"] : false;
        }



        /// <summary>
        /// Asks the remote "UpdateLastGoodValues" operation to refresh last good values for the
        /// collection.
        /// </summary>
        [ExportMethod("Update last good values based on current tag mappings")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "True if update operation is successful or False if unsuccessful")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]

        public async Task<object> UpdateLastGoodValues(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout;
            //when the proctype NextGenServices.Proxy.ISimProject.PointGroupFolder, there is no method allowed, 
            //so to use the HelperDirectAccess, we need to use the simulationName
            //HelperDirectAccess only accepts ISimSession and ISimProject
            object[] refParam = { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "UpdateLastGoodValues", refParam, clientDataAccess, timeout);
            // Only the State is checked and any Value in the reply is ignored, so the result is
            // always a plain true or false.
            return response.State == SimSessionService.StatusMsg.State.Success ;
        }


        /// <summary>
        /// Sends the same request as UpdateLastGoodValues, differing only in reading Timeout
        /// through the typed ApiOptions.
        /// </summary>
        public async Task<object> UpdateLastGoodValues_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;
            object[] refParam = { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "UpdateLastGoodValues", refParam, clientDataAccess, timeout);
            return response.State == SimSessionService.StatusMsg.State.Success;
        }


        /// <summary>
        /// Follows the same flow as PreviewTags but calls the remote "ReadTags" operation. It
        /// returns null on a non-success State, and otherwise returns Value parsed as untyped JSON
        /// without an empty check.
        /// </summary>
        [ExportMethod("Read tags based on current tag mappings")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{status: string, errorMessage: string}", "status of read tags")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]

        public async Task<object> ReadTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout;
            object[] refParam = { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "ReadTags", refParam, clientDataAccess, timeout);
            if (response.State != SimSessionService.StatusMsg.State.Success)
            {
                return null;
            }
            return JsonConvert.DeserializeObject(response.Value);
        }



    }
}
