/*
 * Forwards two snapshot scripting calls, a special load-revert and a description update, to the
 * SnapshotManager helper from SystemHelper and turns its dynamic reply into a bool. Each method
 * stores its name in DiagSupport.LastApiMethodMessage and logs it, packs its arguments into an
 * ExpandoObject, then maps string replies tagged $EXCEPTION or $TIMEOUT to exceptions.
 */
#pragma warning disable

using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using SimCentral.Client.DataAndBrowse;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;
using SimCentral.UtilitiesClientRelated;
using Ixvoto.Utilities.Logging;
using System;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Export
{
  #region ===========================================================SnapshotManager

  public partial class SnapshotManagerExport : ISnapshotManager, IAutomationManager
  {
    async Task<bool> ISnapshotManager.SpecialLoadRevert(string simulationName, string snapshotName, int timeOut = 0)
    {
      DiagSupport.LastApiMethodMessage = "Scripting: " + "SpecialLoadRevert";
      LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

      dynamic parameters = new System.Dynamic.ExpandoObject();
      parameters.simulationName = simulationName;
      parameters.snapshotName = snapshotName;
      // A timeOut of 0 means the configured ApiOptions.Timeout is used; for example, timeOut 0
      // sends that default while timeOut 5000 sends 5000.
      parameters.timeOut = timeOut == 0 ? (int?)SystemHelper.Instance.Value.ApiOptions.Timeout: timeOut;
      dynamic jsonObject = null;
      try
      {
        jsonObject = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().SpecialLoadRevert(parameters);
        if (jsonObject is string s)
        {
          // The prefix checks ignore case, so a reply starting "$timeout" also raises
          // TimeoutException, with the whole reply as its message.
          if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
            throw (new InvalidOperationException(s));
          if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
            throw (new TimeoutException(s));
        }
        // The dynamic reply is converted to bool at runtime; any other string fails that
        // conversion with RuntimeBinderException, which the filter below turns into
        // InvalidOperationException carrying the string.
        return jsonObject;
      }
      catch (RuntimeBinderException) when (jsonObject is string)
      {
        throw new InvalidOperationException(jsonObject);
      }
    }


    async Task<bool> ISnapshotManager.UpdateSnapshotDescription(string simulationName, string snapshotName, string snapshotDescription, int timeOut = 0)
    {
      DiagSupport.LastApiMethodMessage = "Scripting: " + "UpdateSnapshotDescription";
      LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

      dynamic parameters = new System.Dynamic.ExpandoObject();
      parameters.simulationName = simulationName;
      parameters.snapshotName = snapshotName;
      parameters.snapshotDescription = snapshotDescription;
      // Same timeout defaulting and reply handling as SpecialLoadRevert above.
      parameters.timeOut = timeOut == 0 ? (int?)SystemHelper.Instance.Value.ApiOptions.Timeout: timeOut;
      dynamic jsonObject = null;
      try
      {
        jsonObject = await SystemHelper.Instance.Value.GeHelper<SnapshotManager>().UpdateSnapshotDescription(parameters);
        if (jsonObject is string s)
        {
          if (s.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
            throw (new InvalidOperationException(s));
          if (s.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
            throw (new TimeoutException(s));
        }
        return jsonObject;
      }
      catch (RuntimeBinderException) when (jsonObject is string)
      {
        // A binder failure on a reply that is not a string is not caught here and propagates
        // unchanged.
        throw new InvalidOperationException(jsonObject);
      }
    }


  }

  #endregion
}
