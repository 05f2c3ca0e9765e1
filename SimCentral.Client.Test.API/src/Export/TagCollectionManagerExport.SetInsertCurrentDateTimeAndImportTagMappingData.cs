/*
 * Two scripting-interface methods each pack their arguments into an ExpandoObject, pass it to the
 * TagCollectionManager helper from SystemHelper, await the dynamic result and convert it to bool.
 * A string reply starting with "$EXCEPTION" becomes an InvalidOperationException, and one starting
 * with "$TIMEOUT" becomes a TimeoutException; both checks ignore case under the current culture.
 * Any other string fails the bool conversion and is rethrown as an InvalidOperationException
 * carrying that text. Both methods record and log their name before calling the helper.
 */
namespace SimCentral.Client.Test.API.Export
{
  public partial class TagCollectionManagerExport : SimCentral.Scripting.Interface.ITagCollectionManager, SimCentral.Scripting.Interface.IAutomationManager
  {
    public async System.Threading.Tasks.Task<bool> SetInsertCurrentDateTime(
      string simulationName,
      string tagCollectionName,
      bool insertCurrentDateTime,
      dynamic apiOptions)
    {
      // Set before the helper call, so it names this method even when the call throws.
      SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: SetInsertCurrentDateTime";
      Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
      // The member names assigned here are the keys under which the helper receives the arguments.
      dynamic skipResult = new System.Dynamic.ExpandoObject();
      ((dynamic) skipResult).simulationName = simulationName;
      ((dynamic) skipResult).tagCollectionName = tagCollectionName;
      ((dynamic) skipResult).insertCurrentDateTime = insertCurrentDateTime;
      ((dynamic) skipResult).apiOptions = apiOptions;
      // Declared outside the try so the catch filter can inspect the awaited value.
      dynamic result = null;
      try
      {
        dynamic obj = SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().SetInsertCurrentDateTime(skipResult);
        result = await obj;
        if ((object) result is string str)
        {
          if (str.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
            throw new System.InvalidOperationException(str);
          if (str.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
            throw new System.TimeoutException(str);
        }
        // A dynamic conversion: a string that matched neither marker, for example "Not found",
        // throws a RuntimeBinderException here.
        bool flag = result;
        return flag;
      }
      catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
      {
        // Binder errors from a null or other non-string result do not match the filter and pass
        // through unchanged.
        throw new System.InvalidOperationException(result);
      }
    }

    public async System.Threading.Tasks.Task<bool> ImportTagMappingData(
      string simulationName,
      string tagCollectionName,
      string tagMappingData,
      dynamic apiOptions)
    {
      SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: ImportTagMappingData";
      Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
      dynamic skipResult = new System.Dynamic.ExpandoObject();
      ((dynamic) skipResult).simulationName = simulationName;
      ((dynamic) skipResult).tagCollectionName = tagCollectionName;
      ((dynamic) skipResult).tagMappingData = tagMappingData;
      ((dynamic) skipResult).apiOptions = apiOptions;
      dynamic result = null;
      try
      {
        // Same flow as SetInsertCurrentDateTime, with tagMappingData sent in place of the flag.
        dynamic obj = SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().ImportTagMappingData(skipResult);
        result = await obj;
        if ((object) result is string str)
        {
          if (str.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
            throw new System.InvalidOperationException(str);
          if (str.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
            throw new System.TimeoutException(str);
        }
        bool flag = result;
        return flag;
      }
      catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
      {
        throw new System.InvalidOperationException(result);
      }
    }
  }
}
