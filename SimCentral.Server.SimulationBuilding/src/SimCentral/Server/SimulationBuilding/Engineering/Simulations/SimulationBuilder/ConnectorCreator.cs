/*
 * Creates port connectors on a flowsheet and wires their endpoints. A caller makes a connector
 * with one of the Create overloads, sets its endpoints with SetFromPort and SetToPort, then calls
 * CreateConnections. For PortConnector instances, CreateConnections links the ports only once both
 * endpoints resolve. Endpoint paths are stored as RelativeKey values, anchored at the connector's
 * owner for PortConnector and at the main flowsheet's type otherwise.
 */
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Flowsheet = NewCode.Flowsheet;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class ConnectorCreator : IConnectorCreator
    {
        /// <summary>
        /// Uses a default SimObjectLocator for the port lookups in CreateConnections.
        /// </summary>
        public ConnectorCreator() : this(new SimObjectLocator())
        {
        }

        public ConnectorCreator(ISimObjectLocator simObjectLocator)
        {
            this.simObjectLocator = simObjectLocator;
        }

        public IPortConnector Create(IInternalFlowsheet flowsheet, string name, string description, bool isConnectionModel)
        {
            IPortConnector portConnector = isConnectionModel ? flowsheet.AddConnectionModel(name) : flowsheet.AddNewConnector(name);
            portConnector.Description = description;
            return portConnector;
        }

        public IPortConnector Create(IInternalFlowsheet flowsheet, string name, string description, IModelBase? usedModel = null)
        {
            // A non-null usedModel selects a connection model built from that model; null gives a
            // plain connector.
            IPortConnector portConnector = usedModel != null ? flowsheet.AddConnectionModel(name, usedModel) : flowsheet.AddNewConnector(name);
            portConnector.Description = description;
            return portConnector;
        }

        public void SetToPort(IInternalFlowsheet mainFlowsheet, IPortConnector connector, string path)
        {
            if (connector is PortConnector)
            {
                // The path is first resolved against the connector's owner only to inspect its
                // target. If the target is a multiple port, the path is replaced by one of its
                // elements: for example, owner name Pump1 and element name E give the path
                // Pump1.E.
                var cache = new RelativeKey(connector.Owner, path);
                if (cache.SimObject is PortInstance port && port.IsMultiple)
                {
                    string elementName = ModelLoadFromMethods.GetExpectedMultiPortElementName(connector, port);

                    path = string.Join(PrimaryKeyDelimiterString, port.Owner.Name, elementName);
                }
                connector.ToPort = new RelativeKey(connector.Owner, path);
            }
            else
            {
                // mainFlowsheet must be a NewCode Flowsheet, or this cast throws
                // InvalidCastException.
                connector.ToPort = new RelativeKey(((Flowsheet)mainFlowsheet).Type, path);
            }
        }

        public void SetFromPort(IInternalFlowsheet mainFlowsheet, IPortConnector connector, string path)
        {
            if (connector is PortConnector)
            {
                // Applies the same multiple-port rewrite as SetToPort, here to the source end.
                var cache = new RelativeKey(connector.Owner, path);
                if (cache.SimObject is PortInstance port && port.IsMultiple)
                {
                    string elementName = ModelLoadFromMethods.GetExpectedMultiPortElementName(connector, port);

                    path = string.Join(PrimaryKeyDelimiterString, port.Owner.Name, elementName);
                }
                connector.FromPort = new RelativeKey(connector.Owner, path);
            }
            else
            {
                connector.FromPort = new RelativeKey(((Flowsheet)mainFlowsheet).Type, path);
            }
        }

        public void CreateConnections(IPortConnector portConnector)
        {
            if (portConnector is PortConnector pc)
            {
                // Endpoints that are unset, or that the locator cannot find as an outlet (source)
                // and an inlet (target), leave the connector unconnected without an error.
                if (pc.FromPort == null || pc.ToPort == null)
                    return;

                var fromPort = simObjectLocator.FindPort(pc, pc.FromPort, DirectionType.Outlet);
                var toPort = simObjectLocator.FindPort(pc, pc.ToPort, DirectionType.Inlet);
                if ((fromPort == null) || (toPort == null))
                    return;
            }

            // Connectors of any other type reach this call with no endpoint checks.
            portConnector.Connect(true, false);
        }
        private readonly ISimObjectLocator simObjectLocator;
        private const string PrimaryKeyDelimiterString = ".";
    }
}
