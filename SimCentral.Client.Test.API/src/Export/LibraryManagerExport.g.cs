#pragma warning disable
namespace SimCentral.Client.Test.API.Export
{
    [System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public partial class LibraryManagerExport : SimCentral.Scripting.Interface.ILibraryManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        public async System.Threading.Tasks.Task<bool> UpdateFluidFromAssay(string libName, string fluidName, string assayName, string cutSetName, int timeOut = 0)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: UpdateFluidFromAssay";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic apiOptions = new System.Dynamic.ExpandoObject();
            apiOptions.libName = libName;
            apiOptions.fluidName = fluidName;
            apiOptions.assayName = assayName;
            apiOptions.cutSetName = cutSetName;
            apiOptions.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            dynamic result = null;
            try
            {
                var response = (await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateFluidFromAssay(apiOptions))
                    ;

                if (response is string)
                {
                    string responseString = (string)response;
                    if (responseString.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(responseString);
                    }
                    if (responseString.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(responseString);
                    }
                }
                result = response;
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                throw new System.InvalidOperationException(result);
            }
        }
        public async System.Threading.Tasks.Task<object> SetSimulationParameterOverride(string libName, string fluidName, string parameterName, string parameterValue, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: SetSimulationParameterOverride";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic apiOptionsToSend = SystemHelper.Instance.Value.UpdateApiOptions(apiOptions);
            if(null != libName)
            {
                apiOptionsToSend.libName = libName;
            }
            if(null != fluidName)
            {
                apiOptionsToSend.fluidName = fluidName;
            }
            if(null != parameterName)
            {
                apiOptionsToSend.parameterName = parameterName;
            }
            if(null != parameterValue)
            {
                apiOptionsToSend.parameterValue = parameterValue;
            }
            dynamic result = null;
            try
            {
                var response = (await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().SetSimulationParameterOverride(apiOptionsToSend))
                    ;

                if (response is string)
                {
                    string responseString = (string)response;
                    if (responseString.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.InvalidOperationException(responseString);
                    }
                    if (responseString.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new System.TimeoutException(responseString);
                    }
                }
                result = response;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                throw new System.InvalidOperationException(result);
            }
            return result;
        }
    }
}
#pragma warning restore
