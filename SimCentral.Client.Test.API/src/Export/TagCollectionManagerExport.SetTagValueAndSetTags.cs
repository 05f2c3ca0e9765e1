/*
 * Passes script calls that set one tag value or a set of tags on to the tag collection manager.
 * Each method records its name in DiagSupport.LastApiMethodMessage, logs it, packs its arguments
 * into an ExpandoObject and awaits the manager. String replies are then mapped: a "$EXCEPTION"
 * prefix becomes InvalidOperationException, a "$TIMEOUT" prefix becomes TimeoutException, and any
 * other string fails the bool conversion and is rethrown as InvalidOperationException carrying its
 * text.
 */
namespace SimCentral.Client.Test.API.Export

{
    using System;
    using System.Dynamic;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.Logging;
    using Newtonsoft.Json;
    using NextGenServices.Common;
    using NextGenServices.Common.TypeSupport;
    using NextGenServices.Scripting.Interface;
    using SimCentral.Client.Test.API.Manager;
    using SimCentral.Client.Utilities;
    using SimCentral.Client.Utilities.ErrorSupport;
    using SimCentral.Scripting.Interface;
    using SimCentral.Scripting.Proxy;

    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {

        public async Task<bool> SetTagValue(
            string simulationName,
            string tagCollectionName,
            string tagMappingData,
            dynamic apiOptions)
        {
            // Set ahead of the call so that a failure inside the manager is diagnosed against this
            // method.
            DiagSupport.LastApiMethodMessage = "Scripting: SetTagValue";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The manager reads this bag by member name, so the names must stay exactly as
            // written.
            dynamic opts = new ExpandoObject();
            opts.simulationName = simulationName;
            opts.tagCollectionName = tagCollectionName;
            opts.tagMappingData = tagMappingData;

            opts.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().SetTagValue(opts);

                // Check for a string "error".
                if (result is string)
                {
                    // The cast is needed because result is dynamic; the prefix test ignores case,
                    // so "$exception..." also throws.
                    if (((string)result).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException((string)result);
                    }
                    if (((string)result).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException((string)result);
                    }
                }
                // A bool reply passes straight through; a string without either prefix cannot
                // convert to bool and lands in the handler below.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
        }

        public async Task<bool> SetTags(
            string simulationName,
            string tagCollectionName,
            dynamic apiOptions)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: SetTags";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic opts = new ExpandoObject();
            opts.simulationName = simulationName;
            // Unlike SetTagValue, this bag carries no tagMappingData: only simulationName,
            // tagCollectionName and apiOptions reach the manager.
            opts.tagCollectionName = tagCollectionName;

            opts.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().SetTags(opts);

                // Check for a string "error".
                if (result is string)
                {
                    if (((string)result).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException((string)result);
                    }
                    if (((string)result).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException((string)result);
                    }
                }
                // The same run-time bool conversion as in SetTagValue applies here; a reply that
                // is neither a string nor a bool is not caught, so its binder exception reaches
                // the caller.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
        }

    }
}
