/*
 * Contract for a log editor's state: the selected log and its simulation.
 */
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.Logs
{
    public interface ILogEditorState
    {
        ILog SelectedLog { get; set; }

        ISimulation Simulation { get; }

        void CleanUp();
    }
}
