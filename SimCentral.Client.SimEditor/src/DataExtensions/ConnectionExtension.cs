using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.DataExtensions
{
    /// <summary>
    /// A flowsheet's port-connection state in the editor, kept as an extension of the flowsheet.
    /// </summary>
    public class ConnectionExtension : NotificationObject, IConnectionExtension
    {
        private IPortInstance lastActivePort;

        public IPortInstance LastActivePort
        {
            get => lastActivePort;
            set => SetProperty(ref lastActivePort, value);
        }
    }

    public static class ConnectionExtensions
    {
        /// <summary>
        /// The flowsheet's connection state, made on first use.
        /// </summary>
        public static IConnectionExtension ConnectionData(this IFlowsheet flowsheet)
        {
            var data = flowsheet.GetExtension<IConnectionExtension>();
            if (data == null)
            {
                data = new ConnectionExtension();
                flowsheet.AddExtension(data);
            }

            return data;
        }
    }
}
