using System.ComponentModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Modes that can be set for model drag and drop warning.
    /// </summary>
    public interface IModesForModelDragDropWarning : INotifyPropertyChanged
    {
        /// <summary>
        /// These flags choose which modes show a warning when a model is dragged and dropped.
        /// </summary>
        bool Process { get; set; }

        bool FluidFlow { get; set; }

        bool Dynamics { get; set; }
    }
}
