/*
 * Describes helpers that build GraphicalContainerInfo for a Syncfusion diagram connector, either
 * for the connector as a whole or when its target or source moves to a given connector instance.
 */
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.DataModel;
using Syncfusion.UI.Xaml.Diagram;
using IConnectorInstance = SimCentral.Client.DataServices.Interfaces.IConnectorInstance;

namespace SimCentral.Client.Shared.Interfaces
{
    public interface IDiagramConnectorUtilities
    {
        GraphicalContainerInfo GetConnectorInfo(IConnector connector);
        GraphicalContainerInfo GetConnectorInfoForTargetChange(IConnector connector, IConnectorInstance connectorInstance);
        GraphicalContainerInfo GetConnectorInfoForSourceChange(IConnector connector, IConnectorInstance connectorInstance);
    }
}
