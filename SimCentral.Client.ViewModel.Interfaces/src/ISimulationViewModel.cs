/*
 * A simulation's view model: its model, its canvas, and its main, selected and active flowsheet
 * editors, together with name, selection, read-only state, a close command, canvas actions and
 * cleanup.
 */
namespace SimCentral.Client.ViewModel.Interfaces
{
    public interface ISimulationViewModel : Base.IDataModelViewModelBase
    {
        DataServices.Interfaces.ISimulation RelatedSimulation { get; }

        Shared.Interfaces.ICanvasEditor CanvasTemplate { get; }

        string Name { get; set; }

        DataServices.Interfaces.ISimulation Model { get; }

        bool IsSimReadOnly { get; set; }

        bool IsItemSelected { get; set; }

        Ixvoto.Utilities.ViewModel.DelegateCommand CloseCommand { get; }

        Shared.Interfaces.ISimulationEditorViewModel MainFlowsheetViewModel { get; }

        Shared.Interfaces.ISimulationEditorViewModel SelectedFlowsheetViewModel { get; }

        Shared.Interfaces.ISimulationEditorViewModel ActiveFlowsheetViewModel { get; }

        void TogglePanning();

        void ResetTogglePanning();

        void CanvasFitToPage();

        /// <summary>
        /// Releases the view model's resources when the simulation closes.
        /// </summary>
        void CleanUp();
    }
}
