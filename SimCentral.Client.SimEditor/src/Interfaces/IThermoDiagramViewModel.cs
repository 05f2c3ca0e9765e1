using System;
using System.ComponentModel;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Generic interface for all thermo diagrams.
    /// </summary>
    public interface IThermoDiagramViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Title to be shown in view.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the chart's title.
        /// </summary>
        string ChartTitle { get; }

        /// <summary>
        /// Indicates if current simulation is in view mode.
        /// </summary>
        bool IsViewMode { get; }
    }
}
