/*
 * Forwards a scripting call that sets a tag collection's start date-time to the
 * TagCollectionManager helper. It then turns string results marked as exception or timeout into
 * thrown exceptions and converts any other result to a bool.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Client.Test.API.Support;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Export
{
    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {
        #pragma warning disable 1998
        public async Task<bool> SetStartDateTime(string simulationName, string tagCollectionName, string startDateTime, dynamic apiOptions)
        {

            // Kept in shared state before the call, then logged.
            DiagSupport.LastApiMethodMessage = "Scripting: SetStartDateTime";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The helper receives all arguments as one ExpandoObject.
            dynamic apiParms = new ExpandoObject();
            apiParms.simulationName = simulationName;
            apiParms.tagCollectionName = tagCollectionName;
            apiParms.startDateTime = startDateTime;
            apiParms.apiOptions = apiOptions;

            dynamic result = null;

            try
            {
                // Casting to dynamic before awaiting resolves the awaited value's type at run
                // time.
                result = await ((dynamic)SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().SetStartDateTime(apiParms));

                var resultAsString = result as string;
                if (resultAsString != null)
                {
                    // Case is ignored, so "$exception" also matches; the whole string becomes the
                    // exception message.
                    if (resultAsString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(resultAsString);
                    if (resultAsString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(resultAsString);
                }

                // A non-bool result, such as any other string, throws RuntimeBinderException on
                // this dynamic conversion.
                bool returnResult = result;

                return returnResult;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // Rethrows an unmatched string result with that string as the message.
                throw new InvalidOperationException(result);
            }
        }

    }
}
