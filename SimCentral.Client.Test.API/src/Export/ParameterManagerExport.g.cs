using System;
using System.Dynamic;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using SimCentral.Client.Test.API.Manager;

namespace SimCentral.Client.Test.API.Export
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Exporter", "1")]
    public class ParameterManagerExport : SimCentral.Scripting.Interface.IParameterManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        public async Task<bool> UpdateParameterValue(string simulationName, string parameter, object value, object apiOptions = null) {
            Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: UpdateParameterValue";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic parameterManagerRequest = new ExpandoObject();
            parameterManagerRequest.simulationName = simulationName;
            parameterManagerRequest.parameter = parameter;
            parameterManagerRequest.value = value;
            parameterManagerRequest.apiOptions = apiOptions;
            dynamic returnValue = null;
            try {
                returnValue = await SystemHelper.Instance.Value.GeHelper<Manager.ParameterManager>().UpdateParameterValue(parameterManagerRequest);
                if (returnValue is string errorMessage) {
                    if (errorMessage.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new InvalidOperationException(errorMessage);
                    }
                    if (errorMessage.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new TimeoutException(errorMessage);
                    }
                }
                return returnValue;
            } catch (RuntimeBinderException) when (returnValue is string) {
                throw new InvalidOperationException(returnValue);
            }
        }

        public async Task<object> ReadParameterValue(string simulationName, string parameter, string unit = null, object apiOptions = null) {
            Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: ReadParameterValue";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic parameterManagerRequest = new ExpandoObject();
            parameterManagerRequest.simulationName = simulationName;
            parameterManagerRequest.parameter = parameter;
            parameterManagerRequest.unit = unit;
            parameterManagerRequest.apiOptions = apiOptions;
            dynamic returnValue = null;
            try {
                returnValue = await SystemHelper.Instance.Value.GeHelper<Manager.ParameterManager>().ReadParameterValue(parameterManagerRequest);
                if (returnValue is string errorMessage) {
                    if (errorMessage.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new InvalidOperationException(errorMessage);
                    }
                    if (errorMessage.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
                        throw new TimeoutException(errorMessage);
                    }
                }
                return returnValue;
            } catch (RuntimeBinderException) when (returnValue is string) {
                throw new InvalidOperationException(returnValue);
            }
        }
    }
}
