/*
 * Forwards a request to set bad-quality options on a tag collection to the test
 * TagCollectionManager helper, and turns string error markers in its reply into exceptions. It
 * records and logs its name as the last API call, packs its four arguments into one dynamic
 * object, awaits the helper and returns the reply as a Boolean.
 */
namespace SimCentral.Client.Test.API.Export
{
    public partial class TagCollectionManagerExport : SimCentral.Scripting.Interface.ITagCollectionManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        public async System.Threading.Tasks.Task<System.Boolean> SetBadQualityOptions(System.String simulationName, System.String tagCollectionName, System.String tagMappingData, dynamic apiOptions)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: SetBadQualityOptions";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            // The arguments travel as an ExpandoObject, so the helper reads these member names
            // dynamically.
            dynamic parameters = new System.Dynamic.ExpandoObject();
            parameters.simulationName = simulationName;
            parameters.tagCollectionName = tagCollectionName;
            parameters.tagMappingData = tagMappingData;
            parameters.apiOptions = apiOptions;
            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetBadQualityOptions(parameters);
                System.String message = result as System.String;
                if (message != null)
                {
                    // The marker check ignores case, so a reply starting with "$exception" also
                    // becomes an InvalidOperationException carrying the whole text.
                    if (message.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(message);
                    }
                    if (message.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(message);
                    }
                }
                // Converting a dynamic string reply to Boolean throws RuntimeBinderException at
                // run time, which the filter below catches.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is System.String)
            {
                // Any other string reply, such as "not found", is rethrown as an
                // InvalidOperationException with that text.
                throw new System.InvalidOperationException(result);
            }
        }
    }
}
