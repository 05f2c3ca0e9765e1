/*
 * Forwards a tag-quality request from a script to the tag collection manager and turns its string
 * failure replies into exceptions. The arguments travel as one dynamic bag; a true or false reply
 * is returned, and string replies throw instead.
 */
using System;
using System.Threading.Tasks;
using System.Dynamic;
using System.CodeDom.Compiler;

namespace SimCentral.Client.Test.API.Export
{
    public partial class TagCollectionManagerExport : SimCentral.Scripting.Interface.ITagCollectionManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        public async Task<bool> SetTagQuality(string simulationName, string tagCollectionName, string tagMappingData, object apiOptions)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: SetTagQuality";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic exportRequest = new ExpandoObject();
            exportRequest.simulationName = simulationName;
            exportRequest.tagCollectionName = tagCollectionName;
            exportRequest.tagMappingData = tagMappingData;
            exportRequest.apiOptions = apiOptions;

            dynamic response = null;
            try
            {
                response = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetTagQuality(exportRequest);
                if (response is string responseString)
                {
                    // Both prefixes are matched ignoring case under the current culture, so a
                    // reply such as "$timeout: 30s" raises TimeoutException.
                    if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(responseString);
                    if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(responseString);
                }
                // The dynamic reply converts to bool only at run time; a plain string such as
                // "done" makes the binder throw, and the handler below rethrows it with that text,
                // while a non-string, non-bool reply lets the binder exception propagate.
                return response;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (response is string responseAsString)
            {
                throw new InvalidOperationException(responseAsString);
            }
        }
    }
}
