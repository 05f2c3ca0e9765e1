/*
 * Exposes two scripting calls that each log their name, pack the simulation name and a timeout
 * into an ExpandoObject, and pass it to the SimulationManager helper obtained from SystemHelper. A
 * string reply beginning with "$EXCEPTION" or "$TIMEOUT" in any case becomes an
 * InvalidOperationException or a TimeoutException; any other reply is converted to bool at run
 * time. Both methods set DiagSupport.LastApiMethodMessage before logging, so that shared value
 * names the last method entered.
 */
namespace SimCentral.Client.Test.API.Export
{
  // Simulation Manager Export Definition
  public partial class SimulationManagerExport : SimCentral.Scripting.Interface.ISimulationManager, SimCentral.Scripting.Interface.IAutomationManager
  {
    public async System.Threading.Tasks.Task<bool> TriggerManualSolve(string simulationName, int timeOut = 0)
      {
        // The message is stored first because the log call on the next line reads it back from
        // this shared property.
        SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: TriggerManualSolve";
    
                Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
    dynamic parameters = new System.Dynamic.ExpandoObject();
            parameters.simulationName = simulationName;
            // A timeOut of 0 selects ApiOptions.Timeout; any other value, including a negative
            // one, is passed on as given.
            parameters.timeOut = timeOut == 0 ? SimCentral.Client.Test.API.SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
    
          dynamic result = await SimCentral.Client.Test.API.SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().TriggerManualSolve(parameters);
          if (result is string)
          {
            var stringResult = result as string;
            if (stringResult.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
              throw new System.InvalidOperationException(stringResult);
    
            if (stringResult.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
              throw new System.TimeoutException(stringResult);
          }
          // The dynamic result is converted to bool when returned; a reply that cannot convert,
          // such as an ordinary string, raises RuntimeBinderException at this point.
          try
          {
          return result;
          }
          catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
          {
            // A non-bool string reply is rethrown as InvalidOperationException carrying its text;
            // other failed conversions propagate unchanged.
            if (result is string)
              throw new System.InvalidOperationException(result);
            throw;
          }
        }
    /// <summary>
    /// Follows the same steps as TriggerManualSolve, but calls SolveSteadyStateDynamics on the
    /// helper.
    /// </summary>
    public async System.Threading.Tasks.Task<bool> SolveSteadyStateDynamics(string simulationName, int timeOut = 0)
      {
        SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: SolveSteadyStateDynamics";
    
                Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
    dynamic parameters = new System.Dynamic.ExpandoObject();
            parameters.simulationName = simulationName;
            parameters.timeOut = timeOut == 0 ? SimCentral.Client.Test.API.SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
    
          dynamic result = await SimCentral.Client.Test.API.SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.SimulationManager>().SolveSteadyStateDynamics(parameters);
          if (result is string)
          {
            var stringResult = result as string;
            if (stringResult.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
              throw new System.InvalidOperationException(stringResult);
    
            if (stringResult.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
              throw new System.TimeoutException(stringResult);
          }
          try
          {
          return result;
          }
          catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
          {
            if (result is string)
              throw new System.InvalidOperationException(result);
            throw;
          }
        }
  }
}
