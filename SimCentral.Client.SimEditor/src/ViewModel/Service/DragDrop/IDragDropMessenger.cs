using SimCentral.Client.SimEditor.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.DragDrop
{
    /// <summary>The messages shown while dragging: on the shadow node and on the model dropped on.</summary>
    public interface IDragDropMessenger
    {
        void ClearMessages(INode shadowNodeViewModel);

        void ShowMessageOnTarget(IModelChangeMessenger targetViewModel, string modelChangeTooltip);

        void ShowMessageOnShadowNode(INode shadowNodeViewModel, string message);
    }
}
