/*
 * Adds a named, typed parameter with a value to a model in a library. It packs the arguments into
 * a dynamic ExpandoObject and awaits the AddParameter call on the LibraryManager helper taken from
 * SystemHelper. The call is recorded in DiagSupport and logged first, and '$'-prefixed string
 * replies are turned into exceptions.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using Microsoft.CSharp.RuntimeBinder;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Export
{
    public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
    {
        public async Task<bool> AddParameter(string libName, string modelName, string parameterName,
            string parameterType, string parameterValue, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: AddParameter";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic expando = new ExpandoObject();
            expando.libName = libName;
            expando.modelName = modelName;
            expando.parameterName = parameterName;
            expando.parameterType = parameterType;
            expando.parameterValue = parameterValue;
            // A timeout of zero means the configured ApiOptions.Timeout is used, while 5000 is
            // passed on as 5000.
            expando.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic ret = null;
            try
            {
                ret = await SystemHelper.Instance.Value.GeHelper<LibraryManager>()
                    .AddParameter(expando);

                // Some faults are not indicated by dynamic object properties, but via a returned string starting with '$'.
                string message = ret as string;
                if (message != null)
                {
                    if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(message);
                    }
                    if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(message);
                    }
                }

                // The dynamic result is converted to bool at runtime, so a string reply without
                // either prefix fails here with RuntimeBinderException.
                return ret;
            }
            catch (RuntimeBinderException) when (ret is string)
            {
                // Passes that string reply on as the exception message.
                throw new InvalidOperationException(ret);
            }
        }
    }
}
