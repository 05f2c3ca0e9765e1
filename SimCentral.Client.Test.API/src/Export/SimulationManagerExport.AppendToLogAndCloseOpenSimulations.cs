namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Threading.Tasks;
    using SimCentral.Scripting.Interface;
    using SimCentral.Client.Test.API.Manager;
    using Ixvoto.Utilities.Logging;

    [GeneratedCode("Exporter", "1")]
    public partial class SimulationManagerExport : ISimulationManager, IAutomationManager
    {
        public bool AppendToLog(string simulationName, string logName, string message, bool resetLog, object apiOptions)
        {
            DiagSupport.LastApiMethodMessage = @"Scripting: AppendToLog";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic options = new System.Dynamic.ExpandoObject();
            options.simulationName = simulationName;
            options.logName = logName;
            options.message = message;
            options.resetLog = resetLog;

            options.apiOptions = apiOptions;

            object result = null;
            try
            {
                result = SystemHelper.Instance.Value.GeHelper<SimulationManager>().AppendToLog(options).GetAwaiter().GetResult();
                if (result is string strResult)
                {
                    if (strResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(strResult); // Only really expect an exception
                    }
                    if (strResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(strResult);
                    }
                }

                return (bool)(dynamic)result; // Calling this automatically converts the return correctly

            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                if (result is string)
                {
                    throw new InvalidOperationException(result as string);
                }

                throw;
            }

        }

        public async Task<bool> AppendToLogAsync(string simulationName, string logName, string message, bool resetLog, object apiOptions)
        {
            DiagSupport.LastApiMethodMessage = @"Scripting: AppendToLog";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic options = new System.Dynamic.ExpandoObject();
            options.simulationName = simulationName;
            options.logName = logName;
            options.message = message;
            options.resetLog = resetLog;

            options.apiOptions = apiOptions;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().AppendToLog(options);
                if (result is string strResult)
                {
                    if (strResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(strResult); // Only really expect an exception
                    }
                    if (strResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(strResult);
                    }
                }

                return result; // Calling this automatically converts the return correctly

            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                if (result is string)
                {
                    throw new InvalidOperationException(result as string);
                }

                throw;
            }

        }

        public object CloseOpenSimulations(int timeOut)
        {
            DiagSupport.LastApiMethodMessage = @"Scripting: CloseOpenSimulations";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic options = new System.Dynamic.ExpandoObject();
            options.timeOut = (timeOut == default) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;


            object result = null;
            try
            {
                result = SystemHelper.Instance.Value.GeHelper<SimulationManager>().CloseOpenSimulations(options).GetAwaiter().GetResult();
                if (result is string strResult)
                {
                    if (strResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(strResult); // Only really expect an exception
                    }
                    if (strResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(strResult);
                    }
                }

                return result; // Calling this automatically converts the return correctly

            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                if (result is string)
                {
                    throw new InvalidOperationException(result as string);
                }

                throw;
            }

        }

        public async Task<object> CloseOpenSimulationsAsync(int timeOut)
        {
            DiagSupport.LastApiMethodMessage = @"Scripting: CloseOpenSimulations";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic options = new System.Dynamic.ExpandoObject();
            options.timeOut = (timeOut == default) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;


            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().CloseOpenSimulations(options);
                if (result is string strResult)
                {
                    if (strResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(strResult); // Only really expect an exception
                    }
                    if (strResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(strResult);
                    }
                }

                return result; // Calling this automatically converts the return correctly

            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
            {
                if (result is string)
                {
                    throw new InvalidOperationException(result as string);
                }

                throw;
            }

        }

    }


}
