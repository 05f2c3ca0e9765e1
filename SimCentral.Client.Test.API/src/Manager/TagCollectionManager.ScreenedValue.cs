/*
 * Exposes a tag collection's screened values, and its bad-quality options, as async calls that
 * each take one dynamic input object. Every method reads the simulation and collection names from
 * that input, turns apiOptions into a timeout through ApiOptionsSupport.Filter, and packs the
 * arguments into a positional array. It then forwards the array to HelperDirectAccess.Execute
 * under "ITagCollectionManager", using this instance's clientDataAccess. The exported
 * SetScreenedValue and GetScreenedValue pass straight to their _DirectAccess versions. The getters
 * return a deserialized string array or null, while the setter returns whether the call reported
 * OK.
 */
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Scripting.Interface;
using System;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;


namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// manages methods for a single module (TagCollection)
    /// </summary>
    public partial class TagCollectionManager : IHelper
    {

        /// <summary>
        /// Gets the BadQualityOptions from TagCollection of Sim Central
        /// </summary>
        /// <param name="input">Object that contains 'simulationName', 'tagCollectionName', 'tagNames', 'apiOptions'</param>
        public async Task<object> GetBadQualityOptions_DirectAccess(dynamic input)
        {
            // Assigning a dynamic member to a string variable binds and converts at run time, so a
            // wrong type in the input fails here rather than at compile time.
            string instanceRuntimeName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            // tagNames passes through ConvertTo<string> so that a typed collection, not the raw
            // dynamic value, goes into the argument array.
            var tags = ConvertTo<string>(input.tagNames);
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value; // Enforced default valued in ApiOptionsSupport
            {
                // The array is positional and must follow the order the remote operation takes:
                // runtime name, collection name, then tags.
                object[] parms = { instanceRuntimeName, tagCollectionName, tags };
                // The options come back as a JSON string array, as GetScreenedValue's values do.
                Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "GetBadQualityOptions", parms, this.clientDataAccess, timeout);
                // A non-OK state and an OK state with a null or empty Value both give null to the
                // caller.
                if (response.State == StatusMsg.State.OK && !string.IsNullOrEmpty(response.Value))
                    return JsonConvert.DeserializeObject<string[]>(response.Value);
                else
                    return null;
            }
        }

        /// <summary>
        /// These attributes describe the method's script-facing signature: four input fields and a
        /// boolean result.
        /// </summary>
        [ExportMethod("Set ScreenedValue of the tag collection.")]
        [MethodParameter("simulationName: string", "simulationName")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName")]
        [MethodParameter("tagMappingData: string", "input string with dictionary of tagName, screenValue like {'tagName':'screenValue'}]")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if ScreenedValue was set with the tagName.")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        /// <summary>
        /// Set ScreenedValue of tagMappingData
        /// </summary>
        /// <param name="input">an object with the properties: 
        /// string simulationName, 
        /// string tagCollectionName, 
        /// string tagMappingData,
        /// ApiOptions { optional int Timeout }
        /// </param>
        public async Task<object> SetScreenedValue(dynamic input)
        {      
            // Passes the same input through unchanged and returns the boxed bool from the
            // direct-access call.
            return await this.SetScreenedValue_DirectAccess(input);
        }


        public async Task<object> SetScreenedValue_DirectAccess(dynamic input)
        {
            string instanceRuntimeName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            // The mapping is forwarded as the raw string, so a value such as
            // "{'tagName':'screenValue'}" is never parsed or checked on this side.
            string tagMappingData = input.tagMappingData;
            
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value; // Enforced default valued in ApiOptionsSupport
            {
                object[] parms = { instanceRuntimeName, tagCollectionName, tagMappingData };
                // The timeout taken from the filtered options bounds this remote call.
                Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "SetScreenedValue", parms, this.clientDataAccess, timeout);
                // Only the state is checked and the response Value is ignored, so any state other
                // than OK gives false.
                return (response.State == StatusMsg.State.OK);
            }
        }

        /// <summary>
        /// These attributes describe the script-facing reader, which returns an array of screened
        /// values.
        /// </summary>
        [ExportMethod("Get ScreenedValue of the tag collection.")]
        [MethodParameter("simulationName: string", "simulationName")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName")]
        [MethodParameter("tagNames: string[]", "input with array of tagNames")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string[]", "array of screenedValue")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        /// <summary>
        /// Gets ScreenedValue of Tag group
        /// </summary>
        /// <param name="input">an object with the properties: 
        /// string simulationName, 
        /// string tagCollectionName, 
        /// array string tagNames
        /// ApiOptions { optional int Timeout }
        /// </param>
        public async Task<object> GetScreenedValue(dynamic input)
        {
            // Passes the same input through unchanged, so the result is a string array or null.
            return await this.GetScreenedValue_DirectAccess(input);
        }


        public async Task<object> GetScreenedValue_DirectAccess(dynamic input)
        {
            string instanceRuntimeName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            var tags = ConvertTo<string>(input.tagNames);
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value; // Enforced default valued in ApiOptionsSupport
            {
                object[] parms = { instanceRuntimeName, tagCollectionName, tags };
                // The tags are sent as one argument, and the reply's Value carries all the
                // screened values as a single JSON text.
                Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "GetScreenedValue", parms, this.clientDataAccess, timeout);
                // For example, a Value of ["1.5","2"] becomes a two-element string array, while an
                // empty Value gives null without any attempt to deserialize it.
                if (response.State == StatusMsg.State.OK && !string.IsNullOrEmpty(response.Value))
                    return  JsonConvert.DeserializeObject<string[]>(response.Value) ;
                else
                    return null;
            }
        }
    }
}
