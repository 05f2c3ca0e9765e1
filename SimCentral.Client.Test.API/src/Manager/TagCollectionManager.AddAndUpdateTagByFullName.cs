/*
 * Each public method here reads string fields from a dynamic input object, filters its apiOptions,
 * and has HelperDirectAccess run a named ITagCollectionManager operation through the
 * clientDataAccess member, limited by the options' timeout. The exported methods do nothing but
 * await their _DirectAccess counterparts. Each result is a boxed boolean that is true only when
 * the response state is Completed. Adding and updating a tag by full name both invoke
 * CreateTagMapping and differ only in how the arguments are laid out.
 */
using System.Threading.Tasks;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.Utilities.ScriptRunner.CustomMarketObj;
using SimCentral.Client.Utilities.ScriptRunner.Marshal;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager: IHelper
    {
        public async Task<object> UpdateModelVariableValue_DirectAccess(dynamic input)
        {
            Response response;
            // Each cast from dynamic is resolved at runtime, so a field holding a non-string value
            // fails here, before any remote call is made.
            var simulationName = (string) input.simulationName;
            var tagCollectionName = (string)input.tagCollectionName;
            var modelVariableData = (string)input.modelVariableParameterData;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // The interface and operation are named by strings, so they must match what the
            // direct-access layer resolves. The filtered options must carry a Timeout, because its
            // Value is cast to int and passed as the limit for the call.
            Task<Response> task = HelperDirectAccess.Execute("ITagCollectionManager", "UpdateModelVariableValue", new object[] { simulationName, tagCollectionName, modelVariableData }, clientDataAccess, (int)apiOptions.Timeout.Value);
            response = await task;

            // Any other response state yields false, and the caller gets no detail beyond the
            // boolean.
            return response.State == SimSessionService.StatusMsg.State.Completed;
        }

        [ExportMethod("Add tag by tag full name from tags search result")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("tagFullName: string", "tagFullName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if tagMapping was created with the tag full name.")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> AddTagByTagFullName(dynamic input)
        {
            // The exported entry point adds no logic, so its result is exactly that of
            // AddTagByTagFullName_DirectAccess.
            return await AddTagByTagFullName_DirectAccess(input);
        }

        public async Task<object> AddTagByTagFullName_DirectAccess(dynamic input)
        {
            Response response;
            var simulationName = (string)input.simulationName; 
            var tagCollectionName = (string)input.tagCollectionName;
            var tagFullName = (string)input.tagFullName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // Three arguments are sent, with the tag full name in the third slot of
            // CreateTagMapping.
            Task<Response> task = HelperDirectAccess.Execute("ITagCollectionManager", "CreateTagMapping", new object[] { simulationName, tagCollectionName, tagFullName}, clientDataAccess, (int)apiOptions.Timeout.Value);
            response = await task;

            return response.State == SimSessionService.StatusMsg.State.Completed;
        }

        [ExportMethod("Creates an empty tag mapping and then update it\'s tag full name")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("tagFullName: string", "tagFullName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if tagMapping was created with the tagFullName.")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> UpdateTagByTagFullName(dynamic input)
        {
            return await UpdateTagByTagFullName_DirectAccess(input);
        }

        public async Task<object> UpdateTagByTagFullName_DirectAccess(dynamic input)
        {
            Response response;
            var simulationName = (string)input.simulationName; 
            var tagCollectionName = (string)input.tagCollectionName;
            var tagFullName = (string)input.tagFullName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

            // The same CreateTagMapping operation receives four arguments here: null in the third
            // slot and the tag full name in the fourth, unlike the three-argument layout used by
            // AddTagByTagFullName_DirectAccess.
            Task<Response> task = HelperDirectAccess.Execute("ITagCollectionManager", "CreateTagMapping", new object[] { simulationName, tagCollectionName, null, tagFullName }, clientDataAccess, (int)apiOptions.Timeout.Value);
            response = await task;

            return response.State == SimSessionService.StatusMsg.State.Completed;
        }

    }
}
