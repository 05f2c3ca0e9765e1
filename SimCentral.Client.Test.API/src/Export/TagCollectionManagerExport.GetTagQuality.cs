/*
 * Sends a tag-quality request for the named tags of a tag collection to the scripting-side tag
 * collection manager and returns the reply as a string array. The arguments are packed into one
 * dynamic object. A string reply beginning with "$EXCEPTION" or "$TIMEOUT" is thrown as an
 * exception, a string beginning with "[" is parsed as a JSON array, and any other reply is cast to
 * a sequence of strings.
 */
namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.Logging;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using SimCentral.Client.Test.API.Manager;
    using SimCentral.Scripting.Interface;

    /// <summary />
    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {
        async public Task<string[]> GetTagQuality(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetTagQuality";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic expandoObject = new ExpandoObject();
            expandoObject.simulationName = simulationName;
            expandoObject.tagCollectionName = tagCollectionName;
            expandoObject.tagNames = tagNames;
            expandoObject.apiOptions = apiOptions;
            // Declared outside the try so the catch filter can inspect whatever reply arrived.
            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().GetTagQuality(expandoObject);
                string text = result as string;
                if (text != null)
                {
                    // Prefix checks ignore case, and the whole reply becomes the exception
                    // message.
                    if (text.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(text);
                    }
                    if (text.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(text);
                    }
                }
                if ((text != null) && text.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Each array element is cast to a string, so a reply of ["Good","Bad"] yields
                    // {"Good","Bad"}.
                    JArray jArray = (JArray)JsonConvert.DeserializeObject(text);
                    Func<JToken, string> selector = (JToken d) => (string)d;
                    return jArray.Select(selector).ToArray();
                }
                else
                {
                    return ((IEnumerable<string>)result).ToArray();
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                // Reached when a plain string reply without a "[" prefix cannot be cast to a
                // string sequence, so that string becomes the error message.
                throw new InvalidOperationException(result);
            }
        }
    }
}
