/*
 * Wraps server-side tag collection operations (fetch, search, check) as async calls that return
 * plain result objects. Each method reads its arguments from a dynamic input object, takes the
 * timeout from the filtered apiOptions, and sends a method name plus positional parameters through
 * HelperDirectAccess.Execute using the shared clientDataAccess. Only a Finished_Ok response with a
 * non-empty JSON value is deserialized; any other response is mapped to null, an empty search
 * result or a "None" status. CheckAllTagCollections chains the others: it lists the collections,
 * then runs CheckTags on each in turn.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using SimCentral.Scripting.Interface;
using System.Globalization;
using SimCentral.Client.DataServices.DataAccess;
using NextGenServices.Proxy.ISimSessionService;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixvoto.Utilities;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Returns only the name and description of one collection. The JSON is read as a flat
        /// string-to-string map, so a value that is not a string makes deserialization fail. A
        /// missing "Name" or "Description" key throws KeyNotFoundException rather than returning
        /// null.
        /// </summary>
        public async Task<dynamic> GetTagCollection_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;
            // The order must match the server method's parameter list, because the parameters are
            // passed by position and not by name.
            object[] parameters = new object[] { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTagCollection", parameters,
                clientDataAccess, timeout);
            if ((response.State == SimSessionService.StatusMsg.State.Finished_Ok) && (false == String.IsNullOrEmpty(response.Value)))
            {
                IDictionary<string, string> result = JsonConvert.DeserializeObject<IDictionary<string, string>>(response.Value);
                return new ExternalType.NameDescription
                {
                    name = result["Name"],
                    description = result["Description"],
                };
            }
            else
            {
                // A failed, timed-out or empty response gives null, so callers must null-check
                // before reading name.
                return null;
            }
        }

        [ExportMethod("Searches tags based on contains query criteria")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("contains: string", "contains ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{status: string, errorMessage: string, tags:{tagFullName: string, tagName: string, dataType: string, uom: string}[]}", "status of tags search, tag search results")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> SearchTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            string contains = (string)input.contains;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            object[] parameters = new object[] { simulationName, tagCollectionName, contains };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "SearchTags", parameters,
                clientDataAccess, timeout);
            // Pre-filled so that a failed call still returns a usable object: empty status and
            // message and a zero-length tags array rather than null.
            ExternalType.SearchResult result = new ExternalType.SearchResult
            {
                status = string.Empty,
                errorMessage = string.Empty,
                tags = Array.Empty<ExternalType.Tag>()
            };
            if ((response.State == SimSessionService.StatusMsg.State.Finished_Ok) && (false == String.IsNullOrEmpty(response.Value)))
            {
                var r = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(response.Value);
                // The server sends the status as a number. It is turned back into its enum name,
                // so 0 becomes that enum's zero-valued name. A number with no matching member
                // prints as its digits.
                result.status = ((Ixvoto.Utilities.Utilities.HistorianQueryStatus)Convert.ToInt32(r["Status"], CultureInfo.InvariantCulture)).ToString();
                result.errorMessage = r["ErrorMessage"];
                JArray tags = r["Tags"];
                // Converted lazily, so each tag is turned into a dictionary only as the loop below
                // reaches it.
                IEnumerable<Dictionary<string, dynamic>> ts = tags.Select(tag => tag.ToObject<Dictionary<string, dynamic>>());
                // Sized from the JSON array, so the index i below fills each slot exactly once in
                // server order.
                ExternalType.Tag[] tagCollection = new ExternalType.Tag[tags.Count];
                int i = 0;
                foreach (var val in ts)
                {
                    ExternalType.Tag tag = new ExternalType.Tag
                    {
                        tagFullName = Convert.ToString(val["FullName"], CultureInfo.InvariantCulture),
                        tagName = Convert.ToString(val["Name"], CultureInfo.InvariantCulture),
                        dataType = ((Ixvoto.Utilities.Utilities.TagDataType)Enum.Parse(typeof(Ixvoto.Utilities.Utilities.TagDataType),
                            Convert.ToString(val["TagDataType"] ?? "None", CultureInfo.InvariantCulture))).ToString(),
                        uom = Convert.ToString(val["UOM"], CultureInfo.InvariantCulture)
                    };
                    tagCollection[i] = tag;
                    ++i;
                }
                result.tags = tagCollection;
            }
            return result;
        }

        /// <summary>
        /// Unlike SearchTags, the status here comes from a typed HistorianQueryResult, so it is
        /// already an enum and needs no numeric conversion.
        /// </summary>
        [ExportMethod("Checks tags based on current tag mappings")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{status: string, errorMessage: string}", "status of tags check")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> CheckTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            object[] parameters = new object[] { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "CheckTags", parameters,
                clientDataAccess, timeout);
            if ((response.State == SimSessionService.StatusMsg.State.Finished_Ok) && (false == String.IsNullOrEmpty(response.Value)))
            {
                var readResult = JsonConvert.DeserializeObject<Ixvoto.Utilities.Utilities.HistorianQueryResult>(response.Value);
                return new ExternalType.StatusMessage
                {
                    status = readResult.Status.ToString(),
                    errorMessage = readResult.ErrorMessage,
                };
            }
            else
            {
                // On failure both fields carry the enum name "None", so a caller cannot tell a
                // failed call from a real None status by the message alone.
                return new ExternalType.StatusMessage
                {
                    status = Ixvoto.Utilities.Utilities.HistorianQueryStatus.None.ToString(),
                    errorMessage = Ixvoto.Utilities.Utilities.HistorianQueryStatus.None.ToString(),
                };
            }
        }

        /// <summary>
        /// Sends the same server request as CheckTags and returns the same shape. The failure
        /// strings are literal "None", which matches the enum-name text CheckTags produces.
        /// </summary>
        public async Task<dynamic> CheckTags_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            object[] parameters = new object[] { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "CheckTags", parameters,
                clientDataAccess, timeout);
            if ((response.State == SimSessionService.StatusMsg.State.Finished_Ok) && (false == String.IsNullOrEmpty(response.Value)))
            {
                var checkResult = JsonConvert.DeserializeObject<Ixvoto.Utilities.Utilities.HistorianQueryResult>(response.Value);
                return new ExternalType.StatusMessage
                {
                    status = checkResult.Status.ToString(),
                    errorMessage = checkResult.ErrorMessage,
                };
            }
            else
            {
                return new ExternalType.StatusMessage
                {
                    status = "None",
                    errorMessage = "None",
                };
            }
        }

        /// <summary>
        /// The export metadata lists tagCollectionCheckStatus, and the loop below also writes
        /// tagCollectionCheckMessage on each entry.
        /// </summary>
        [ExportMethod("Get check status for all the tagCollections for a specific simulation")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{name: string, description: string, provider: string, server: string, tagCollectionCheckStatus: string}[]", "return an array of tagCollections name and other information")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<dynamic> CheckAllTagCollections(dynamic input)
        {
            var task = GetTagCollections(input);
            dynamic taskOutput = await task;
            // The dynamic result is converted to a typed array at run time. If GetTagCollections
            // returns anything else, this line throws before any check runs.
            ExternalType.TagCollection[] tagCollections = taskOutput;
            // Checks run one after another, each awaited, so the total time grows with the number
            // of collections. Each call gets the full timeout from apiOptions. An exception in one
            // check ends the loop and loses the statuses already gathered.
            for (int i = 0; i < tagCollections.Length; ++i)
            {
                dynamic checkArgs = new ApiMethodArgs();
                // The caller's raw apiOptions are forwarded unchanged, and each CheckTags call
                // filters them again itself.
                checkArgs.Input.simulationName = input.simulationName;
                checkArgs.Input.tagCollectionName = tagCollections[i].name;
                checkArgs.Input.apiOptions = input.apiOptions;
                Task<dynamic> checkTask = CheckTags(checkArgs.Input);
                dynamic checkTaskOutput = await checkTask;
                // Writes into the array that GetTagCollections returned, so the listing entries
                // themselves carry the check results.
                tagCollections[i].tagCollectionCheckStatus = checkTaskOutput.status;
                tagCollections[i].tagCollectionCheckMessage = checkTaskOutput.errorMessage;
            }
            return tagCollections;
        }
    }
}
