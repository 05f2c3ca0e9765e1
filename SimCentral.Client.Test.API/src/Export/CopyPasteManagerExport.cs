using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Scripting.Interface;
using ServiceProxy.SimSessionService;
using SimCentral.Client.Test.API.Manager;

namespace SimCentral.Client.Test.API.Export
{
    [GeneratedCode("Exporter", "1")]
    public class CopyPasteManagerExport: ICopyPasteManager, IAutomationManager
    {
        public async Task<string[]> Copy(string simulationName, string[] selectedModel, string[] selectedTrend, string[] selectedVariableReference, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: Copy";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic exporterParameters = new ExpandoObject();
            exporterParameters.simulationName = simulationName;
            exporterParameters.selectedModel = selectedModel;
            exporterParameters.selectedTrend = selectedTrend;
            exporterParameters.selectedVariableReference = selectedVariableReference;
            exporterParameters.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : (int?)timeOut;
            object resultAsObject = null;
            try
            {                  
                var exporterApiTask = SystemHelper.Instance.Value.GeHelper<CopyPasteManager>().Copy(exporterParameters);
                var resultOfApiCall = await exporterApiTask;
                resultAsObject = resultOfApiCall;
                var resultAsStr = resultAsObject as string;
                if (resultAsStr != null)
                {
                    if (resultAsStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(resultAsStr);
                    }
                    if (resultAsStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(resultAsStr);
                    }
                    if (resultAsStr.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var arrayForJson = (JArray)JsonConvert.DeserializeObject(resultAsStr);
                        return arrayForJson.Select(d => (string)d).ToArray();
                    }
                }

                return ((IEnumerable<string>)resultOfApiCall).ToArray();
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (resultAsObject is string)
            {
                // If we have hit this exception, then resultOfApiCall is not an IEnumerable - what was it?
                throw new InvalidOperationException(resultAsObject as string);
            }
        }
        public async Task<string[]> Paste(string simulationName, string flowsheetName, int itemCount, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: Paste";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic exporterParameters = new ExpandoObject();
            exporterParameters.simulationName = simulationName;
            exporterParameters.flowsheetName = flowsheetName;
            exporterParameters.itemCount = itemCount;
            exporterParameters.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : (int?)timeOut;
            object resultAsObject = null;
            try
            {                  
                var exporterApiTask = SystemHelper.Instance.Value.GeHelper<CopyPasteManager>().Paste(exporterParameters);
                var resultOfApiCall = await exporterApiTask;
                resultAsObject = resultOfApiCall;
                var resultAsStr = resultAsObject as string;
                if (resultAsStr != null)
                {
                    if (resultAsStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(resultAsStr);
                    }
                    if (resultAsStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(resultAsStr);
                    }
                    if (resultAsStr.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var arrayForJson = (JArray)JsonConvert.DeserializeObject(resultAsStr);
                        return arrayForJson.Select(d => (string)d).ToArray();
                    }
                }

                return ((IEnumerable<string>)resultOfApiCall).ToArray();
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (resultAsObject is string)
            {
                // If we have hit this exception, then resultOfApiCall is not an IEnumerable - what was it?
                throw new InvalidOperationException(resultAsObject as string);
            }
        }
        public async Task<bool> PasteRecords(string simulationName, string selectedSimObjectNames, string pastedValues, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: PasteRecords";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic exporterParameters = new ExpandoObject();
            exporterParameters.simulationName = simulationName;
            exporterParameters.selectedSimObjectNames = selectedSimObjectNames;
            exporterParameters.pastedValues = pastedValues;
            exporterParameters.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : (int?)timeOut;
            dynamic resultAsObject = null;
            try
            {                  
                var exporterApiTask = SystemHelper.Instance.Value.GeHelper<CopyPasteManager>().PasteRecords(exporterParameters);
                var resultOfApiCall = await exporterApiTask;
                resultAsObject = resultOfApiCall;
                var resultAsStr = resultAsObject as string;
                if (resultAsStr != null)
                {
                    if (resultAsStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(resultAsStr);
                    }
                    if (resultAsStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(resultAsStr);
                    }
                }

                return resultAsObject;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (resultAsObject is string)
            {
                throw new InvalidOperationException(resultAsObject as string);
            }
        }
        public async Task<object> CopyRecords(string simulationName, string selectedSimObjectNames, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: CopyRecords";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic exporterParameters = new ExpandoObject();
            exporterParameters.simulationName = simulationName;
            exporterParameters.selectedSimObjectNames = selectedSimObjectNames;
            exporterParameters.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : (int?)timeOut;
            object resultAsObject = null;
            try
            {                  
                var exporterApiTask = SystemHelper.Instance.Value.GeHelper<CopyPasteManager>().CopyRecords(exporterParameters);
                resultAsObject = await exporterApiTask;
                var resultAsStr = resultAsObject as string;
                if (resultAsStr != null)
                {
                    if (resultAsStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(resultAsStr);
                    }
                    if (resultAsStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(resultAsStr);
                    }
                }

                return resultAsObject;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (resultAsObject is string)
            {
                throw new InvalidOperationException(resultAsObject as string);
            }
        }
        public async Task<object> CopyRecordValues(string simulationName, string selectedSimObjectNames, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: CopyRecordValues";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic exporterParameters = new ExpandoObject();
            exporterParameters.simulationName = simulationName;
            exporterParameters.selectedSimObjectNames = selectedSimObjectNames;
            exporterParameters.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : (int?)timeOut;
            object resultAsObject = null;
            try
            {                  
                var exporterApiTask = SystemHelper.Instance.Value.GeHelper<CopyPasteManager>().CopyRecordValues(exporterParameters);
                resultAsObject = await exporterApiTask;
                var resultAsStr = resultAsObject as string;
                if (resultAsStr != null)
                {
                    if (resultAsStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(resultAsStr);
                    }
                    if (resultAsStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(resultAsStr);
                    }
                }

                return resultAsObject;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (resultAsObject is string)
            {
                throw new InvalidOperationException(resultAsObject as string);
            }
        }
    }
}
