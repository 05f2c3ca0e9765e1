/*
 * Reports the version of the external thermo server by asking ExternalDllLifetimeManager for the
 * class in the Thermo server DLL. If that lookup returns null, a fixed message text is returned in
 * place of a version.
 */
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using ExternalDllInterface = SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations.ExternalDllInterface;

namespace SimCentral.Server.SimulationBuilding.ThermoServer
{
    public static class ThermoManager
    {
        #region "ThermoServer.Version"

        public static string GetThermoVersion()
        {
            var externalClass = ExternalDllLifetimeManager.GetExternalClass(new ExternalDllInterface(null, "ThermoVersion", @"Thermo\ThermoServer.dll", "Thermo.Server"));
            if (externalClass == null)
                return "Could not load Thermo";
            return externalClass.Version;
        }

        #endregion
    }
}
