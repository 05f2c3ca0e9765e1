/*
 * Forwards two scripting calls to a SnapshotManager obtained from the SystemHelper singleton,
 * packing their arguments into an ExpandoObject. Each call first stores its name in
 * DiagSupport.LastApiMethodMessage and logs it, then awaits the manager's dynamic result. A string
 * result starting with "$EXCEPTION" or "$TIMEOUT" (any case) becomes an InvalidOperationException
 * or TimeoutException. Any other string fails the runtime conversion to bool and is rethrown as an
 * InvalidOperationException carrying that text.
 */
namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.CodeDom.Compiler;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.Logging;
    using Microsoft.CSharp.RuntimeBinder;
    using SimCentral.Scripting.Interface;
    using SimCentral.Client.Test.API.Manager;

    /// <summary>
    /// API export for the API.
    /// </summary>
    public partial class SnapshotManagerExport : ISnapshotManager, IAutomationManager
    {
        /// <summary>
        /// Overwrites the snapshot.
        /// </summary>
        /// <param name="simulationName">Name of the simulation.</param>
        /// <param name="snapshotName">Name of the snapshot.</param>
        /// <param name="timeOut">The time out.</param>
        /// <param name="includeHistory">if set to <c>true</c> [include history].</param>
        /// <param name="allowCreate">if set to <c>true</c> [allow create].</param>
        /// <returns><c>true</c> if success, otherwise <c>false</c>.</returns>
        public async Task<bool> OverwriteSnapshot(string simulationName, string snapshotName, int timeOut = 0, bool includeHistory = true, bool allowCreate = false)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: OverwriteSnapshot";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // The member names set here are the keys the manager reads from the dynamic options,
            // so renaming one changes what is sent.
            dynamic optionsObj = new System.Dynamic.ExpandoObject();
            optionsObj.simulationName = simulationName;
            optionsObj.snapshotName = snapshotName;
            // Zero means "use the configured default": timeOut 0 sends ApiOptions.Timeout, while
            // timeOut 5000 sends 5000 unchanged.
            optionsObj.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
			optionsObj.includeHistory = includeHistory;
            optionsObj.allowCreate = allowCreate;

            // Declared outside the try so the catch filter can still inspect the result after the
            // conversion to bool fails.
            dynamic response = null;
            try
            {
                response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().OverwriteSnapshot(optionsObj);
                if (response is string message)
                {
                    if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(message);
                    }
                    else if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(message);
                    }
                }

                // The dynamic value is converted to bool here, inside the try; a string such as
                // "failed" raises RuntimeBinderException, which the filter below turns into an
                // InvalidOperationException.
                return response;
            }
            catch (RuntimeBinderException) when (response is string)
            {
                // The binder exception is discarded so callers see the manager's own message text
                // instead.
                throw new InvalidOperationException(response);
            }
        }

        /// <summary>
        /// Gets the snapshot special load option.
        /// </summary>
        /// <param name="option">The option.</param>
        /// <returns><c>true</c> if successful.</returns>
        public async Task<bool> GetSnapshotSpecialLoadOption(string option)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: GetSnapshotSpecialLoadOption";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            // Only the option name is sent; the manager reads it as the "option" member.
            dynamic optionsObj = new System.Dynamic.ExpandoObject();
            optionsObj.option = option;

            dynamic response = null;
            try
            {
                // Same error protocol as OverwriteSnapshot: prefixed strings are failures,
                // anything else must convert to bool.
                response = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().GetSnapshotSpecialLoadOption(optionsObj);
                if (response is string message)
                {
                    if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new InvalidOperationException(message);
                    }
                    else if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        throw new TimeoutException(message);
                    }
                }

                // A string without either prefix fails the bool conversion here and reaches the
                // catch below.
                return response;
            }
            catch (RuntimeBinderException) when (response is string)
            {
                throw new InvalidOperationException(response);
            }
        }
    }
}
