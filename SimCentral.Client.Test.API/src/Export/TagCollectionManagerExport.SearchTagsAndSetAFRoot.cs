/*
 * Implements two tag-collection scripting calls, search tags and set AF root, by forwarding them
 * to the client's TagCollectionManager helper. Each call first records its name as the last API
 * message and logs it. It then packs its arguments into one ExpandoObject and awaits the helper's
 * method of the same name through dynamic dispatch. A string result starting with "$EXCEPTION" or
 * "$TIMEOUT" is rethrown as an exception; any other result is returned to the script.
 */
namespace SimCentral.Client.Test.API.Export
{
    using System.CodeDom.Compiler;
    using System.Dynamic;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Client.Test.API.Manager;
    using Microsoft.CSharp.RuntimeBinder;
    using SimCentral.Scripting.Interface;
    using System;
    
    
    public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
    {
        
        async System.Threading.Tasks.Task<object> SimCentral.Scripting.Interface.ITagCollectionManager.SearchTags(string simulationName, string tagCollectionName, string contains, dynamic apiOptions)
        {
            string exceptionString = null;
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: SearchTags";
            LogUtilities.DiagScripting.LogInfo (SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            // The helper takes a single dynamic options object, so the property names set here
            // must match what it reads.
            dynamic dynamicApiOptions = new System.Dynamic.ExpandoObject();
            ((dynamic)dynamicApiOptions).simulationName = simulationName;
            ((dynamic)dynamicApiOptions).tagCollectionName = tagCollectionName;
            ((dynamic)dynamicApiOptions).contains = contains;
            ((dynamic)dynamicApiOptions).apiOptions = apiOptions;
            try
            {
                dynamic returnValue = await ((dynamic)(SystemHelper.Instance.Value.GeHelper<Client.Test.API.Manager.TagCollectionManager>())).SearchTags(((dynamic)dynamicApiOptions));
                // Only a string result can signal failure; for any other result type this gives
                // null and the checks below are skipped.
                exceptionString = returnValue as string;
                if (exceptionString != null)
                {
                    // The case-insensitive match means "$exception: ..." is also turned into an
                    // InvalidOperationException carrying the full string.
                    if (exceptionString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        {
                            throw new InvalidOperationException(exceptionString);
                        }
                    if (exceptionString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        {
                            throw new TimeoutException(exceptionString);
                        }
                }

                // Strings without either prefix, such as an ordinary message, are passed back
                // unchanged as the result.
                return returnValue;
            }
            catch(RuntimeBinderException) when (exceptionString is string)
            {
                // The filter only catches binder failures raised after the result was read as a
                // string; earlier binder errors propagate as they are.
                throw new InvalidOperationException(exceptionString);
            }            
        }
        
        async System.Threading.Tasks.Task<bool> SimCentral.Scripting.Interface.ITagCollectionManager.SetAFRoot(string simulationName, string tagCollectionName, string afRootPath, dynamic apiOptions)
        {
            string exceptionString = null;
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: SetAFRoot";
            LogUtilities.DiagScripting.LogInfo (SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic dynamicApiOptions = new System.Dynamic.ExpandoObject();
            ((dynamic)dynamicApiOptions).simulationName = simulationName;
            ((dynamic)dynamicApiOptions).tagCollectionName = tagCollectionName;
            ((dynamic)dynamicApiOptions).afRootPath = afRootPath;
            ((dynamic)dynamicApiOptions).apiOptions = apiOptions;
            try
            {
                dynamic returnValue = await ((dynamic)(SystemHelper.Instance.Value.GeHelper<Client.Test.API.Manager.TagCollectionManager>())).SetAFRoot(((dynamic)dynamicApiOptions));
                exceptionString = returnValue as string;
                if (exceptionString != null)
                {
                    if (exceptionString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        {
                            throw new InvalidOperationException(exceptionString);
                        }
                    if (exceptionString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        {
                            throw new TimeoutException(exceptionString);
                        }
                }

                // The dynamic result is converted to bool here; a string that has neither prefix
                // fails that conversion with a RuntimeBinderException, which is rethrown below as
                // an InvalidOperationException carrying that string.
                return returnValue;
            }
            catch(RuntimeBinderException) when (exceptionString is string)
            {
                throw new InvalidOperationException(exceptionString);
            }            
        }
    }
}
