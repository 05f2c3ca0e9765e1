/*
 * Forwards a scripting request to update one model parameter in a library. It packs the arguments
 * into a dynamic object, awaits the library manager helper, and turns string replies that start
 * with "$EXCEPTION" or "$TIMEOUT" into thrown exceptions.
 */
using Ixvoto.Utilities.Logging;
using Microsoft.CSharp.RuntimeBinder;
using SimCentral.Scripting.Interface;
using System;
using System.Dynamic;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Export
{
    public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
    {
        public async System.Threading.Tasks.Task<bool> UpdateParameter(string libName, string modelName, string parameterName, string parameterValue, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateParameter";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic param = new ExpandoObject();
            param.libName = (string)libName;
            param.modelName = (string)modelName;
            param.parameterName = (string)parameterName;
            param.parameterValue = (string)parameterValue;
            // A timeOut of 0 means the configured ApiOptions.Timeout is used; any other value,
            // such as 5000, is passed on unchanged.
            param.timeOut = (int?)(timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut);

            dynamic result = null;

            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateParameter(param);
                string message = result as string;
                if (message != null)
                {
                    // The prefix checks ignore case, so "$exception" also throws.
                    if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(message);
                    if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(message);
                }

                // The dynamic result is converted to bool at runtime, so a string reply without
                // either prefix fails here with a binder error.
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // That binder error is rethrown with the reply string as its message.
                throw new InvalidOperationException((string)result);
            }
        }
    }
}
