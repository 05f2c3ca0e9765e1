/*
 * Forwards a scripting request to set last good values on a tag collection to the
 * TagCollectionManager helper, passing the arguments as one dynamic options object. It logs the
 * call first, turns string replies marked "$EXCEPTION" or "$TIMEOUT" into thrown exceptions, and
 * returns any other reply as a bool.
 */
using System;
using System.ComponentModel.Design;
using System.Dynamic;
using System.Threading.Tasks;
using System.IO.Compression;
using Ixvoto.Wrapper.Services.ISimProfileDataService.Model;


using SimCentral.Scripting.Interface;


namespace SimCentral.Client.Test.API.Export
{
    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {
        public async Task<bool> SetLastGoodValue(string simulationName, string tagCollectionName, string tagMappingData, dynamic apiOptions = null)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: SetLastGoodValue";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The helper reads these as named members of one ExpandoObject.
            dynamic options = new ExpandoObject();
            options.simulationName = simulationName;
            options.tagCollectionName = tagCollectionName;
            options.tagMappingData = tagMappingData;
            options.apiOptions = apiOptions;

            dynamic await_;
            string await_msg;

            await_ = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetLastGoodValue(options);
            // Non-string replies give null here, so they skip the marker checks.
            await_msg = await_ as string;
            if (await_msg != null)
            {
                if (await_msg.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(await_msg);
                }
                if (await_msg.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(await_msg);
                }
            }
            try
            {
                // The dynamic reply converts to bool here, and an unmarked string fails this
                // binding, which the catch rethrows with the string as its message.
                return await_;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (await_ is string)
            {
                throw new InvalidOperationException(await_);
            }
        }
    }
}
