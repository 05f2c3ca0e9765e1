using SimCentral.Client.DataServices.Interfaces;
using System;
using System.ComponentModel;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Phase envelope view model interface.
    /// </summary>
    public interface IPhaseEnvelopeViewModel : IThermoDiagramViewModel, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The phase envelope instance.
        /// </summary>
        IPhaseEnvelope PhaseEnvelope { get; }
    }
}
