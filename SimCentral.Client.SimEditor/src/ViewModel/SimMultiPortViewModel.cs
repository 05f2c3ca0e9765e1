using System.Collections.Generic;
using System.Collections.ObjectModel;
using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A multi-port of a node: one place on the node holding a port per connection (named by the
    /// port and the "[name]" of the connection); the canvas draws it as a dock port.
    /// </summary>
    internal class SimMultiPortViewModel : SimPortViewModel, IDockPort
    {
        public SimMultiPortViewModel(IPortInstance port, INode node)
            : base(port, node)
        {
        }

        public ObservableCollection<IPort> Ports { get; } = new ObservableCollection<IPort>();

        IEnumerable<IPort> IDockPort.Ports => Ports;
    }
}
