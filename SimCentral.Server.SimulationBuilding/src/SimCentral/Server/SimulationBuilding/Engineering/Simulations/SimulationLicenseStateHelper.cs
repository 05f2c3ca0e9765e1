using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    /// <summary>
    /// The SimulationLicenseStateHelper provides a extension mechanism
    /// </summary>
    public static class SimulationLicenseStateHelper
    {
        /// <summary>
        /// This method lazily creates an ISimulationLicenseState object and adds it to the list of extensions for the provided
        /// simulation if one does not yet exist.
        /// </summary>
        /// <param name="_this">The simulation.</param>
        /// <returns>
        /// The ISimulationLicenseState object that is added to, (or is already a part of, the simulations extensions.
        /// </returns>
        public static ISimulationLicenseState SimulationLicenseState(this ISimulation _this)
        {
            // Returns the stored license state if one exists, so every caller sees the same
            // instance.
            var licenseState = _this.GetExtension<ISimulationLicenseState>();

            // Check-then-add is not locked; concurrent first calls may create two states.
            if (licenseState == null)
            {
                // Created on first use and added so later calls find it.
                licenseState = new SimulationLicenseState(_this);
                _this.AddExtension(licenseState);
            }

            return licenseState;
        }
    }
}
