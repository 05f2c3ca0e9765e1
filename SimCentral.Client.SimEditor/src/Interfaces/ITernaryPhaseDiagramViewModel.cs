using SimCentral.Client.DataServices.Interfaces;
using System;
using System.ComponentModel;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Ternary phase diagram view model interface.
    /// </summary>
    public interface ITernaryPhaseDiagramViewModel : IThermoDiagramViewModel, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The ternary phase diagram instance.
        /// </summary>
        ITernaryPhaseDiagram TernaryPhaseDiagram { get; }
    }
}
