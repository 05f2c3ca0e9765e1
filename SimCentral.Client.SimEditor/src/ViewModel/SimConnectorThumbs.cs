namespace SimCentral.Client.SimEditor.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Shared.Interfaces;
    using Syncfusion.UI.Xaml.Diagram;

    /// <summary>
    /// Utility class for syncing needed properties between connectors and connector thumbs for a given connector instance
    /// </summary>
    internal class SimConnectorThumbs : NotificationObjectMapper
    {
        /// <summary>
        /// A connector node that holds information associated with connector. Ports, thunbs, anchor points etc.
        /// </summary>
        private IConnector connectorNode;

        /// <summary>
        /// Connector instance that holds high level information about connector. In general, it holds information that associates
        /// connector model with objects within it's parent. Holds from and to link to model objects within its parent. It could be
        /// a model ref or a port. Contains the node name and the connecting port name.
        /// </summary>
        private IConnectorInstance connectorInstance;

        /// <summary>
        /// A graphical object that holds information about node properties on a particular page
        /// </summary>
        private readonly IConnectorGraphicalObject graphicalObject;

        /// <summary>
        /// Collection of nodes that can be referenced by connector instance as source/target
        /// </summary>
        private IEnumerable<INode> nodes;

        /// <summary>
        /// Tolerance for value comparison
        /// </summary>
        private const double Tolerance = 1E-06;

        /// <summary>
        /// A static dictionary which is populated in the type constructor for mapping properties of one class to another
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        /// <summary>
        /// A static dictionary which is populated in the type constructor for mapping methods of one class to another
        /// </summary>
        private static readonly Dictionary<string, List<System.Reflection.MethodInfo>> MethodsMapping;

        /// <summary>
        /// Static fields like Methods and Properties are initailized in type constructor
        /// </summary>
        static SimConnectorThumbs()
        {
            // Mappings are built once per type: properties from SimConnectorViewModel, and methods
            // from this class's [DependsOn] attributes.
            PropertiesMapping = GetPropertiesMapping<SimConnectorViewModel>();
            MethodsMapping = GetMethodsMapping<SimConnectorThumbs>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimConnectorThumbs"/> class.
        /// </summary>
        /// <param name="connectorNode">Node that represents connector on a canvas</param>
        /// <param name="nodes">List of nodes that could be references as from/to on a connector</param>
        /// <param name="connectorInstance">Connector Instance</param>
        public SimConnectorThumbs(IConnector connectorNode, IEnumerable<INode> nodes, IConnectorInstance connectorInstance)
        {
            this.nodes = nodes;
            this.connectorNode = connectorNode;
            this.connectorInstance = connectorInstance;

            // The connector's data for the "ParentCanvas" page is required, and construction fails
            // if it is missing or of the wrong type.
            var connectorGraphicalObject = this.connectorInstance.GetGraphicalObject("ParentCanvas") as IConnectorGraphicalObject;
            connectorGraphicalObject.ThrowIfNullArgument(nameof(connectorGraphicalObject));
            this.graphicalObject = connectorGraphicalObject;
            // Events are subscribed before Initialize, so changes raised while initializing are
            // also routed through the mappings.
            this.SubscribePropertyChanged();

            this.Initialize();
        }

        /// <summary>
        /// Subscribes for property changed.
        /// </summary>
        private void SubscribePropertyChanged()
        {
            this.connectorInstance.PropertyChanged += this.GenericPropertyChanged;
            this.graphicalObject.PropertyChanged += this.GenericPropertyChanged;
        }

        /// <summary>
        /// Initializes the connector thumbs for a given connector instance.
        /// </summary>
        private void Initialize()
        {
            // Order matters here. Nodes and ports must be attached before lengths are applied,
            // because the length setters act on the current ports. Free end points are placed only
            // after UpdateStartPointForConnector has dropped any stale source length.
            this.SetSourceNodeAndPort();
            this.SetTargetNodeAndPort();

            this.SetSourcePortLength();
            this.SetTargetPortLength();

            // Runs before SetConnectorPortPoints so that a "<FromPath>" end has its stored length
            // removed and is then treated as a free point.
            this.UpdateStartPointForConnector();

            this.SetConnectorPortPoints();

            // Called last, after SetConnectorPortPoints. A "<ToPath>" end has therefore already
            // been placed from its stored position before its port length and reference are
            // cleared.
            this.UpdateEndPointForConnector();
        }

        /// <summary>
        /// Generic property changed for any change noted in model or graphical object
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="args">Event Argument</param>
        private void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Property names are forwarded to mapped view-model properties, and each [DependsOn]
            // method listed for the changed name is then re-run.
            this.MappedPropertyChanged(PropertiesMapping, args);
            this.MappedMethodInvoke(MethodsMapping, args);
        }
      
        #region Node Source Target Port Length

        /// <summary>
        /// Sets the source port length.
        /// </summary>
        [DependsOn(nameof(SimConnectorViewModel.SourcePortLength))]
        public void SetSourcePortLength()
        {
            if (this.connectorNode.SourcePort is IConnectorPort port)
            {
                port.Length = this.graphicalObject.SourcePortLength;
            }
        }

        /// <summary>
        /// Sets the target port length.
        /// </summary>
        [DependsOn(nameof(SimConnectorViewModel.TargetPortLength))]
        public void SetTargetPortLength()
        {
            if (this.connectorNode.TargetPort is IConnectorPort port)
            {
                port.Length = this.graphicalObject.TargetPortLength;
            }
        }
        #endregion

        #region Add Remove Dynamic Port

        /// <summary>
        /// Adds remove source dynamic port.
        /// </summary>
        [DependsOn(nameof(SimConnectorViewModel.FromReference))]
        public void AddRemoveSourceDynamicPort()
        {
            var reference = ((IConnectorGraphicalObject)this.connectorInstance.GetGraphicalObject("ParentCanvas")).FromReference;
            this.AddRemoveDynamicPort(this.connectorNode.SourcePort, this.connectorInstance.FromPort, reference);
        }

        /// <summary>
        /// Sets the source node and port.
        /// </summary>
        [DependsOn(
            nameof(SimConnectorViewModel.FromPort),
            nameof(SimConnectorViewModel.FromReference),
            nameof(SimConnectorViewModel.MultiplePortSwitch),
            nameof(SimConnectorViewModel.FromPortId))]
        public void SetSourceNodeAndPort()
        {
            var fromPort = this.connectorInstance.FromPort;
            var reference = ((IConnectorGraphicalObject)this.connectorInstance.GetGraphicalObject("ParentCanvas")).FromReference;
            var fromNode = this.GetNode(fromPort, reference);

            if (PortExists(fromNode, fromPort))
            {
                var fromPortVM = this.GetConnectorPortViewModel(fromNode, fromPort);

                if (this.connectorNode.SourceNode != fromNode)
                {
                    this.connectorNode.SourceNode = fromNode;
                }

                // A null port view model leaves the existing SourcePort in place rather than
                // clearing it; the end is cleared only when the port is not found on the node at
                // all.
                if (this.connectorNode.SourcePort != fromPortVM && fromPortVM != null)
                {
                    if (this.connectorNode.SourcePort is IConnectorPort sourcePort
                        && fromPortVM is IConnectorPort fromPortConnector)
                    {
                        // The current length is carried over to the newly chosen port so that
                        // re-pointing the connector keeps the drawn port stub length the user set.
                        fromPortConnector.Length = sourcePort.Length;
                    }

                    this.connectorNode.SourcePort = fromPortVM;
                }
            }
            else
            {
                // When the node or port string cannot be resolved, both node and port are cleared
                // together so the connector never keeps a port from a different node.
                this.connectorNode.SourceNode = this.connectorNode.SourcePort = null;
            }
        }

        /// <summary>
        /// Gets the node.
        /// </summary>
        /// <param name="connectorPort">The connector port that matches model id of one of the nodes on canvas.</param>
        /// <param name="modelReferenceName">Name of the model reference from graphical object.</param>
        /// <returns>
        /// Node that bears such ID.
        /// </returns>
        private INode GetNode(string connectorPort, string modelReferenceName)
        {
            // A null or empty port string means the end is not attached, so no node is returned
            // and callers treat the end as free.
            if (string.IsNullOrEmpty(connectorPort))
            {
                return null;
            }

            // The port string is "<model id>.<port name>", and only the part before the first dot
            // names the node. A string with no dot uses the whole string as the ID.
            var values = connectorPort.Split('.');

            var modelReferenceId = values[0];

            if (!string.IsNullOrEmpty(modelReferenceName) && modelReferenceName != "ParentCanvas")
            {
                // An embedded model's node ID is the model ID, then "#", then the reference name.
                // "ParentCanvas" and an empty reference both mean the plain model ID; for example
                // "Pump1.Out" with reference "R2" looks up "Pump1#R2".
                modelReferenceId = modelReferenceId + "#" + modelReferenceName;
            }

            var node = this.nodes.FirstOrDefault(n => n.ID != null && n.ID.ToString().Equals(modelReferenceId, StringComparison.OrdinalIgnoreCase));
            // Fallback when no node ID matches exactly: takes the first node whose ID contains the
            // port's model ID followed by "#", so a block that is only known under a reference
            // name is still found. If several nodes share that prefix, list order decides.
            return node ?? this.nodes.FirstOrDefault(n => n.ID != null && n.ID.ToString().Contains(modelReferenceId + "#", StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Updates the start point for connector.
        /// </summary>
        [DependsOn(nameof(SimConnectorViewModel.FromPort))]
        public void UpdateStartPointForConnector()
        {
            // "<FromPath>" marks a start that is not on a block. Its port length and reference are
            // dropped, so a later reattach does not reuse values from the previous block.
            if (string.Equals(this.connectorInstance.FromPort, "<FromPath>", StringComparison.Ordinal))
            {
                this.graphicalObject.RemovePortLength(nameof(SimConnectorViewModel.SourcePortLength));
                this.graphicalObject.FromReference = string.Empty;
            }
        }
        #endregion

        #region Set Connector Ports

        /// <summary>
        /// Method that sets the connector points.
        /// </summary>
        [DependsOn(nameof(SimConnectorViewModel.SetConnectorEndPoints))]
        public void SetConnectorPortPoints()
        {
            this.SetSourcePoint();
            this.SetTargetPoint();
        }

        /// <summary>
        /// Method that sets the source port points.
        /// </summary>
        private void SetSourcePoint()
        {
            var startPointPositionX = this.graphicalObject.StartPointPositionX;
            var startPointPositionY = this.graphicalObject.StartPointPositionY;

            // A stored coordinate of zero on either axis counts as "no stored position", so a free
            // end at exactly X=0 or Y=0 is never restored from the model.
            if (this.connectorNode.SourcePort == null && Math.Abs(startPointPositionX) > Tolerance && Math.Abs(startPointPositionY) > Tolerance)
            {
                // The stored position is applied only when both X and Y differ from the drawn
                // point. A change along a single axis falls through to the persist step below,
                // which writes the drawn point back over the stored one.
                if (Math.Abs(this.connectorNode.SourcePoint.X - startPointPositionX) > Tolerance && Math.Abs(this.connectorNode.SourcePoint.Y - startPointPositionY) > Tolerance)
                {
                    this.connectorNode.SourcePoint = new Point(startPointPositionX, startPointPositionY);
                    // Returning here skips persisting, so the point just loaded is not written
                    // straight back to the model.
                    return;
                }
            }

            // Setting the connector port length or computing based on a nearest quadrant.
            if (this.connectorNode.SourcePort is SimConnectorPortViewModel sourceConnectorPort && sourceConnectorPort.Connector != null && !this.graphicalObject.Doubles.ContainsKey(nameof(SimConnectorViewModel.SourcePortLength)))
            {
                sourceConnectorPort.SetLength(startPointPositionX, startPointPositionY);
            }

            if (this.connectorNode.SourcePort == null)
            {
                PersistConnectorStartPosition(this.graphicalObject, startPointPositionX, startPointPositionY, this.connectorNode.SourcePoint);
            }
        }

        /// <summary>
        /// Persists the connector start position.
        /// </summary>
        /// <param name="graphicalObject">The graphical object.</param>
        /// <param name="startPointX">The start point x.</param>
        /// <param name="startPointY">The start point y.</param>
        /// <param name="sourcePoint">The source point.</param>
        private static void PersistConnectorStartPosition(
            IGraphicalObject graphicalObject,
            double startPointX,
            double startPointY,
            Point sourcePoint)
        {
            // Positions are rounded to two decimals before comparing and saving, so sub-hundredth
            // drag jitter does not cause repeated model writes. For example, 120.004 is saved as
            // 120.00 and matches a stored 120.0.
            var newX = Math.Round(sourcePoint.X, 2);
            var newY = Math.Round(sourcePoint.Y, 2);
            // Either axis moving past Tolerance triggers a write, and both X and Y are written
            // together so the stored pair stays consistent.
            if (Math.Abs(startPointX - newX) > Tolerance || Math.Abs(startPointY - newY) > Tolerance)
            {
                var doublesCollections = new Dictionary<string, double>()
                {
                    { nameof(SimConnectorViewModel.StartPointPositionX), newX },
                    { nameof(SimConnectorViewModel.StartPointPositionY), newY }
                };

                graphicalObject.UpdateGraphicalObject(null, null, doublesCollections);
            }
        }

        /// <summary>
        /// Method that sets the target port points.
        /// </summary>
        private void SetTargetPoint()
        {
            var targetPointPositionX = this.graphicalObject.EndPointPositionX;
            var targetPointPositionY = this.graphicalObject.EndPointPositionY;

            if (this.connectorNode.TargetPort == null && Math.Abs(targetPointPositionX) > Tolerance && Math.Abs(targetPointPositionY) > Tolerance)
            {
                // Both axes must differ before the stored end position is applied; see
                // SetSourcePoint for the one-axis case.
                if (Math.Abs(this.connectorNode.TargetPoint.X - targetPointPositionX) > Tolerance && Math.Abs(this.connectorNode.TargetPoint.Y - targetPointPositionY) > Tolerance)
                {
                    this.connectorNode.TargetPoint = new Point(targetPointPositionX, targetPointPositionY);
                    return;
                }
            }

            // Setting the connector port length or computing based on a nearest quadrant.
            if (this.connectorNode.TargetPort is SimConnectorPortViewModel targetPort && targetPort.Connector != null && !this.graphicalObject.Doubles.ContainsKey(nameof(SimConnectorViewModel.TargetPortLength)))
            {
                targetPort.SetLength(targetPointPositionX, targetPointPositionY);
            }

            if (this.connectorNode.TargetPort == null)
            {
                PersistConnectorEndPosition(this.graphicalObject, targetPointPositionX, targetPointPositionY, this.connectorNode.TargetPoint);
            }
        }

        /// <summary>
        /// Persists the connector end position.
        /// </summary>
        /// <param name="graphicalObject">The graphical object.</param>
        /// <param name="endPointX">The end point x.</param>
        /// <param name="endPointY">The end point y.</param>
        /// <param name="targetPoint">The target point.</param>
        private static void PersistConnectorEndPosition(IGraphicalObject graphicalObject, double endPointX, double endPointY, Point targetPoint)
        {
            // Same rounding and compare-then-write rule as for the start position, applied to the
            // end point.
            var newX = Math.Round(targetPoint.X, 2);
            var newY = Math.Round(targetPoint.Y, 2);
            if (Math.Abs(endPointX - newX) > Tolerance || Math.Abs(endPointY - newY) > Tolerance)
            {
                var doublesCollections = new Dictionary<string, double>()
                {
                    { nameof(SimConnectorViewModel.EndPointPositionX), newX },
                    { nameof(SimConnectorViewModel.EndPointPositionY), newY }
                };

                graphicalObject.UpdateGraphicalObject(null, null, doublesCollections);
            }
        }
        #endregion

        #region Target Node and Port

        /// <summary>
        /// Adds remove target dynamic port.
        /// </summary>
        [DependsOn(nameof(SimConnectorViewModel.ToReference))]
        public void AddRemoveTargetDynamicPort()
        {
            var reference = ((IConnectorGraphicalObject)this.connectorInstance.GetGraphicalObject("ParentCanvas")).ToReference;
            this.AddRemoveDynamicPort(this.connectorNode.TargetPort, this.connectorInstance.ToPort, reference);
        }

        /// <summary>
        /// Method that adds or removes a dynamic port.
        /// </summary>
        /// <param name="port">Existing port against which conditional add or removal is checked.</param>
        /// <param name="portType">The port type descriptor could be model ref or a connector path.</param>
        /// <param name="referenceName">Name of graphical reference, used when this is a embedded model.</param>
        private void AddRemoveDynamicPort(IPort port, string portType, string referenceName)
        {
            var node = this.GetNode(portType, referenceName);

            if (node != null)
            {
                var (tuple, portInstance) = this.GetConnectorPort(node, portType);
                // A null port view model means the node has no drawn port yet for this connection.
                // A dynamic port is then created, but only for a port element, whose instance must
                // already be known.
                if (tuple == null)
                {
                    if (portInstance != null && portInstance.IsPortElement)
                    {
                        tuple = (node.Ports as SimPortsViewModel).AddDynamicPort(portInstance);

                        if (tuple is ISimConnectorPortViewModel port2)
                        {
                            // A new port takes the stored length for its side: "In" ports are the
                            // target end, and anything else the source end.
                            port2.Length = portInstance.Direction == "In" ? this.graphicalObject.TargetPortLength : this.graphicalObject.SourcePortLength;
                        }
                    }                    
                }

                // When the connector already has a port, that length wins and the node's default
                // port is removed, so the node does not show both a default and a dynamic port.
                if (port is IConnectorPort connectorPort && tuple is ISimConnectorPortViewModel port1)
                {
                    port1.Length = connectorPort.Length;
                    (node.Ports as SimPortsViewModel).RemoveDefaultPort(port1.Port);
                }
            }
        }

        /// <summary>
        /// Method that sets the to node and port.
        /// </summary>
        [DependsOn(nameof(SimConnectorViewModel.ToPort), nameof(SimConnectorViewModel.ToReference), nameof(SimConnectorViewModel.MultiplePortSwitch), nameof(SimConnectorViewModel.ToPortId))]
        public void SetTargetNodeAndPort()
        {
            var reference = ((IConnectorGraphicalObject)this.connectorInstance.GetGraphicalObject("ParentCanvas")).ToReference;
            var toNode = this.GetNode(this.connectorInstance.ToPort, reference);

            if (PortExists(toNode, this.connectorInstance.ToPort))
            {
                var toPort = this.GetConnectorPortViewModel(toNode, this.connectorInstance.ToPort);

                if (this.connectorNode.TargetNode != toNode)
                {
                    this.connectorNode.TargetNode = toNode;
                }

                if (this.connectorNode.TargetPort != toPort && toPort != null)
                {
                    if (this.connectorNode.TargetPort is IConnectorPort targetPort
                         && toPort is IConnectorPort toPortConnector)
                    {
                        // Carries the old port length to the new target port, mirroring the source
                        // side.
                        toPortConnector.Length = targetPort.Length;
                    }

                    this.connectorNode.TargetPort = toPort;
                }
            }
            else
            {
                // Clears node and port together when the target cannot be resolved.
                this.connectorNode.TargetNode = this.connectorNode.TargetPort = null;
            }
        }

        /// <summary>
        /// Determines whether [contains port] [the specified node].
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="connectorPort">The connector port.</param>
        /// <returns>If the node in contention is connected with the passed in port.</returns>
        private static bool PortExists(INode node, string connectorPort)
        {
            // Port IDs are matched case-insensitively against the full "<model id>.<port name>"
            // string.
            return node != null && node.Ports.Any(port => port.ID != null && port.ID.ToString().Equals(connectorPort, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Updates the end point for connector.
        /// </summary>
        [DependsOn(nameof(SimConnectorViewModel.ToPort))]
        public void UpdateEndPointForConnector()
        {
            // "<ToPath>" is the target-side counterpart of "<FromPath>".
            if (string.Equals(this.connectorInstance.ToPort, "<ToPath>", StringComparison.Ordinal))
            {
                this.graphicalObject.RemovePortLength(nameof(SimConnectorViewModel.TargetPortLength));
                this.graphicalObject.ToReference = string.Empty;
            }
        }
        #endregion

        #region Utility Methods

        /// <summary>
        /// Method that returns a port view model based on connector instance.
        /// </summary>
        /// <param name="node">Node from Canvas that could be the target or source port of a connector instance.</param>
        /// <param name="connectorPort">Name of the connector port.</param>
        /// <returns> Port view model </returns>
        private (IPort, IPortInstance) GetConnectorPort(INode node, string connectorPort)
        {
            var port = (IBasePortViewModel)this.GetConnectorPortViewModel(node, connectorPort);

            if (port != null)
            {
                return (port as IPort, port.Port);
            }

            // Reached only when no port view model exists; the node must then be a model reference
            // whose SimObject is a model, or the casts throw.
            var nodeInstance = (IModel)((IModelReferenceViewModel)node).SimObject;
            var ports = nodeInstance.PortInstances;
            // The text after the first dot is the port name. With no dot, IndexOf returns -1, so
            // the whole string is used.
            var portName = connectorPort.Substring(connectorPort.IndexOf('.') + 1);
            var portInstance = ports.FirstOrDefault(a => a.Name.Equals(portName, StringComparison.OrdinalIgnoreCase));
            if (portInstance != null && portInstance.IsMultiPort)
            {
                // Multi-ports have one instance per connection, named port name plus "[name]". The
                // name is the referenced model's name for connection models and the connector's
                // own name otherwise; for example "Inlet[Pipe3]".
                var suffix = string.Format(CultureInfo.InvariantCulture, "[{0}]", (this.connectorInstance as IConnectionModel) is IConnectionModel conModel ? conModel.ReferencedModel.Name : this.connectorInstance.Name);
                var connectorName = portName + suffix;
                portInstance = ports.FirstOrDefault(a => a.Name.Contains(connectorName, StringComparison.InvariantCultureIgnoreCase));
            }

            return (null, portInstance);
        }
        
        /// <summary>
        /// Gets the connector port view model.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="connectorPort">The connector port.</param>
        /// <returns>Connector port.</returns>
        private IPort GetConnectorPortViewModel(INode node, string connectorPort)
        {
            var port = node.Ports.FirstOrDefault(p => p.ID != null && p.ID.ToString().Equals(connectorPort, StringComparison.OrdinalIgnoreCase));

            // A dock port groups per-connection ports, and the one for this connection is picked
            // by the same "[name]" suffix used for multi-port instances.
            if (port is IDockPort dockPort)
            {
                var suffix = string.Format(CultureInfo.InvariantCulture, "[{0}]", (this.connectorInstance as IConnectionModel) is IConnectionModel conModel ? conModel.ReferencedModel.Name : this.connectorInstance.Name);
                port = dockPort.Ports.FirstOrDefault(p => p.ID != null && p.ID.ToString().Contains(suffix, StringComparison.OrdinalIgnoreCase));
            }

            return port;
        }

        /// <summary>
        /// Clean References
        /// </summary>
        internal void CleanUp()
        {
            // Unsubscribes from both sources before dropping references, so events raised later do
            // not reach this instance and no methods run against null fields.
            this.graphicalObject.PropertyChanged -= this.GenericPropertyChanged;
            this.connectorInstance.PropertyChanged -= this.GenericPropertyChanged;

            this.nodes = null;
            this.connectorNode = null;
            this.connectorInstance = null;
        }
        #endregion
    }
}
