/*
 * Exposes script-callable operations on a simulation's tag collection: setting the AF root path
 * and reading the start date-time, the time span and tag values. Each operation reads named fields
 * from a dynamic input and derives a timeout from apiOptions through ApiOptionsSupport.Filter. It
 * then forwards a positional parameter array to HelperDirectAccess.Execute under the
 * ITagCollectionManager command name, together with the shared clientDataAccess. The setter
 * reports success as a boolean taken from the response state, while the getters decode a JSON
 * string from the response value. The exported getters simply await their _DirectAccess
 * counterparts.
 */
using Newtonsoft.Json;
using SimCentral.Scripting.Interface;
using System;
using System.Threading.Tasks;
using SimCentral.Client.DataConnector.Model.POCO;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// The path is forwarded exactly as given; this method itself makes none of the format
        /// checks listed in the remarks.
        /// </summary>
        [ExportMethod("Set AF Root template path of the tag collection")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName")]
        [MethodParameter("afRootPath: string", "Format samples: '' or 'Element1' or 'Element1\\Element2'")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodRemarks("AFRoot can only be set for OSIPIAFAttributes provider")]
        [MethodRemarks("AFRoot cannot be Null and cannot start or end with a '' and cannot contain a '|' in it. AFRoot can also be empty")]
        [MethodReturn("boolean", "return true if tagCollection AFRoot update is completed")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<Object> SetAFRoot(dynamic input)
        {
            // Assigning a dynamic member to string converts at run time, so a field that is not a
            // string makes the call throw instead of being coerced.
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            string afRoot = input.afRootPath;

            // Filter turns the optional apiOptions into an object whose Timeout is read next; the
            // int cast is needed because the value is dynamic.
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            var waittime = (int)apiOptions.Timeout;

            // The array is positional, so its order must match the parameters of the remote
            // SetAFRoot command.
            Object[] param = { simulationName, tagCollectionName, afRoot };

            // waittime bounds how long Execute waits for the command to finish.
            var commandResponse = await HelperDirectAccess.Execute("ITagCollectionManager", "SetAFRoot", param, clientDataAccess, waittime);

            // True is returned only when the command ends in the Applied state.
            return commandResponse.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Applied;
        }

        [ExportMethod("Get StartDateTime for a specific tagCollection of a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name ")]
        [MethodParameter("tagCollectionName: string", "tagCollection name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodRemarks("DateTime parameters are in UTC and formated as string.")]
        [MethodReturn("string", "DateTime is in MM/DD/YYYY hr:mm:ss PM There is no seconds as UI does not show seconds")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<Object> GetStartDateTime(dynamic input)
        {
            // Delegates to the direct-access path; the exported method adds only the script
            // metadata.
            return await GetStartDateTime_DirectAccess(input);
        }

        public async Task<Object> GetStartDateTime_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var waittime = (int)apiOptions.Timeout;

            // Positional parameters, in the same order as the remote GetStartDateTime command
            // expects.
            Object[] param = { simulationName, tagCollectionName };

            var commandResponse = await HelperDirectAccess.Execute("ITagCollectionManager", "GetStartDateTime", param, clientDataAccess, waittime);

            // Both checks are needed: an Applied command with a null or empty Value also yields
            // null, so callers cannot tell a failed command from an empty result.
            if (commandResponse.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Applied && !string.IsNullOrEmpty(commandResponse.Value))
            {
                // Value holds a JSON-encoded string, so a Value of "\"abc\"" deserializes to abc
                // without the quotes.
                string startdateTime = JsonConvert.DeserializeObject<string>(commandResponse.Value);
                return startdateTime;
            }
            return null;
        }

        [ExportMethod("Get Timespan for a specific tagCollection of a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name ")]
        [MethodParameter("tagCollectionName: string", "tagCollection name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string", "timespan of the tag collection in hours (-07:00:00)")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<Object> GetTimeSpan(dynamic input)
        {
            // Delegates to the direct-access path, which holds the actual command call.
            return await GetTimeSpan_DirectAccess(input);
        }

        public async Task<Object> GetTimeSpan_DirectAccess(dynamic input)
        {
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            var apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            var waittime = (int)apiOptions.Timeout;

            Object[] param = { simulationName, tagCollectionName };

            var commandResponse = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTimeSpan", param, clientDataAccess, waittime);

            // The same rule as the start date applies here: null is returned unless the command is
            // Applied and carries a non-empty Value.
            if (commandResponse.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Applied && !string.IsNullOrEmpty(commandResponse.Value))
            {
                // The span arrives as a JSON string and is returned as text, for example
                // -07:00:00, without being parsed into a TimeSpan.
                string timespan = JsonConvert.DeserializeObject<string>(commandResponse.Value);
                return timespan;
            }
            return null;
        }

        [ExportMethod("Get tag value for a list of tags in a specific tagCollection of a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name ")]
        [MethodParameter("tagCollectionName: string", "tagCollection name")]
        [MethodParameter("tagNames: string[]", "input with array of tagNames")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string[]", "array of tag values")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<Object> GetTagValue(dynamic input)
        {
            // Returns whatever GetTagValue_DirectAccess produces, awaited so that the exported
            // method keeps the Task<Object> shape of the other operations.
            return await GetTagValue_DirectAccess(input);
        }
    }
}
