namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.CodeDom.Compiler;
    using System.Dynamic;
    using System.Threading.Tasks;

    using Ixvoto.Utilities.Logging;

    using Microsoft.CSharp.RuntimeBinder;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using SimCentral.Client.Test.API.Manager;
    using SimCentral.Scripting.Interface;

    [GeneratedCode("Exporter", "1")]
    public partial class SnapshotManagerExport : ISnapshotManager, IAutomationManager
    {
        public async Task<object> GetAllSnapshots(string simulationName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetAllSnapshots";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForGetAllSnapshots = new ExpandoObject();
            argsForGetAllSnapshots.simulationName = simulationName;
            argsForGetAllSnapshots.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            object response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().GetAllSnapshots(argsForGetAllSnapshots);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<string> CreateSnapshot(string simulationName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: CreateSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForCreateSnapshot = new ExpandoObject();
            argsForCreateSnapshot.simulationName = simulationName;
            argsForCreateSnapshot.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = SystemHelper.Instance.Value.GeHelper<SnapshotManager>().CreateSnapshot(argsForCreateSnapshot);
            dynamic returnValue = await response;
            string returnValueString = returnValue as string;

            if (returnValueString != null)
            {
                if (returnValueString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(returnValueString);
                }
                else if (returnValueString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(returnValueString);
                }
            }
            try
            {
                return (string)returnValue;
            }
            catch (RuntimeBinderException) when (returnValue is string)
            {
                throw new InvalidOperationException((string)returnValue);
            }
        }
        public async Task<bool> DeleteSnapshot(string simulationName, string snapshotName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: DeleteSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForDeleteSnapshot = new ExpandoObject();
            argsForDeleteSnapshot.simulationName = simulationName;
            argsForDeleteSnapshot.snapshotName = snapshotName;
            argsForDeleteSnapshot.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().DeleteSnapshot(argsForDeleteSnapshot);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> OverwriteSnapshot(string simulationName, string snapshotName, int timeOut = 0, bool includeHistory = false, bool allowCreate = false)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: OverwriteSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForOverwriteSnapshot = new ExpandoObject();
            argsForOverwriteSnapshot.simulationName = simulationName;
            argsForOverwriteSnapshot.snapshotName = snapshotName;
            argsForOverwriteSnapshot.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
            argsForOverwriteSnapshot.includeHistory = includeHistory;
            argsForOverwriteSnapshot.allowCreate = allowCreate;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().OverwriteSnapshot(argsForOverwriteSnapshot);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> ResetSnapshot(string simulationName, string snapshotName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: ResetSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForResetSnapshot = new ExpandoObject();
            argsForResetSnapshot.simulationName = simulationName;
            argsForResetSnapshot.snapshotName = snapshotName;
            argsForResetSnapshot.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().ResetSnapshot(argsForResetSnapshot);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> RevertSnapshot(string simulationName, string snapshotName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: RevertSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForRevertSnapshot = new ExpandoObject();
            argsForRevertSnapshot.simulationName = simulationName;
            argsForRevertSnapshot.snapshotName = snapshotName;
            argsForRevertSnapshot.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().RevertSnapshot(argsForRevertSnapshot);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> RevertInvariantsInSnapshot(string simulationName, string snapshotName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: RevertInvariantsInSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForRevertInvariantsInSnapshot = new ExpandoObject();
            argsForRevertInvariantsInSnapshot.simulationName = simulationName;
            argsForRevertInvariantsInSnapshot.snapshotName = snapshotName;
            argsForRevertInvariantsInSnapshot.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().RevertInvariantsInSnapshot(argsForRevertInvariantsInSnapshot);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> SpecialLoadRevert(string simulationName, string snapshotName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: SpecialLoadRevert";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForSpecialLoadRevert = new ExpandoObject();
            argsForSpecialLoadRevert.simulationName = simulationName;
            argsForSpecialLoadRevert.snapshotName = snapshotName;
            argsForSpecialLoadRevert.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().SpecialLoadRevert(argsForSpecialLoadRevert);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> RenameSnapshot(string simulationName, string snapshotName, string newName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: RenameSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForRenameSnapshot = new ExpandoObject();
            argsForRenameSnapshot.simulationName = simulationName;
            argsForRenameSnapshot.snapshotName = snapshotName;
            argsForRenameSnapshot.newName = newName;
            argsForRenameSnapshot.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().RenameSnapshot(argsForRenameSnapshot);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> UpdateSnapshotDescription(string simulationName, string snapshotName, string snapshotDescription, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateSnapshotDescription";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForUpdateSnapshotDescription = new ExpandoObject();
            argsForUpdateSnapshotDescription.simulationName = simulationName;
            argsForUpdateSnapshotDescription.snapshotName = snapshotName;
            argsForUpdateSnapshotDescription.snapshotDescription = snapshotDescription;
            argsForUpdateSnapshotDescription.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().UpdateSnapshotDescription(argsForUpdateSnapshotDescription);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> SetSnapshotSpecialLoadOption(string option, bool enable)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: SetSnapshotSpecialLoadOption";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForSetSnapshotSpecialLoadOption = new ExpandoObject();
            argsForSetSnapshotSpecialLoadOption.option = option;
            argsForSetSnapshotSpecialLoadOption.enable = enable;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().SetSnapshotSpecialLoadOption(argsForSetSnapshotSpecialLoadOption);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> GetSnapshotSpecialLoadOption(string option)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetSnapshotSpecialLoadOption";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForGetSnapshotSpecialLoadOption = new ExpandoObject();
            argsForGetSnapshotSpecialLoadOption.option = option;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().GetSnapshotSpecialLoadOption(argsForGetSnapshotSpecialLoadOption);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> FlushSnapshotHistory(string simulationName, string snapshotsForUpdate, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: FlushSnapshotHistory";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForFlushSnapshotHistory = new ExpandoObject();
            argsForFlushSnapshotHistory.simulationName = simulationName;
            argsForFlushSnapshotHistory.snapshotsForUpdate = snapshotsForUpdate;
            argsForFlushSnapshotHistory.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().FlushSnapshotHistory(argsForFlushSnapshotHistory);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<string> Review(string simulationName, string snapshotName, string tolerance, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: Review";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForReview = new ExpandoObject();
            argsForReview.simulationName = simulationName;
            argsForReview.snapshotName = snapshotName;
            argsForReview.tolerance = tolerance;
            argsForReview.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().Review(argsForReview);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
        public async Task<bool> CreateSnapshotWithHistory(string simulationName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: CreateSnapshotWithHistory";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic argsForCreateSnapshotWithHistory = new ExpandoObject();
            argsForCreateSnapshotWithHistory.simulationName = simulationName;
            argsForCreateSnapshotWithHistory.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().CreateSnapshotWithHistory(argsForCreateSnapshotWithHistory);
            string responseString = response as string;

            if (responseString != null)
            {
                if (responseString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(responseString);
                }
                else if (responseString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(responseString);
                }
            }
            return response;
        }
    }
}
