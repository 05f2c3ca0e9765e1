/*
 * Exposes tag-collection operations on the ITagCollectionManager service to script callers, taking
 * each request as a dynamic object. Each exported method hands its input unchanged to a matching
 * _DirectAccess method. That method reads simulationName and tagCollectionName, runs apiOptions
 * through ApiOptionsSupport.Filter to get the timeout, packs positional arguments, and calls
 * HelperDirectAccess.Execute with the interface name, the method name and the shared
 * clientDataAccess field. The setters return whether the reply state is Completed, while
 * GetTags_DirectAccess returns a StatusMessage.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Test.API;

namespace SimCentral.Client.Test.API.Manager
{
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Runs GetTags through HelperDirectAccess and reduces the reply to a StatusMessage of
        /// status and error text, not to a list of tags.
        /// </summary>
        public async Task<dynamic> GetTags_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            // The timeout comes from the filtered options, not from input directly, and is passed
            // to Execute as the time limit for the call.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value; 

            // The arguments are positional, in the order the remote method takes them; GetTags
            // gets only the two names.
            object[] arguments = new object[]
            {
               simulationName,
               tagCollectionName
            };

            // call the cth method using the Helper method  
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTags", arguments, clientDataAccess, timeout);
            // Only a Completed reply with a non-empty value is parsed; any other state, or a null
            // or empty value, falls through to the status message below with two empty strings.
            if (response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Completed && !string.IsNullOrEmpty(response.Value))
            {
                // Reply is expected to be a JSON object of strings; a reply without a "Status" or
                // "ErrorMessage" key makes the indexers below throw.
                var objectResult = JsonConvert.DeserializeObject<IDictionary<string, string>>(response.Value);
                return new ExternalType.StatusMessage
                {
                    status = objectResult["Status"],
                    errorMessage = objectResult["ErrorMessage"]
                };
            }
            return new ExternalType.StatusMessage
            {
                status = string.Empty,
                errorMessage = string.Empty
            };
        }

        /// <summary>
        /// This is the exported entry point, and its attributes document the fields the dynamic
        /// input must carry. It adds no logic and returns the task from SetTagQuality_DirectAccess
        /// without awaiting it.
        /// </summary>
        [ExportMethod("Set quality (Good, Bad or Questionable) for tag mappings in the tag collection.")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("tagMappingData: string", "input string is dictionary of tagName, quality like {tagName:quality}")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if update tagQuality is completed.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public Task<dynamic> SetTagQuality(dynamic input)
        {
            return SetTagQuality_DirectAccess(input);
        }

        /// <summary>
        /// tagMappingData is sent as the dynamic value given, without the string cast used for the
        /// two names, so the service receives whatever shape the caller built.
        /// </summary>
        public async Task<dynamic> SetTagQuality_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value; 

            object[] arguments = new object[]
            {
               simulationName,
               tagCollectionName,
               input.tagMappingData
            };

            // call the cth method using the Helper method  
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "SetTagQuality", arguments, clientDataAccess, timeout);
            // True is returned only when the service reports the Completed state.
            return response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Completed;
        }

        /// <summary>
        /// Follows the same export pattern as SetTagQuality, but for tag values; the work happens
        /// in SetTagValue_DirectAccess.
        /// </summary>
        [ExportMethod("Set tag values of tags mappings in the tag collection.")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("tagMappingData: string", "input string with dictionary of tagName, tagValue like {'tagName':'tagValue'}")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if tag values update is completed.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public Task<dynamic> SetTagValue(dynamic input)
        {
            return SetTagValue_DirectAccess(input);
        }

        /// <summary>
        /// Matches SetTagQuality_DirectAccess step for step except for the remote method name
        /// "SetTagValue"; tagMappingData is again the third positional argument.
        /// </summary>
        public async Task<dynamic> SetTagValue_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value; 

            object[] arguments = new object[]
            {
               simulationName,
               tagCollectionName,
               input.tagMappingData
            };

            // call the cth method using the Helper method  
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "SetTagValue", arguments, clientDataAccess, timeout);
            // Same as SetTagQuality: true comes back only for a Completed reply state.
            return response.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.Completed;
        }


        /// <summary>
        /// The start time travels inside input as the caller supplied it, and nothing here parses
        /// it, so the caller must meet the format and UTC rule in the attributes.
        /// </summary>
        [ExportMethod("Set startDateTime of the tag collection.")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("startDateTime: string", "Format:'dd/MM/yyyy hh:mm:ss tt' date time of the tag collection like 11/6/2021 12:02:32 PM")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodRemarks("DateTime parameters are in UTC and formated as string.")]
        [MethodReturn("boolean", "return true tagCollection StartDateTime update is completed.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public Task<dynamic> SetStartDateTime(dynamic input)
        {
            return SetStartDateTime_DirectAccess(input);
        }
    }
}
