using SimCentral.Client.DataServices.Interfaces;
using System.ComponentModel;

namespace SimCentral.Client.SimEditor.DataExtensions
{
#pragma warning disable CA1040 // Avoid empty interfaces
    /// <summary>
    /// Interface adding properties to process port connections.
    /// </summary>
    public interface IConnectionExtension : INotifyPropertyChanged
#pragma warning restore CA1040 // Avoid empty interfaces
    {
        /// <summary>
        /// The last active port, which can be used in update port connections.
        /// </summary>
        IPortInstance LastActivePort { get; set; }
    }
}
