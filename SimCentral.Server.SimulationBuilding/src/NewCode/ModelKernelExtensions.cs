/*
 * Gives a port connector's display name: for a connection model, the name of the model instance it
 * references; otherwise the connector's own name.
 */
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    public static partial class ModelKernelExtensions
    {
        public static string GetConnectorDisplayName(this IPortConnector portConnector)
        {
            if (portConnector is IConnectionModel connectionModel)
            {
                return connectionModel.ReferencedModelInstance.Name;
            }

            return portConnector.Name;
        }
    }
}
