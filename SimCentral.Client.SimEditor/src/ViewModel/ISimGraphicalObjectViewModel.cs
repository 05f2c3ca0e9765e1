using SimCentral.Client.Shared.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A node on the flowsheet canvas that shows a graphical object of the client model.
    /// </summary>
    public interface ISimGraphicalObjectViewModel : INode, IBaseViewModel, IBaseUiaObject
    {
        /// <summary>
        /// Gets the name the canvas shows and looks the node up by.
        /// </summary>
        string GraphicalObjectName { get; }
    }
}
