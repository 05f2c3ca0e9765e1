/*
 * Forwards tag screening and tag reading for a named simulation and tag collection to the
 * TagCollectionManager returned by SystemHelper, first recording and logging the method name. Each
 * method packs its three arguments into an ExpandoObject, awaits the manager, and turns a string
 * result beginning with "$EXCEPTION" or "$TIMEOUT" into a thrown exception. Any other result is
 * handed back to the caller.
 */
namespace SimCentral.Client.Test.API.Export {
  public partial class TagCollectionManagerExport : SimCentral.Scripting.Interface.ITagCollectionManager, SimCentral.Scripting.Interface.IAutomationManager {
    
    /// <summary>
    /// The awaited result is dynamic, so it is converted to bool only at run time when it is
    /// returned; a string that carries neither marker fails that conversion and is handled by the
    /// catch below.
    /// </summary>
    public async System.Threading.Tasks.Task<bool> ScreenTags(string simulationName, string tagCollectionName, object apiOptions) {
      // Log entry
      SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: ScreenTags";
      Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
      // Variable Assignment
      dynamic varargs = new System.Dynamic.ExpandoObject();
      varargs.simulationName = simulationName;
      varargs.tagCollectionName = tagCollectionName;
      varargs.apiOptions = apiOptions;
      // Call Manager
      dynamic result = null;
      try {
        result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().ScreenTags(varargs);
        // Result; Exception Handling
        string resultString = result as string;
        if (resultString != null) {
          // The prefix test ignores case under the current culture, so "$exception: ..." matches
          // as well as "$EXCEPTION: ...".
          if (resultString.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase)) {
            throw new System.InvalidOperationException(resultString);
          }
          if (resultString.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase)) {
            throw new System.TimeoutException(resultString);
          }
        }
        // Result Out Parsing; Setting
        // Result
        return result;
      } catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) {
        // The filter lets this run only once result holds a string, so the manager's text becomes
        // the exception message instead of a binder error.
        throw new System.InvalidOperationException(result);
      }
    }
    
    /// <summary>
    /// The return type is object, so any unflagged result, including a plain string, is returned as
    /// it is.
    /// </summary>
    public async System.Threading.Tasks.Task<object> ReadTags(string simulationName, string tagCollectionName, object apiOptions) {
      // Log entry
      SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: ReadTags";
      Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
      // Variable Assignment
      dynamic varargs = new System.Dynamic.ExpandoObject();
      varargs.simulationName = simulationName;
      varargs.tagCollectionName = tagCollectionName;
      varargs.apiOptions = apiOptions;
      // Call Manager
      dynamic result = null;
      try {
        result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().ReadTags(varargs);
        // Result; Exception Handling
        string resultString = result as string;
        if (resultString != null) {
          if (resultString.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase)) {
            throw new System.InvalidOperationException(resultString);
          }
          if (resultString.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase)) {
            throw new System.TimeoutException(resultString);
          }
        }
        // Result Out Parsing; Setting
        // Result
        return result;
      } catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) {
        // Other binder errors, raised while result is still null, are not caught here and pass
        // through unchanged.
        throw new System.InvalidOperationException(result);
      }
    }
  }
}
