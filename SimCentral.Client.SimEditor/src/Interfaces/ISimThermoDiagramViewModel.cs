using SimCentral.Client.DataServices.Interfaces;
using System.ComponentModel;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Thermo diagram view model that also shows model change messages and raises property change
    /// notifications.
    /// </summary>
    internal interface ISimThermoDiagramViewModel : IModelChangeMessenger, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the ThermoDiagram model instance associated with the view model.
        /// </summary>
        IThermoDiagram ThermoDiagram { get; }
    }
}
