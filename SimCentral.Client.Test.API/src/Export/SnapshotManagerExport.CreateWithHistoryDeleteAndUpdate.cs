/*
 * Forwards three snapshot operations (create with history, delete, update) for a named simulation
 * to the SnapshotManager helper obtained from SystemHelper, passing arguments as a dynamic
 * ExpandoObject whose member names the helper reads. Each method first records its name in
 * DiagSupport.LastApiMethodMessage, a shared value that the next API call overwrites, and logs it.
 * The helper's result is dynamic: a string starting with "$EXCEPTION" or "$TIMEOUT" is turned into
 * an exception, and any other value is converted to bool on return.
 */
using SimCentral.Scripting.Interface;
using Ixvoto.Utilities.Logging;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.CodeDom.Compiler;
using System.Dynamic;

namespace SimCentral.Client.Test.API.Export
{
    public partial class SnapshotManagerExport : ISnapshotManager, IAutomationManager
    {
        /// <summary>
        /// Explicit interface implementation, so it is callable only through an ISnapshotManager
        /// reference.
        /// </summary>
        async Task<bool> ISnapshotManager.CreateSnapshotWithHistory(string simulationName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: CreateSnapshotWithHistory";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic parms = new ExpandoObject();
            parms.simulationName = simulationName;
            // A timeOut of 0 selects the configured default, so passing 0 sends
            // ApiOptions.Timeout; passing 5000 sends 5000 unchanged.
            parms.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic result = null;
            try
            {
                // The call is bound at runtime because parms is dynamic, so the helper's return
                // type is only known once the result arrives.
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().CreateSnapshotWithHistory(parms);
                if( result is string )
                {
                    // Prefix match ignores case, so "$exception: ..." also throws; "$EXCEPTION" is
                    // checked before "$TIMEOUT".
                    if( ((string)result).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) )
                    {
                        throw new InvalidOperationException(result);
                    }
                    if( ((string)result).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) )
                    {
                        throw new TimeoutException(result);
                    }
                }
                // Converting the dynamic result to bool happens here at runtime; a string that
                // matched neither prefix cannot convert and raises RuntimeBinderException.
                return result;
            }
            catch( RuntimeBinderException ) when( result is string )
            {
                 // Reached when the helper returned an unrecognised string, so that text becomes
                 // the exception message instead of a binder error.
                 throw new InvalidOperationException(result);
            }
        }

        async Task<bool> ISnapshotManager.DeleteSnapshot(string simulationName, string snapshotName, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: DeleteSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic parms = new ExpandoObject();
            parms.simulationName = simulationName;
            parms.snapshotName = snapshotName;
            // Same default rule as CreateSnapshotWithHistory: 0 means ApiOptions.Timeout.
            parms.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic result = null;
            try
            {
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().DeleteSnapshot(parms);
                if( result is string )
                {
                    if( ((string)result).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) )
                    {
                        throw new InvalidOperationException(result);
                    }
                    if( ((string)result).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) )
                    {
                        throw new TimeoutException(result);
                    }
                }
                return result;
            }
            catch( RuntimeBinderException ) when( result is string )
            {
                 throw new InvalidOperationException(result);
            }
        }

        /// <summary>
        /// Unlike the other two methods, this is public and callable directly on
        /// SnapshotManagerExport.
        /// </summary>
        public async Task<bool> UpdateSnapshot(string simulationName, string snapshotsForUpdate, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic parms = new ExpandoObject();
            parms.simulationName = simulationName;
            parms.snapshotsForUpdate = snapshotsForUpdate;
            parms.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            dynamic result = null;
            try
            {
                // snapshotsForUpdate is passed through as a single string; any splitting or
                // parsing is left to the helper.
                result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SnapshotManager>().UpdateSnapshot(parms);
                if( result is string )
                {
                    if( ((string)result).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase) )
                    {
                        throw new InvalidOperationException(result);
                    }
                    if( ((string)result).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase) )
                    {
                        throw new TimeoutException(result);
                    }
                }
                return result;
            }
            catch( RuntimeBinderException ) when( result is string )
            {
                 // Same translation as above: a non-sentinel string result surfaces as
                 // InvalidOperationException carrying that string.
                 throw new InvalidOperationException(result);
            }
        }
    }
}
