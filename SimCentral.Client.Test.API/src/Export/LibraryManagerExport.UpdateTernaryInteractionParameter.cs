/*
 * Forwards a ternary interaction parameter update from the scripting API to the library manager
 * helper. It packs the arguments into a dynamic object, logs the call and turns string error
 * markers in the reply into exceptions.
 */
namespace SimCentral.Client.Test.API.Export
{
    using Ixvoto.Common.ExceptionHandling;
    using Ixvoto.Utilities.Data;
    using Ixvoto.Utilities.Logging;
    using Newtonsoft.Json.Linq;
    using SimCentral.Client.Test.API.ScriptProxy;
    using SimCentral.Scripting.Interface;
    using System;
    using System.Dynamic;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
    {

        public async Task<object> UpdateTernaryInteractionParameter(string libName, string fluidName, string firstComponent, string secondComponent, string thirdComponent, object interactionParameterName, string methodName, object value, object apiOptions)
        {
            // Recording the message before the call lets diagnostics show which API method ran
            // last, even if the call below throws.
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateTernaryInteractionParameter";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // Property names set here are the keys the helper reads, so renaming one changes what
            // the helper receives.
            dynamic restParameters = new ExpandoObject();
            restParameters.libName = libName;
            restParameters.fluidName = fluidName;
            restParameters.firstComponent = firstComponent;
            restParameters.secondComponent = secondComponent;
            restParameters.thirdComponent = thirdComponent;
            restParameters.interactionParameterName = interactionParameterName;
            restParameters.methodName = methodName;
            restParameters.value = value;
            restParameters.apiOptions = apiOptions;

            object retObj = null;
            try
            {
                // Because restParameters is dynamic, this call and its await are bound at run
                // time, and retObj is set only once the await finishes.
                retObj = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateTernaryInteractionParameter(restParameters);
                string retStr = retObj as string;
                if (retStr != null)
                {
                    // A reply starting with "$EXCEPTION" in any case becomes an
                    // InvalidOperationException holding the whole string, and "$TIMEOUT" becomes a
                    // TimeoutException.
                    if (retStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(retStr);
                    if (retStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(retStr);
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (retObj is string)
            {
                // there was probably an exception thrown from the server, so ret is a string
                throw new InvalidOperationException((string)retObj);
            }
            // Other strings and non-string results are returned unchanged.
            return retObj;
        }
    }
}
