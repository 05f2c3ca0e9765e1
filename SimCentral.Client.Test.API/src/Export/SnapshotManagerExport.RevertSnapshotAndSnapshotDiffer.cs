using NotNull = Ixvoto.Utilities.NotNullAttribute;
using System;
using System.CodeDom.Compiler;
using System.Dynamic;
using System.Threading.Tasks;
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Client.Test.API.Export
{
    // Generated onto SimCentral.Scripting.Interface.SnapshotManager class.
    [GeneratedCode("Exporter", "1")]
    public partial class SnapshotManagerExport : ISnapshotManager, IAutomationManager
    {
        public async Task<bool> RevertInvariantsInSnapshot(string simulationName, string snapshotName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: RevertInvariantsInSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic exporterDetails = new ExpandoObject();
            exporterDetails.simulationName = simulationName;
            exporterDetails.snapshotName = snapshotName;
            exporterDetails.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : (int?)timeOut;

            dynamic? result = await SystemHelper.Instance.Value.GeHelper<Manager.SnapshotManager>().RevertInvariantsInSnapshot(exporterDetails);

            string? msg = result as string;
            if (msg != null)
            {
                if (msg.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(msg);
                }
                else if (msg.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(msg);
                }
            }

            bool convertedResult;
            try
            {
                convertedResult = result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
            
            return convertedResult;
        }

        public async Task<bool> RevertSnapshot(string simulationName, string snapshotName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: RevertSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic exporterDetails = new ExpandoObject();
            exporterDetails.simulationName = simulationName;
            exporterDetails.snapshotName = snapshotName;
            exporterDetails.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : (int?)timeOut;

            dynamic? result = await SystemHelper.Instance.Value.GeHelper<Manager.SnapshotManager>().RevertSnapshot(exporterDetails);

            string? msg = result as string;
            if (msg != null)
            {
                if (msg.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(msg);
                }
                else if (msg.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(msg);
                }
            }

            bool convertedResult;
            try
            {
                convertedResult = result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }
            
            return convertedResult;
        }

        public async Task<string?> EstablishsSnapshotDiffer(string simulationName, string snapshotName, string? tolerance = null, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: EstablishsSnapshotDiffer";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic exporterDetails = new ExpandoObject();
            exporterDetails.simulationName = simulationName;
            exporterDetails.snapshotName = snapshotName;
            exporterDetails.tolerance = tolerance;
            exporterDetails.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : (int?)timeOut;

            dynamic? result = await SystemHelper.Instance.Value.GeHelper<Manager.SnapshotManager>().EstablishsSnapshotDiffer(exporterDetails);

            string? msg = result as string;
            if (msg != null)
            {
                if (msg.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(msg);
                }
                else if (msg.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(msg);
                }
            }

            string? convertedResult;
            try
            {
                convertedResult = result;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
            {
                throw new InvalidOperationException(result);
            }

            return convertedResult;
        }
    }
}
