using SimCentral.Client.DataServices.Interfaces;
using System;
using System.ComponentModel;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Heat curve view model interface.
    /// </summary>
    public interface IHeatCurveViewModel : IThermoDiagramViewModel, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The heat curve instance.
        /// </summary> 
        IHeatCurve HeatCurve { get; }
    }
}
