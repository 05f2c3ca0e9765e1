using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Logs;

namespace SimCentral.Client.ViewModel.Helpers
{
    /// <summary>
    /// A public static LogCollectionContextHelper class that provides the log editor state as a simulation extension.
    /// </summary>
    public static class LogCollectionContextHelper
    {
        /// <summary>
        /// Gets the log editor state for a current Simulation.
        /// </summary> 
        /// <param name="simulation">
        /// Current simulation object
        /// </param>
        /// <returns> the log editor state for current Simulation.</returns>
        public static ILogEditorState GetLogEditorContext(this ISimulation simulation)
        {
            ILogEditorState logEditorState = simulation.GetExtension<ILogEditorState>();
            if (logEditorState == null)
            {
                logEditorState = new LogEditorState(simulation, Helper.GetSimulationLogCollection(simulation));
                simulation.AddExtension(logEditorState);
            }

            return logEditorState;
        }
    }
}
