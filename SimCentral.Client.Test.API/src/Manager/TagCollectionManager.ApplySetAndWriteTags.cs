/*
 * These partial members of TagCollectionManager turn a dynamic script input into a remote call on
 * the tag collection service and map its Response to a script result. Each method reads
 * simulationName and tagCollectionName, filters apiOptions to get a timeout, and packs the two
 * names into an argument array. That array goes, with the shared clientDataAccess, to
 * HelperDirectAccess.Execute under the "ITagCollectionManager" name. SetTags, WriteTags and their
 * _DirectAccess twins reduce the Response to a success flag, while GetTags and
 * ReadTags_DirectAccess parse its JSON value into a status and error message.
 */
using static SimCentral.Client.Test.API.ExternalType;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.Configuration;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.HelperTools;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {

        /// <summary>
        /// Calls the remote "ReadTags" operation and reads the reply as a HistorianQueryResult,
        /// returning only its Status as text and its ErrorMessage.
        /// </summary>
        public async Task<Object> ReadTags_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            // Because input is dynamic, these casts are checked only at run time, so a member
            // holding another type fails here when the call runs rather than at compile time.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // Timeout is the only field of the filtered options used in this file; nothing else
            // from apiOptions reaches Execute.
            int timeout = (int)apiOptions.Timeout;
            // Execute receives the names positionally, simulation name first and tag collection
            // name second, as in every method here; swapping them would pass each name in the
            // other's place.
            object [] args = { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "ReadTags", args, this.clientDataAccess, timeout);

            // A failed state and a successful but empty value both fall through to the
            // "None"/"None" result, so a caller cannot tell them apart from the returned message.
            if (response.State == StatusMsg.State.Success && !string.IsNullOrEmpty(response.Value))
            {
                HistorianQueryResult result = JsonConvert.DeserializeObject<HistorianQueryResult>(response.Value);
                return new StatusMessage { status = result.Status.ToString(), errorMessage = result.ErrorMessage };
            }
            return new StatusMessage { status = "None", errorMessage = "None" };
        }

        [ExportMethod("Apply tags to MELNOVO Process Simulation vars based on current tag mappings, " +
                       "this API will be deprecated soon please use SetTags API")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if the tagCollection is applied.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<Object> ApplyTags(dynamic input)
        {
            // ApplyTags adds no behaviour of its own; it returns whatever SetTags returns, and
            // ConfigureAwait(false) lets the continuation run without the captured context.
            return await SetTags(input).ConfigureAwait(false);
        }

        public async Task<Object> ApplyTags_DirectAccess(dynamic input)
        {
            // Forwards to SetTags_DirectAccess in the same way, so both apply methods invoke the
            // remote "SetTags" operation.
            return await SetTags_DirectAccess(input).ConfigureAwait(false);
        }

        [ExportMethod("Set tags to MELNOVO Process Simulation vars based on current tag mappings")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if the tagCollection is applied.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<Object> SetTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeout = (int)apiOptions.Timeout;
            object[] args = { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "SetTags", args, this.clientDataAccess, timeout);
            // The result is a boxed bool: true only for the Success state, with response.Value
            // ignored entirely.
            return response.State == StatusMsg.State.Success;
        }

        public async Task<Object> SetTags_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeout = (int)apiOptions.Timeout;
            object[] args = { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "SetTags", args, this.clientDataAccess, timeout);
            // The body matches SetTags line for line, so both entry points send the same remote
            // "SetTags" request with the same arguments.
            return response.State == StatusMsg.State.Success;
        }

        [ExportMethod("Writes all the current tag mappings values in the tag collection to " +
                       " external data source.")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if write tagCollection to external data source is completed.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<Object> WriteTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeout = (int)apiOptions.Timeout;
            object[] args = { simulationName, tagCollectionName };
            // Invokes the remote "WriteTags" operation; as with SetTags, any state other than
            // Success yields false and the reply value is not read.
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "WriteTags", args, this.clientDataAccess, timeout);
            return response.State == StatusMsg.State.Success;
        }

        public async Task<Object> WriteTags_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeout = (int)apiOptions.Timeout;
            object[] args = { simulationName, tagCollectionName };
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "WriteTags", args, this.clientDataAccess, timeout);
            // Same request and boolean mapping as WriteTags above.
            return response.State == StatusMsg.State.Success;

        }

        [ExportMethod("Writes the MELNOVO Process Simulation variable value, solved status respectively to tag values, quality in the tag collection.")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{status: string, errorMessage: string}", "return status of tagCollection on set of model variables values to tag values.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<Object> GetTags(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            int timeout = (int)apiOptions.Timeout;
            object[] args = { simulationName, tagCollectionName };
            // Calls the remote "GetTags" operation; unlike ReadTags_DirectAccess, its reply is
            // read as a flat string dictionary rather than a typed result.
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTags", args, clientDataAccess, timeout);
            if (response.State == StatusMsg.State.Success && !string.IsNullOrEmpty(response.Value))
            {
                // The JSON must be an object whose values are strings; for example
                // {"Status":"Success","ErrorMessage":""} gives status "Success" and an empty
                // errorMessage.
                var result = JsonConvert.DeserializeObject<System.Collections.Generic.IDictionary<string, string>>(response.Value);
                // The indexer needs both keys exactly as written, since the lookup is
                // case-sensitive; a reply missing "Status" or "ErrorMessage" throws
                // KeyNotFoundException instead of returning a message.
                return new StatusMessage { status = result["Status"], errorMessage = result["ErrorMessage"] };
            }
            // Reached on a failed state or an empty value, giving the same "None" placeholder that
            // ReadTags_DirectAccess returns.
            return new StatusMessage { status = "None", errorMessage = "None" };
        }


    }
}
