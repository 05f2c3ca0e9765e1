namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.CodeDom.Compiler;
    using System.Dynamic;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.Logging;
    using Microsoft.CSharp.RuntimeBinder;
    using Newtonsoft.Json.Linq;
    using SimCentral.Client.Test.API.Manager;
    using SimCentral.Scripting.Interface;
    public partial class SnapshotManagerExport : ISnapshotManager, IAutomationManager
    {
        /// <summary>
        /// Fetch list of all snapshots currently in cache.
        /// </summary>
        /// <param name="timeOut">Time out, in seconds, if not specified using value from ISimSystem.Timeout</param>
        /// <exception cref="System.TimeoutException">Thrown when the API is unable to execute the method within the timeout</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when an error occurred in the SimCentral Server when executing the method.</exception>
        /// <returns>The response of type IDataResult</returns>
        async public Task<object> GetAllSnapshotsAsync(string simulationName, int timeOut)
        {
            // The message is kept for diagnostics before the call, so a failing request still
            // shows which method ran last.
            DiagSupport.LastApiMethodMessage = string.Format("Scripting: {0}", "GetAllSnapshots");
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic obj = new ExpandoObject();
            obj.simulationName = simulationName;
            // Zero means no timeout was given, so the configured API timeout is used. Any other
            // value, negative included, is passed through unchanged.
            obj.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().GetAllSnapshots(obj);
                // The manager reports server errors and timeouts as marker strings instead of
                // throwing, so they are mapped to exceptions here. The check is prefix-based and
                // ignores case.
                if (result is string)
                {
                    string resultAsString = result as string;
                    if (resultAsString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(resultAsString);
                    }
                    if (resultAsString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(resultAsString);
                    }
                }
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // The reply was a string but not a known error marker, so converting it to the
                // method's return type failed. The raw reply is passed on as the error text
                // instead.
                throw new InvalidOperationException(result);
            }
        }

        /// <summary>
        /// Flush snapshot history for specified simulation.
        /// </summary>
        /// <param name="timeOut">Time out, in seconds, if not specified using value from ISimSystem.Timeout</param>
        /// <exception cref="System.TimeoutException">Thrown when the API is unable to execute the method within the timeout</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when an error occurred in the SimCentral Server when executing the method.</exception>
        async public Task<bool> FlushSnapshotHistoryAsync(string simulationName, string snapshotsForUpdate, int timeOut)
        {
            DiagSupport.LastApiMethodMessage = string.Format("Scripting: {0}", "FlushSnapshotHistory");
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
            dynamic obj = new ExpandoObject();
            obj.simulationName = simulationName;
            obj.snapshotsForUpdate = snapshotsForUpdate;
            // Zero falls back to the configured API timeout; for example, 0 becomes
            // ApiOptions.Timeout and 30 stays 30.
            obj.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().FlushSnapshotHistory(obj);
                if (result is string)
                {
                    string resultAsString = result as string;
                    if (resultAsString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(resultAsString);
                    }
                    if (resultAsString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(resultAsString);
                    }
                }
                // A non-string reply is converted to bool at runtime. A string reply without a
                // marker cannot convert and lands in the catch below.
                return result;
            }
            catch (RuntimeBinderException) when (result is string)
            {
                // The reply was a string but not a known error marker, so converting it to bool
                // failed. The raw reply is passed on as the error text instead.
                throw new InvalidOperationException(result);
            }
        }
    }
}
