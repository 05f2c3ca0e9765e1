/*
 * Fetches the last good values of named tags in a tag collection of a simulation through the
 * manager helper, and turns its reply into a string array. Text replies that begin with a marker
 * become exceptions, and JSON array text is parsed into strings.
 */
namespace SimCentral.Client.Test.API.Export
{
    using System = global::System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.CSharp.RuntimeBinder;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using NextGenScripting = global::SimCentral.Scripting.Interface;
    using manager = global::SimCentral.Client.Test.API.Manager;
    using LogUtilities = global::Ixvoto.Utilities.Logging.LogUtilities;


    /// <summary>
    /// Export object for <see cref="SimCentral.Scripting.Interface.ITagCollectionManager"/>
    /// </summary>
    public partial class TagCollectionManagerExport : global::SimCentral.Scripting.Interface.ITagCollectionManager, global::SimCentral.Scripting.Interface.IAutomationManager
    {
        public async Task<string[]> GetLastGoodValue(string simulationName, string tagCollectionName, string[] tagNames, dynamic apiOptions)
        {
            // Sets the shared diagnostic message before logging it, so it names this call.
            NextGenScripting.DiagSupport.LastApiMethodMessage = "Scripting: GetLastGoodValue";
            LogUtilities.DiagScripting.LogInfo(NextGenScripting.DiagSupport.LastApiMethodMessage);

            // The helper receives all parameters as members of a single dynamic object.
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.tagCollectionName = tagCollectionName;
            args.tagNames = tagNames;
            args.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<manager.TagCollectionManager>().GetLastGoodValue(args);
                string text = result as string;
                if (text != null)
                {
                    // Both marker checks ignore case and run before the JSON test, and the
                    // exception keeps the whole reply as its message.
                    if (text.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(text);
                    }
                    if (text.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(text);
                    }
                }

                if (text != null && text.StartsWith("[", System.StringComparison.CurrentCultureIgnoreCase))
                {
                    // For example, the reply ["a","b"] gives { "a", "b" }, with each element cast
                    // to string.
                    JArray values = (JArray)JsonConvert.DeserializeObject(text);
                    return values.Select(d => (string)d).ToArray();
                }

                // Non-string replies must convert to a sequence of strings.
                return ((IEnumerable<string>)result).ToArray();
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // Text that is neither a marker nor a JSON array fails the conversion above and
                // ends here.
                throw new System.InvalidOperationException(result);
            }
        }
    }
}
