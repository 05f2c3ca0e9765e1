/*
 * Forwards a scripting request to update a tag collection to the TagCollectionManager helper and
 * turns string results into exceptions. Arguments are packed into a dynamic object, and only
 * boolean results are returned.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Test.API.Manager;

namespace SimCentral.Client.Test.API.Export
{
    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {
        public async Task<bool> UpdateTagCollection(
              string simulationName
            , string tagCollectionName
            , string providerName = ""
            , string serverName = ""
            , object apiOptions = null
            ) 
        {
            // Stored before logging so diagnostics show which scripting call ran last.
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateTagCollection";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            
            // One dynamic member per parameter, passed to the helper as a single argument.
            dynamic obj = new ExpandoObject();
            obj.simulationName = simulationName;
            obj.tagCollectionName = tagCollectionName;
            obj.providerName = providerName;
            obj.serverName = serverName;
            obj.apiOptions = apiOptions;

            // Declared outside the try so the catch filter can inspect it.
            dynamic retVal = null;
            
            try
            {
                // handle the invocation of the gateway call
                retVal = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().UpdateTagCollection(obj);

                // handle any return
                var s = retVal as string;
                // Non-string results skip the prefix checks.
                if (s != null)
                {
                    // Matching ignores case, and the exception message keeps the whole returned
                    // string.
                    if (s.StartsWith("$EXCEPTION",  StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(s);

                    if (s.StartsWith("$TIMEOUT",  StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(s);

                }
                
                // The dynamic value converts to bool at runtime, so any other string throws
                // RuntimeBinderException here.
                return retVal;
            }
            catch (RuntimeBinderException) when (retVal is string)
            {
                // Only binder failures on a string result are rewrapped with that string as the
                // message; other binder failures propagate.
                throw new InvalidOperationException(retVal);
            }
        }
    }
}
