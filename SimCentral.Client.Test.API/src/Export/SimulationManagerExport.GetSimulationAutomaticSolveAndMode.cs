namespace SimCentral.Client.Test.API.Export
{
    using Manager;
    using Scripting.Interface;
    using System;
    using System.CodeDom.Compiler;
    using System.Threading.Tasks;

    /// <inheritdoc/>
    [GeneratedCode("Exporter", "1")]
    public partial class SimulationManagerExport : ISimulationManager, IAutomationManager
    {
        /// <inheritdoc/>
        public async Task<bool> GetSimulationAutomaticSolve(string simulationName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = $"Scripting: {nameof(GetSimulationAutomaticSolve)}";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic arguments = new System.Dynamic.ExpandoObject();
            arguments.simulationName = simulationName;
            arguments.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic result = null;

            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetSimulationAutomaticSolve(arguments);
                if (result is string message)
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

                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
        }

        /// <inheritdoc/>
        public async Task<string> GetSimulationMode(string simulationName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = $"Scripting: {nameof(GetSimulationMode)}";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic arguments = new System.Dynamic.ExpandoObject();
            arguments.simulationName = simulationName;
            arguments.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic result = null;

            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().GetSimulationMode(arguments);
                if (result is string message)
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

                return result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
        }
    }
}
