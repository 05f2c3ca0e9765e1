using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// A port a node shows for a port element of the model (one connection of a multi-port), added
    /// once a connector is attached to it; the canvas draws it as a dynamic port.
    /// </summary>
    internal class SimDynamicPortViewModel : SimConnectorPortViewModel
    {
        public SimDynamicPortViewModel(IPortInstance port, INode node)
            : base(port, node)
        {
        }
    }
}
