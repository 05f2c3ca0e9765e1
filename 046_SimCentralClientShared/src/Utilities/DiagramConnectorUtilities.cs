using System.Collections.Generic;
using System.Windows;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.Shared.Interfaces;
using Syncfusion.UI.Xaml.Diagram;
using IConnectorInstance = SimCentral.Client.DataServices.Interfaces.IConnectorInstance;

namespace SimCentral.Client.Shared.Utilities
{
    /// <summary>
    /// The connector info the editor sends to the server: a connector model ("Implementation"
    /// Connector) whose ends are the ports the diagram attached them to ("FromPort", "ToPort" as
    /// "model.port"), or, for an end on no port, its position on the canvas (StartPointPosition,
    /// EndPointPosition). Shared and stateless, as <see cref="DiagramNodeUtilities"/>.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IDiagramConnectorUtilities))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class DiagramConnectorUtilities : IDiagramConnectorUtilities
    {
        public GraphicalContainerInfo GetConnectorInfo(IConnector connector)
        {
            if (connector == null)
            {
                return null;
            }

            var info = CreateInfo();
            info.Strings["Implementation"] = "Connector";
            AddEnd(info, connector.SourcePort, connector.SourcePoint, "FromPort", "StartPointPosition");
            AddEnd(info, connector.TargetPort, connector.TargetPoint, "ToPort", "EndPointPosition");
            return info;
        }

        /// <summary>
        /// The new target end, when it is on another port than the connector instance's.
        /// </summary>
        public GraphicalContainerInfo GetConnectorInfoForTargetChange(IConnector connector, IConnectorInstance connectorInstance)
        {
            return connector == null ? null : GetEndChange(connector.TargetPort, connectorInstance?.ToPort, "ToPort");
        }

        /// <summary>
        /// The new source end, when it is on another port than the connector instance's.
        /// </summary>
        public GraphicalContainerInfo GetConnectorInfoForSourceChange(IConnector connector, IConnectorInstance connectorInstance)
        {
            return connector == null ? null : GetEndChange(connector.SourcePort, connectorInstance?.FromPort, "FromPort");
        }

        private static GraphicalContainerInfo GetEndChange(IPort port, string currentPort, string portKey)
        {
            var info = CreateInfo();
            var newPort = port?.ID?.ToString() ?? string.Empty;
            if (newPort != (currentPort ?? string.Empty))
            {
                info.Strings[portKey] = newPort;
            }

            return info;
        }

        private static void AddEnd(GraphicalContainerInfo info, IPort port, Point point, string portKey, string positionKey)
        {
            if (port?.ID != null)
            {
                info.Strings[portKey] = port.ID.ToString();
            }
            else
            {
                info.GraphicalDoubles[positionKey + "X"] = point.X;
                info.GraphicalDoubles[positionKey + "Y"] = point.Y;
            }
        }

        private static GraphicalContainerInfo CreateInfo()
        {
            return new GraphicalContainerInfo
            {
                Type = "Model",
                GraphicalDoubles = new Dictionary<string, double>(),
                Strings = new Dictionary<string, string>()
            };
        }
    }
}
