namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.CodeDom.Compiler;
    using System.Dynamic;
    using System.Linq.Expressions;
    using System.Threading.Tasks;
    
    [GeneratedCodeAttribute("Exporter", "1")]
    public class ScenarioManagerExport : SimCentral.Scripting.Interface.IScenarioManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        public async Task<bool> RunScenario(string simulationName, string scenarioName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: RunScenario";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic helperParam = new ExpandoObject();
            helperParam.simulationName = simulationName;
            helperParam.scenarioName = scenarioName;
            helperParam.apiOptions = apiOptions;
            dynamic gsr = null;
            try
            {
                var task = SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ScenarioHelper>().RunScenario(helperParam);
                var result = await task;
                gsr = result;
                if (gsr is string)
                {
                    var message = gsr as string;
                    if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(message);
                    if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(message);
                }
                return gsr;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            when (gsr is string)
            {
                throw new InvalidOperationException(gsr);
            }
        }
        
        public async Task<bool> StopScenario(string simulationName, string scenarioName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: StopScenario";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic helperParam = new ExpandoObject();
            helperParam.simulationName = simulationName;
            helperParam.scenarioName = scenarioName;
            helperParam.apiOptions = apiOptions;
            dynamic gsr = null;
            try
            {
                var task = SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ScenarioHelper>().StopScenario(helperParam);
                var result = await task;
                gsr = result;
                if (gsr is string)
                {
                    var message = gsr as string;
                    if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(message);
                    if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(message);
                }
                return gsr;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            when (gsr is string)
            {
                throw new InvalidOperationException(gsr);
            }
        }
        
        public async Task<object> GetScenarios(string simulationName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetScenarios";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic helperParam = new ExpandoObject();
            helperParam.simulationName = simulationName;
            helperParam.apiOptions = apiOptions;
            dynamic gsr = null;
            try
            {
                var task = SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ScenarioHelper>().GetScenarios(helperParam);
                var result = await task;
                gsr = result;
                if (gsr is string)
                {
                    var message = gsr as string;
                    if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(message);
                    if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(message);
                }
                return gsr;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            when (gsr is string)
            {
                throw new InvalidOperationException(gsr);
            }
        }
        
        public async Task<object> GetScenarioStatus(string simulationName, string scenarioName, object apiOptions = null)
        {
            SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetScenarioStatus";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
            dynamic helperParam = new ExpandoObject();
            helperParam.simulationName = simulationName;
            helperParam.scenarioName = scenarioName;
            helperParam.apiOptions = apiOptions;
            dynamic gsr = null;
            try
            {
                var task = SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.ScenarioHelper>().GetScenarioStatus(helperParam);
                var result = await task;
                gsr = result;
                if (gsr is string)
                {
                    var message = gsr as string;
                    if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                        throw new InvalidOperationException(message);
                    if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(message);
                }
                return gsr;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            when (gsr is string)
            {
                throw new InvalidOperationException(gsr);
            }
        }
    }
}
