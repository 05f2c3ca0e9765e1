using System.Collections.ObjectModel;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The ports of a model's node: one default port per port of the model, and a dynamic port for
    /// each port element (a connection of a multi-port) a connector is attached to.
    /// </summary>
    internal class SimPortsViewModel : ObservableCollection<IPort>
    {
        private readonly INode node;

        public SimPortsViewModel(INode node, IModel model)
        {
            this.node = node;
            foreach (var port in model.PortInstances.Where(p => !p.IsPortElement))
            {
                Add(new SimConnectorPortViewModel(port, node));
            }
        }

        /// <summary>
        /// Adds a port for a port element of the model.
        /// </summary>
        public IPort AddDynamicPort(IPortInstance portInstance)
        {
            var port = new SimDynamicPortViewModel(portInstance, node);
            Add(port);
            return port;
        }

        /// <summary>
        /// Removes the default port standing for the given port, once a dynamic port stands for it.
        /// </summary>
        public void RemoveDefaultPort(IPortInstance portInstance)
        {
            var portsOfInstance = this.OfType<IBasePortViewModel>().Where(p => p.Port == portInstance).ToList();
            if (portsOfInstance.Count > 1)
            {
                Remove((IPort)portsOfInstance[0]);
            }
        }
    }
}
