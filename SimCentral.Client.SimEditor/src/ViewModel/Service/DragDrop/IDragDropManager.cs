using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    /// <summary>
    /// The canvas's drag and drop as its handlers see it (<see cref="DragDropManager"/> hands itself to each).
    /// </summary>
    public interface IDragDropManager
    {
        IFlowsheet Flowsheet { get; }

        IGraphicalFlowsheet GraphicalFlowsheet { get; }

        IDiagramNodeUtilities Utilities { get; }

        IDragDropMessenger Messenger { get; }

        bool IsCtrlKeyPressed();

        bool IsShiftKeyPressed();
    }
}
