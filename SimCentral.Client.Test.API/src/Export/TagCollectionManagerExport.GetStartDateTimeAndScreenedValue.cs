/*
 * Forwards two tag-collection queries from the scripting API to the TagCollectionManager helper
 * reached through SystemHelper, and turns its replies into typed results. Each method logs the
 * call name, packs its arguments into an ExpandoObject, and awaits the helper. It then turns
 * string replies that begin with "$EXCEPTION" or "$TIMEOUT" into InvalidOperationException or
 * TimeoutException. GetScreenedValue also accepts its values either as a JSON array string or as a
 * sequence of strings.
 */
#pragma warning disable 1591                    // disable warnings about lack of triple-slash comments

using System;
using System.Threading.Tasks;
using System.Dynamic;
using System.Linq;
using Newtonsoft.Json;
using SimCentral.Scripting.Interface;
using System.Collections.Generic;

namespace SimCentral.Client.Test.API.Export {

	public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager {

        public async Task<string> GetStartDateTime(string simulationName, string tagCollectionName, dynamic apiOptions) {
            // The shared LastApiMethodMessage is overwritten on every call, so it only ever holds
            // the most recent API name.
            DiagSupport.LastApiMethodMessage = "Scripting: GetStartDateTime";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The ExpandoObject carries the arguments to the helper as named dynamic members of
            // one object.
            dynamic parms = new ExpandoObject();
            parms.simulationName = simulationName;
            parms.tagCollectionName = tagCollectionName;
            parms.apiOptions = apiOptions;
            dynamic multipartResponseResult = null;
            try {
                var multipartResponseTask = SystemHelper.Instance.Value.GeHelper<Manager.TagCollectionManager>().GetStartDateTime(parms);
                multipartResponseResult = await multipartResponseTask;
                
                // The prefix checks ignore case, so a reply such as "$timeout..." also throws, and
                // the whole reply becomes the exception message.
                if (multipartResponseResult is string) {   // this will handle Exception or Timeout
                    if (multipartResponseResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new InvalidOperationException(multipartResponseResult);
                    } else if (multipartResponseResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new TimeoutException(multipartResponseResult);
                    }
                }
                
                // Any other string reply is returned unchanged.
                string responseString = multipartResponseResult;
                return responseString;
            } catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (multipartResponseResult is string)   {
                throw new InvalidOperationException(multipartResponseResult);
            }
        }

        public async Task<string[]> GetScreenedValue(string simulationName, string tagCollectionName, string[] tagNames, dynamic apiOptions) {
            DiagSupport.LastApiMethodMessage = "Scripting: GetScreenedValue";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic parms = new ExpandoObject();
            parms.simulationName = simulationName;
            parms.tagCollectionName = tagCollectionName;
            parms.tagNames = tagNames;
            parms.apiOptions = apiOptions;
            dynamic multipartResponseResult = null;
            try {
                var multipartResponseTask = SystemHelper.Instance.Value.GeHelper<Manager.TagCollectionManager>().GetScreenedValue(parms);
                multipartResponseResult = await multipartResponseTask;
                
                if (multipartResponseResult is string) {   // this will handle Exception or Timeout
                    if (multipartResponseResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new InvalidOperationException(multipartResponseResult);
                    } else if (multipartResponseResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new TimeoutException(multipartResponseResult);
                    }
                }
                
                string[] responseString;

                // A reply starting with "[" is parsed as JSON, so "[\"a\",\"b\"]" yields { "a",
                // "b" }.
                if (multipartResponseResult is string && multipartResponseResult.StartsWith("[", StringComparison.CurrentCultureIgnoreCase)) {  // JSON array
                    var items = (Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject((string)multipartResponseResult);
                    responseString = items.Select(d => (string)d).ToArray();
                } else {
                    // Sequences of strings, such as string[] or List<string>, are copied into a
                    // new array. A plain string that is not a JSON array cannot convert here and
                    // surfaces through the catch as InvalidOperationException.
                    responseString = ((IEnumerable<string>)multipartResponseResult).ToArray();
                }
                return responseString;
            } catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (multipartResponseResult is string)   {
                throw new InvalidOperationException(multipartResponseResult);
            }
        }
	}
}
