/*
 * Wraps two snapshot-manager calls for scripting. Each method records and logs its API name, then
 * packs its arguments into an ExpandoObject. It awaits the matching method on the SnapshotManager
 * helper and turns string replies starting with "$EXCEPTION" or "$TIMEOUT" into
 * InvalidOperationException or TimeoutException. Any other reply is cast to the declared return
 * type.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;

using Ixvoto.Utilities.Logging;

namespace SimCentral.Client.Test.API.Export
{
    public partial class SnapshotManagerExport : ISnapshotManager
    {
        public async Task<bool> SetSnapshotSpecialLoadOption(string option, bool enable)
        {
           DiagSupport.LastApiMethodMessage = "Scripting: SetSnapshotSpecialLoadOption";
           // The arguments travel as dynamic members named after the parameters, so the helper
           // call is bound at runtime.
           LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);       dynamic parms = new ExpandoObject();parms.option = option;parms.enable = enable;
         dynamic msg = null;
         try
         {
         msg = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().SetSnapshotSpecialLoadOption(parms);
         string areturn = msg as string;
         if (areturn != null)
         {
            // Prefix checks ignore case under the current culture; a string matching neither
            // prefix falls through to the bool cast.
            if (areturn.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) throw new InvalidOperationException(areturn);
            else if (areturn.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) throw new TimeoutException(areturn);
         } return (bool)msg; }
         catch (RuntimeBinderException) when (msg is string)
         {
            // A reply string that is not an error marker cannot be cast to bool, so the binder
            // failure is rethrown carrying that string.
            throw new InvalidOperationException(msg);
         }
        }
public async Task<string> Review(string simulationName, string snapshotName, string tolerance, int timeOut = 0)
        {
           DiagSupport.LastApiMethodMessage = "Scripting: Review";
           // A timeOut of 0 is replaced by ApiOptions.Timeout; any other value, including a
           // negative one, is passed on unchanged.
           LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);       dynamic parms = new ExpandoObject();parms.simulationName = simulationName;parms.snapshotName = snapshotName;parms.tolerance = tolerance;parms.timeOut = timeOut == default ? SystemHelper.Instance.Value.ApiOptions.Timeout: timeOut;

            dynamic msg = null;
            try
            {
            msg = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().Review(parms);
            string areturn = msg as string;
            if (areturn != null)
            {
                // Only these two prefixes raise exceptions; every other string is returned as the
                // review result.
                if  (areturn.StartsWith("$EXCEPTION",StringComparison.CurrentCultureIgnoreCase) ) throw new InvalidOperationException(areturn);
                else if (areturn.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) throw new TimeoutException(areturn);
            }            return (string)msg;        }
            catch (RuntimeBinderException) when (msg is string)
            {
                throw new InvalidOperationException(msg);
            }
        }
    }
}
