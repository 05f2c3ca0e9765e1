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
    /// "model.port"), or, for an end on no port, the server's placeholder ("&lt;FromPath&gt;",
    /// "&lt;ToPath&gt;") and its position on the canvas (StartPointPosition, EndPointPosition).
    /// Shared and stateless, as <see cref="DiagramNodeUtilities"/>.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(IDiagramConnectorUtilities))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.Shared)]
    public class DiagramConnectorUtilities : IDiagramConnectorUtilities
    {
        private const string FreeSource = "<FromPath>";
        private const string FreeTarget = "<ToPath>";

        public GraphicalContainerInfo GetConnectorInfo(IConnector connector)
        {
            if (connector == null)
            {
                return null;
            }

            var info = CreateInfo();
            info.Strings["Implementation"] = "Connector";
            AddEnd(info, connector.SourcePort, connector.SourcePoint, "FromPort", FreeSource, "StartPointPosition");
            AddEnd(info, connector.TargetPort, connector.TargetPoint, "ToPort", FreeTarget, "EndPointPosition");
            return info;
        }

        /// <summary>
        /// The new target end (its port, or the placeholder of an end on no port), when it differs from the connector instance's.
        /// </summary>
        public GraphicalContainerInfo GetConnectorInfoForTargetChange(IConnector connector, IConnectorInstance connectorInstance)
        {
            return connector == null ? null : GetEndChange(connector.TargetPort, connectorInstance?.ToPort, "ToPort", FreeTarget);
        }

        /// <summary>
        /// The new source end (its port, or the placeholder of an end on no port), when it differs from the connector instance's.
        /// </summary>
        public GraphicalContainerInfo GetConnectorInfoForSourceChange(IConnector connector, IConnectorInstance connectorInstance)
        {
            return connector == null ? null : GetEndChange(connector.SourcePort, connectorInstance?.FromPort, "FromPort", FreeSource);
        }

        private static GraphicalContainerInfo GetEndChange(IPort port, string currentPort, string portKey, string freePort)
        {
            var info = CreateInfo();
            var newPort = port?.ID?.ToString() ?? freePort;
            if (newPort != currentPort)
            {
                info.Strings[portKey] = newPort;
            }

            return info;
        }

        private static void AddEnd(GraphicalContainerInfo info, IPort port, Point point, string portKey, string freePort, string positionKey)
        {
            info.Strings[portKey] = port?.ID?.ToString() ?? freePort;
            if (port?.ID == null)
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
