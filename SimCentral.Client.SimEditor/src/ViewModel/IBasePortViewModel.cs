using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A port of a node on the flowsheet canvas, showing a port of the node's model.
    /// </summary>
    public interface IBasePortViewModel : INodePort
    {
        /// <summary>
        /// Gets the model's port the view model shows.
        /// </summary>
        IPortInstance Port { get; }

        void SetPortVisibility();

        void SetIsAvailableWhileConnectionChange();
    }
}
