/*
 * Binds the connections of a model and of every submodel it yields depth-first, skipping the root
 * itself when it is a flowsheet; the population entry point does this with the loading flag set.
 */
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
  public class ConnectionPopulator : IConnectionPopulator
  {
    
    public void PopulateVariableConnections(ModelBase flowsheet)
    {
      SetUpVariableConnections(flowsheet, true);
    }

    public static void SetUpVariableConnections(ModelBase model, bool isSimLoading = false)
    {
      using (LogUtilities.DiagBenchmarkReport.Measure.Block("Flowsheet(SetupVariableConnection)", "SetUpVariableConnections"))
      {
        //if flowsheet, do not bind connection
        if (! (model is Flowsheet))
          model.BindConnections(isSimLoading);
        // Submodels are bound even when the root was skipped.
        foreach (ModelBase m in model.DeepFirstBrowseSubmodels)
        {
          m.BindConnections(isSimLoading);
        }
      }
    }
  }
}
