using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A node on the flowsheet canvas that shows a model, and tells the user of changes of the model's type.
    /// </summary>
    public interface IModelReferenceViewModel : ISimGraphicalObjectViewModel, IModelChangeMessenger
    {
        /// <summary>
        /// Gets the model the node shows.
        /// </summary>
        IModel Model { get; }

        /// <summary>
        /// The model's port that a dock port of the node stands for, by the dock port's id ("Model.Port").
        /// </summary>
        IPortInstance GetDockPortInstance(object dockPortId);
    }
}
