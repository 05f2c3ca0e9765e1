/*
 * Exposes tag collection creation and deletion to scripting by forwarding each call to the
 * TagCollectionManager helper obtained through SystemHelper. Each method records and logs its call
 * name, packs its arguments into an ExpandoObject, awaits the helper and converts the dynamic
 * result to a bool. String results carry errors: a "$EXCEPTION" prefix becomes
 * InvalidOperationException and a "$TIMEOUT" prefix becomes TimeoutException.
 */
#pragma warning disable 1591

namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.Threading.Tasks;
    using System.Dynamic;
    using System.ComponentModel.Composition;
    using System.Runtime.CompilerServices;
    using System.CodeDom.Compiler;
    using Newtonsoft.Json;
    using Ixvoto.Utilities.Logging;
    
    using SimCentral.Scripting.Interface;
    
    using SimCentral.BaseTypes;
    using SimCentral.Client.Test.API.Manager;
    using SimCentral.BaseTypes.Scripting;
    
    using BaseType = System.Object;
    
    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager {

        public async Task<bool> CreateTagCollection(string simulationName, string tagCollectionName, string tagCollectionDescription, object apiOptions) {
            // Overwrites the shared DiagSupport message left by any earlier call, then logs it.
            DiagSupport.LastApiMethodMessage = "Scripting: CreateTagCollection";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The property names set here become the payload's member names, so renaming one
            // changes what the helper receives.
            dynamic apiRuntimeOption = new ExpandoObject();
            apiRuntimeOption.simulationName = simulationName;
            apiRuntimeOption.tagCollectionName = tagCollectionName;
            apiRuntimeOption.tagCollectionDescription = tagCollectionDescription;
            apiRuntimeOption.apiOptions = apiOptions;
            
            dynamic result = null;
            bool __retVal = false;
            try {
                result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().CreateTagCollection(apiRuntimeOption);
                var exceptionMessage = result as string;
                if (exceptionMessage != null) {
                    // Both prefix checks ignore case under the current culture, so "$timeout..."
                    // also matches; any other string falls through to the bool conversion below.
                    if (exceptionMessage.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new System.InvalidOperationException(exceptionMessage);
                    } else if (exceptionMessage.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new System.TimeoutException(exceptionMessage);
                    }
                }
    
                // Dynamic conversion to bool: a string without either prefix fails here with
                // RuntimeBinderException, which the filtered catch rethrows as
                // InvalidOperationException carrying that string; a null result also fails, but it
                // is not a string, so the binder exception propagates unchanged.
                __retVal = result;
            } catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) {
                throw new InvalidOperationException(result);
            }
            
            return __retVal;
        }
        
        public async Task<bool> DeleteTagCollection(string simulationName, string tagCollectionName, object apiOptions) {
            DiagSupport.LastApiMethodMessage = "Scripting: DeleteTagCollection";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // Unlike creation, no description is sent, so the payload has only three members.
            dynamic apiRuntimeOption = new ExpandoObject();
            apiRuntimeOption.simulationName = simulationName;
            apiRuntimeOption.tagCollectionName = tagCollectionName;
            apiRuntimeOption.apiOptions = apiOptions;
            
            dynamic result = null;
            bool __retVal = false;
            try {
                result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().DeleteTagCollection(apiRuntimeOption);
                var exceptionMessage = result as string;
                if (exceptionMessage != null) {
                    if (exceptionMessage.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new System.InvalidOperationException(exceptionMessage);
                    } else if (exceptionMessage.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new System.TimeoutException(exceptionMessage);
                    }
                }
    
                // Same conversion and error mapping as in CreateTagCollection.
                __retVal = result;
            } catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) {
                throw new InvalidOperationException(result);
            }
            
            return __retVal;
        }
        
    }
}
#pragma warning restore 1591
