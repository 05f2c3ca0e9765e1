using System;
using System.CodeDom.Compiler;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Export
{
    [GeneratedCode("Exporter", "1")]
    public class ModelManagerExport : IModelManager, IAutomationManager
    {
        public async Task<string> AddModel(string simulationName, string flowsheetName, string sourceModelName, object x, object y, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: AddModel";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.flowsheetName = flowsheetName;
            args.sourceModelName = sourceModelName;
            args.x = x;
            args.y = y;
            args.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic rawResult = null;
            try
            {

                rawResult = await SystemHelper.Instance.Value.GeHelper<ModelManager>().AddModel(args);

                string result;

                string s = rawResult as string;
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new InvalidOperationException(s);

                    if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new TimeoutException(s);
                }

                result = rawResult;
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (rawResult is string)
            {
                throw new InvalidOperationException((string)rawResult);
            }
        }

        public async Task<bool> RemoveModel(string simulationName, string sourceModelName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: RemoveModel";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.sourceModelName = sourceModelName;
            args.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic rawResult = null;
            try
            {

                rawResult = await SystemHelper.Instance.Value.GeHelper<ModelManager>().RemoveModel(args);

                bool result;

                string s = rawResult as string;
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new InvalidOperationException(s);

                    if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new TimeoutException(s);
                }

                result = rawResult;
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (rawResult is string)
            {
                throw new InvalidOperationException((string)rawResult);
            }
        }

        public async Task<bool> RenameModel(string simulationName, string modelName, string newName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: RenameModel";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.modelName = modelName;
            args.newName = newName;
            args.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic rawResult = null;
            try
            {

                rawResult = await SystemHelper.Instance.Value.GeHelper<ModelManager>().RenameModel(args);

                bool result;

                string s = rawResult as string;
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new InvalidOperationException(s);

                    if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new TimeoutException(s);
                }

                result = rawResult;
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (rawResult is string)
            {
                throw new InvalidOperationException((string)rawResult);
            }
        }

        public async Task<bool> ChangeModelType(string simulationName, string sourceModelName, string targetModelType, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: ChangeModelType";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.sourceModelName = sourceModelName;
            args.targetModelType = targetModelType;
            args.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic rawResult = null;
            try
            {

                rawResult = await SystemHelper.Instance.Value.GeHelper<ModelManager>().ChangeModelType(args);

                bool result;

                string s = rawResult as string;
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new InvalidOperationException(s);

                    if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new TimeoutException(s);
                }

                result = rawResult;
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (rawResult is string)
            {
                throw new InvalidOperationException((string)rawResult);
            }
        }

        public async Task<bool> ExtendModel(string simulationName, string modelName, string extensionModelType, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: ExtendModel";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.modelName = modelName;
            args.extensionModelType = extensionModelType;
            args.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic rawResult = null;
            try
            {

                rawResult = await SystemHelper.Instance.Value.GeHelper<ModelManager>().ExtendModel(args);

                bool result;

                string s = rawResult as string;
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new InvalidOperationException(s);

                    if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new TimeoutException(s);
                }

                result = rawResult;
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (rawResult is string)
            {
                throw new InvalidOperationException((string)rawResult);
            }
        }

        public async Task<bool[]> GetModelBadgeStatus(string simulationName, string modelName, object apiOptions = null)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetModelBadgeStatus";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.modelName = modelName;
            args.apiOptions = apiOptions;

            dynamic rawResult = null;
            try
            {

                rawResult = await SystemHelper.Instance.Value.GeHelper<ModelManager>().GetModelBadgeStatus(args);

                bool[] result;

                string s = rawResult as string;
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new InvalidOperationException(s);

                    if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new TimeoutException(s);
                }

                if (s != null && s.StartsWith("[", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    var jsonResults = (Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject(s);
                    result = jsonResults.Select(d => (bool)d).ToArray();
                }
                else
                {
                    result = ((System.Collections.Generic.IEnumerable<bool>)rawResult).ToArray();
                }

                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (rawResult is string)
            {
                throw new InvalidOperationException((string)rawResult);
            }
        }

        public async Task<object> GetModelErrorMessages(string simulationName, string modelName, object apiOptions = null)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetModelErrorMessages";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.modelName = modelName;
            args.apiOptions = apiOptions;

            dynamic rawResult = null;
            try
            {

                rawResult = await SystemHelper.Instance.Value.GeHelper<ModelManager>().GetModelErrorMessages(args);

                object result;

                string s = rawResult as string;
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new InvalidOperationException(s);

                    if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new TimeoutException(s);
                }

                result = rawResult;
                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (rawResult is string)
            {
                throw new InvalidOperationException((string)rawResult);
            }
        }

        public async Task<string[]> HideModel(string simulationName, string[] selectedModel, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: HideModel";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.selectedModel = selectedModel;
            args.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic rawResult = null;
            try
            {

                rawResult = await SystemHelper.Instance.Value.GeHelper<ModelManager>().HideModel(args);

                string[] result;

                string s = rawResult as string;
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new InvalidOperationException(s);

                    if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new TimeoutException(s);
                }

                if (s != null && s.StartsWith("[", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    var jsonResults = (Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject(s);
                    result = jsonResults.Select(d => (string)d).ToArray();
                }
                else
                {
                    result = ((System.Collections.Generic.IEnumerable<string>)rawResult).ToArray();
                }

                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (rawResult is string)
            {
                throw new InvalidOperationException((string)rawResult);
            }
        }

        public async Task<string[]> ShowModel(string simulationName, string[] selectedConnectors, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: ShowModel";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic args = new ExpandoObject();
            args.simulationName = simulationName;
            args.selectedConnectors = selectedConnectors;
            args.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic rawResult = null;
            try
            {

                rawResult = await SystemHelper.Instance.Value.GeHelper<ModelManager>().ShowModel(args);

                string[] result;

                string s = rawResult as string;
                if (s != null)
                {
                    if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new InvalidOperationException(s);

                    if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) == true)
                        throw new TimeoutException(s);
                }

                if (s != null && s.StartsWith("[", StringComparison.CurrentCultureIgnoreCase) == true)
                {
                    var jsonResults = (Newtonsoft.Json.Linq.JArray)JsonConvert.DeserializeObject(s);
                    result = jsonResults.Select(d => (string)d).ToArray();
                }
                else
                {
                    result = ((System.Collections.Generic.IEnumerable<string>)rawResult).ToArray();
                }

                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (rawResult is string)
            {
                throw new InvalidOperationException((string)rawResult);
            }
        }
    }
}
