using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// Marker interface for Simulation Manager User Control
    /// </summary>
    public interface ISimManagerView
    {
        object DataContext { get; set; }

        /// <summary>
        /// Scrolls to the given object and selects it.
        /// </summary>
        void BringIntoViewAndSelect(ISimObject canvasObject);
    }
}
