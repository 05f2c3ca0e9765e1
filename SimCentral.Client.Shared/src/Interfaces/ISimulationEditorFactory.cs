using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Shared.Interfaces
{
    /// <summary>
    /// Makes a flowsheet's editor: its canvas view and its view model (048's <c>SimEditorFactory</c>; the shell
    /// takes one per simulation).
    /// </summary>
    public interface ISimulationEditorFactory
    {
        ICanvasEditor CreateView();

        ISimulationEditorViewModel CreateViewModel(IFlowsheet flowsheet, IGraphicalFlowsheet graphicalFlowsheet,
            ICanvasEditor editor, IClientDataModel dataModel, INavigationService navigationService);
    }
}
