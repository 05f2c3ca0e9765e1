/*
 * Registered through MEF as one shared thermo-change handler; when thermo data changes it clears
 * the fluid-type cache held by ExternalDllLifetimeManager.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations
{
    [Export(typeof(IThermoChangeHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RefreshExternalDllsOnThermoChange : IThermoChangeHandler
    {
        public void RefreshOnThermoDataChange(ISimulationManager simulationManager)
        {
            ExternalDllLifetimeManager.ClearFluidTypeCache();
        }
    }
}
