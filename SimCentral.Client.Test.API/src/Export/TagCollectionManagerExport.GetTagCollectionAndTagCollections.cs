/*
 * Exposes two scripting calls that fetch one named tag collection or all tag collections of a
 * simulation. Each records and logs its call name, packs its arguments into an ExpandoObject, and
 * awaits the matching TagCollectionManager method from SystemHelper. String results starting with
 * $EXCEPTION or $TIMEOUT become thrown exceptions; any other result is returned unchanged.
 */
using System;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Export
{
    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {
        public async Task<object> GetTagCollection(string simulationName, string tagCollectionName,
            object apiOptions)
        {
            // The next logged API call overwrites this message.
            DiagSupport.LastApiMethodMessage = "Scripting: GetTagCollection";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic apiParameters = new System.Dynamic.ExpandoObject();
            apiParameters.simulationName = simulationName;
            apiParameters.tagCollectionName = tagCollectionName;
            apiParameters.apiOptions = apiOptions;

            // r starts as null, so if the helper call fails before assigning it, the catch filter
            // below does not match.
            dynamic r = null;
            try
            {
                r = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().GetTagCollection(apiParameters);

                // The prefix test ignores case, so "$exception..." also throws, and the whole
                // string becomes the message.
                if (r is string && ((string)r).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    throw new InvalidOperationException(r);
                if (r is string && ((string)r).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    throw new TimeoutException(r);

                return r;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (r is string)
            {
                // A binder error while r holds a string is turned into an
                // InvalidOperationException carrying that string; any other binder error
                // propagates unchanged.
                throw new InvalidOperationException(r);
            }
        }

        public async Task<object> GetTagCollections(string simulationName, object apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetTagCollections";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic apiParameters = new System.Dynamic.ExpandoObject();
            apiParameters.simulationName = simulationName;
            apiParameters.apiOptions = apiOptions;

            dynamic r = null;
            try
            {
                r = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>()
                        .GetTagCollections(apiParameters);

                // The same result checks as GetTagCollection apply here.
                if (r is string && ((string)r).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    throw new InvalidOperationException(r);
                if (r is string && ((string)r).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    throw new TimeoutException(r);

                return r;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (r is string)
            {
                throw new InvalidOperationException(r);
            }
        }
    }
}
