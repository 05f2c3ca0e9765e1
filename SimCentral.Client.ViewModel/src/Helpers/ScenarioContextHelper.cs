using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Scenarios;

namespace SimCentral.Client.ViewModel.Helpers
{
    /// <summary>
    /// A public static ScenarioContextHelper class that provides the scenario editor context as a simulation extension.
    /// </summary>
    public static class ScenarioContextHelper
    {
        /// <summary>
        /// Gets the scenario editor context for a current Simulation.
        /// </summary>
        /// <param name="simulation">
        /// Current simulation object
        /// </param>
        /// <returns>
        /// returns the scenario editor context for current Simulation.
        /// </returns>
        public static IScenarioEditorContext GetScenarioEditorContext(this ISimulation simulation)
        {
            IScenarioEditorContext scenarioEditorContext = simulation.GetExtension<IScenarioEditorContext>();
            if (scenarioEditorContext == null)
            {
                scenarioEditorContext = new ScenarioEditorContext(simulation);
                simulation.AddExtension(scenarioEditorContext);
            }

            return scenarioEditorContext;
        }
    }
}
