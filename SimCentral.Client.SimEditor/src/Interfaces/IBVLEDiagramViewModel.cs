using SimCentral.Client.DataServices.Interfaces;
using System;
using System.ComponentModel;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// BVLE diagram view model interface.
    /// </summary>
    public interface IBVLEDiagramViewModel : IThermoDiagramViewModel, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The BVLE diagram instance.
        /// </summary>
        IBVLEDiagram BVLEDiagram { get; }
    }
}
