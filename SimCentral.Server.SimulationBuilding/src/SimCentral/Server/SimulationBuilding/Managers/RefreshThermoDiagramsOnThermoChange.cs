using SimCentral.Server.LibraryManagement.Interfaces;
using System.ComponentModel.Composition;

namespace SimCentral.Server.SimulationBuilding.Managers
{
  /// <summary>
  /// This class provides the implemenation of <see cref="IThermoChangeHandler"/> interface that refreshes
  /// th thermo diagram on thermo change.
  /// </summary>
  [Export(typeof(IThermoChangeHandler))]
  [PartCreationPolicy(CreationPolicy.Shared)]
  public class RefreshThermoDiagramsOnThermoChange : IThermoChangeHandler
  {
    /// <summary>
    /// refresh all the diagrams on thermo change
    /// </summary>
    public void RefreshOnThermoDataChange(ISimulationManager simulationManager)
    {
      // Item1 of each tuple is the simulation; only the main flowsheet's diagrams are touched, and
      // each list may be null.
      foreach (var sim in simulationManager.Simulations)
      {
        var simulation = sim.Item1;
        if (simulation.MainIFlowsheet.HeatCurves != null)
        {
          foreach (var hc in simulation.MainIFlowsheet.HeatCurves)
          {
            if (hc.FluidType != null)
            {
              // Revision will be increased in the property change handler if we are binded into the fluid type
              hc.FluidType.Revision++;
            }
          }
        }

        if (simulation.MainIFlowsheet.PhaseEnvelopes != null)
        {
          foreach (var hc in simulation.MainIFlowsheet.PhaseEnvelopes)
          {
            if (hc.FluidType != null)
            {
              // Revision will be increased in the property change handler if we are binded into the fluid type
              hc.FluidType.Revision++;
            }
          }
        }

        if (simulation.MainIFlowsheet.BVLEDiagrams != null)
        {
          foreach (var hc in simulation.MainIFlowsheet.BVLEDiagrams)
          {
            if (hc.FluidType != null)
            {
              // Revision will be increased in the property change handler if we are binded into the fluid type
              hc.FluidType.Revision++;
            }
          }
        }

        if (simulation.MainIFlowsheet.TernaryPhaseDiagrams != null)
        {
          foreach (var hc in simulation.MainIFlowsheet.TernaryPhaseDiagrams)
          {
            if (hc.FluidType != null)
            {
              // Revision will be increased in the property change handler if we are binded into the fluid type
              hc.FluidType.Revision++;
            }
          }
        }
      }
    }
  }
}
