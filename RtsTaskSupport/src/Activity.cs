/*
 * Opens a simulation by name through a dynamic simulation manager and, if that simulation is
 * missing, imports it from a file and checks the imported name. The public synchronous call blocks
 * on this async chain. Field values are forwarded as text to the client updater.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using RtsTaskCommon;

namespace RtsTaskSupport
{
public class Activity
{
  private readonly CommonContext ctx;
  private readonly string       sequenceName;
  private readonly ClientUpdater clientUpdater;

  public Activity(CommonContext ctx, string sequenceName, ClientUpdater clientUpdater)
  {
    this.ctx      = ctx;
    this.sequenceName = sequenceName;
    this.clientUpdater = clientUpdater;
  }

  public string OpenImportSimulation(dynamic sm, string simName, string simFilename)
  {
    Task<string> task = OpenImportSimulationAsync(sm, simName, simFilename);
    // Result blocks the calling thread until the chain completes, and any exception from it
    // arrives wrapped in an AggregateException.
    return task.Result;
  }
  private async Task<string> OpenImportSimulationAsync(dynamic sm, string simName, string simFilename)
  {
    bool result = await OpenSimulation(sm, simName);
    if(result)
      return simName;
    else 
    {
      string res = await ImportSimulation(sm, simFilename);
      // The comparison ignores case, so an import returning "plant" for the name "Plant" passes,
      // while an empty result from a missing file throws.
      if(!res.Equals(simName, StringComparison.OrdinalIgnoreCase))
        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "simulation '{0}' unexpected when import '{1}'", res, simName));
      return res;
    }
  }
  private async Task<string> Import(dynamic sm, string simFilename)
  {
    ctx.Log.Information("Importing simulation: {0}", simFilename); 

    string res = await ImportSimulation(sm, simFilename);
    if(string.IsNullOrEmpty(res))
    {
      ctx.Log.Information("Unable to open simulation {0}", simFilename); 
      return string.Empty;
    }
    return res;
  }
  private static async Task<bool> OpenSimulation(dynamic sm, string simName)
  {
     try
     {
        // Only an InvalidOperationException whose message contains the missing-simulation text
        // becomes false; other errors propagate.
        bool simNamed = await sm.OpenSimulation(simName);
        return simNamed;
     }
     catch (System.InvalidOperationException e) when(e.Message.Contains("simulation doesn't exists"))
     {
        return false;
     }
  }
  private static async Task<string> ImportSimulation(dynamic sm, string simName)
  {
    try
    {
        // The same message filter turns a missing simulation into an empty name.
        string res = await sm.ImportSim(simName);

        return res;
    }
    catch (System.InvalidOperationException e) when(e.Message.Contains("simulation doesn't exists"))
    {
        return string.Empty;
    }
  }

  public void SetFieldValue(string fieldName, dynamic fieldValue)
  {
     // Because fieldValue is dynamic, ToString binds at run time, and a null value fails here.
     clientUpdater.UpdateCustomField(fieldName, fieldValue.ToString());
  }

}
}
