using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    /// <summary>
    /// The SimulationScriptingOptionsHelper provides a extension mechanism for
    /// scripting options
    /// </summary>
    public static class SimulationScriptingOptionsHelper
    {
        /// <summary>
        /// This method lazily creates an ISimulationScriptingOptions object and adds it to the list of extensions for the provided
        /// simulation if one does not yet exist.
        /// </summary>
        /// <param name="_this">The simulation.</param>
        /// <returns>
        /// The ISimulationScriptingOptions object that is added to, (or is already a part of, the simulations extensions.
        /// </returns>
        public static ISimulationScriptingOptions SimulationScriptingOptions(this ISimulation _this)
        {
            // Returns the existing options if present, so repeated calls share one instance per
            // simulation.
            var scriptingOptions = _this.GetExtension<ISimulationScriptingOptions>();

            // The check and add are not atomic; two threads calling at once may each create and
            // add an instance.
            if (scriptingOptions == null)
            {
                // Created only on first access, tied to this simulation.
                scriptingOptions = new SimulationScriptingOptions(_this);
                _this.AddExtension(scriptingOptions);
            }

            return scriptingOptions;
        }
    }
}
