/*
 * Forwards two library-manager script commands, ChangeModelType and UploadFluidFromFile, to the
 * LibraryManager helper obtained from SystemHelper. Each method records its command name in
 * DiagSupport.LastApiMethodMessage and logs it. It then packs its arguments into an ExpandoObject
 * and awaits the helper with that bag. A string reply starting with "$EXCEPTION" or "$TIMEOUT"
 * becomes an InvalidOperationException or TimeoutException, and any other reply is converted to
 * bool when returned.
 */
using System;
using System.Threading.Tasks;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Export
{
    public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
    {
        public async Task<bool> ChangeModelType(string libName, string modelName, string subModelName, string modelType, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: ChangeModelType";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic oArgs = new System.Dynamic.ExpandoObject();
            oArgs.libName = libName;
            oArgs.modelName = modelName;
            oArgs.subModelName = subModelName;
            oArgs.modelType = modelType;
            // Zero means the timeout was not given, so ChangeModelType(..., 0) sends
            // ApiOptions.Timeout, while ChangeModelType(..., 30) sends 30.
            oArgs.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic oResult = null;
            try
            {
                oResult = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().ChangeModelType(oArgs);
                if (oResult is string)
                {
                    // Markers are matched as prefixes, ignoring case under the current culture,
                    // and "$EXCEPTION" is tested first; a string starting with neither marker
                    // falls through.
                    if (((string)oResult).StartsWith("$EXCEPTION",StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(oResult);
                    }
                    else if (((string)oResult).StartsWith("$TIMEOUT",StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(oResult);
                    }
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                // Only a binder failure inside the try reaches here. With a string reply held, its
                // text becomes the exception message; otherwise the original binder exception is
                // rethrown unchanged.
                if (oResult is string)
                {
                    throw new InvalidOperationException(oResult);
                }
                else
                {
                    throw;
                }
            }
            // The return sits outside the try, so a failed dynamic conversion of the reply to bool
            // here is not caught above and surfaces as a RuntimeBinderException.
            return oResult;
        }

        public async Task<bool> UploadFluidFromFile(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object timeOut = null)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: UploadFluidFromFile";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic oArgs = new System.Dynamic.ExpandoObject();
            oArgs.libName = libName;
            oArgs.fluidName = fluidName;
            oArgs.propertyName = propertyName;
            oArgs.componentName = componentName;
            oArgs.attributes = attributes;
            // Only null is replaced by the configured timeout. A boxed 0 is sent as 0, unlike in
            // ChangeModelType, where 0 selects the default.
            oArgs.timeOut = timeOut ?? SystemHelper.Instance.Value.ApiOptions.Timeout;
            dynamic oResult = null;
            try
            {
                oResult = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UploadFluidFromFile(oArgs);
                if (oResult is string)
                {
                    if (((string)oResult).StartsWith("$EXCEPTION",StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(oResult);
                    }
                    else if (((string)oResult).StartsWith("$TIMEOUT",StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(oResult);
                    }
                }
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                if (oResult is string)
                {
                    throw new InvalidOperationException(oResult);
                }
                else
                {
                    throw;
                }
            }
            return oResult;
        }

    }
}
