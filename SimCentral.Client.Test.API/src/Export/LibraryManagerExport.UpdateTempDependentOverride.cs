/*
 * Packs the call's arguments into a dynamic options object, forwards them to the LibraryManager
 * helper and returns its result as a bool. String results carrying an "$EXCEPTION" or "$TIMEOUT"
 * prefix are raised as InvalidOperationException or TimeoutException.
 */
namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.Threading.Tasks;
    using System.Dynamic;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Client.DataServices.Core;
    using SimCentral.Client.Test.API.Manager;
    using SimCentral.Client.Test.Script;
    using SimCentral.Scripting.Interface;

    public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
    {
        public async Task<bool> UpdateTempDependentOverride(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object[] attributeValues, object timeOut)
        {
            // The shared last-API message is set before logging, so it names this call.
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateTempDependentOverride";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            // The helper reads these values as dynamic members with the parameter names.
            dynamic apiOptions = new ExpandoObject();
            apiOptions.libName = libName;
            apiOptions.fluidName = fluidName;
            apiOptions.propertyName = propertyName;
            apiOptions.componentName = componentName;
            apiOptions.attributes = attributes;
            apiOptions.attributeValues = attributeValues;
            apiOptions.timeOut = timeOut;
            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<LibraryManager>().UpdateTempDependentOverride(apiOptions);
                if (result is string)
                {
                    // Both prefix checks ignore case under the current culture.
                    if (result.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(result);
                    if (result.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(result);
                }
                // The dynamic result is converted to bool at run time, so any other string fails
                // here with RuntimeBinderException.
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                // That string becomes the exception message.
                throw new InvalidOperationException(result);
            }
        }
    }
}
