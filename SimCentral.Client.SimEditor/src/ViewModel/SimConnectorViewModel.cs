using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The connector on the flowsheet canvas behind a connector of the client model. Its ends are
    /// attached to the nodes and ports its graphical object names (through <see cref="SimConnectorThumbs"/>),
    /// its route and arrow follow the graphical object (through <see cref="SimConnectorRoutingViewModel"/>),
    /// and the changes the diagram makes are sent back to the server.
    /// </summary>
    internal class SimConnectorViewModel : NotificationObjectMapper, ISimConnectorViewModel
    {
        private const string ParentCanvas = "ParentCanvas";

        private static readonly Dictionary<string, List<string>> PropertiesMapping = GetPropertiesMapping<SimConnectorViewModel>();

        private readonly SimConnectorThumbs thumbs;
        private readonly SimConnectorRoutingViewModel routing;
        private bool isSelected;
        private object parentGroup;
        private object sourceNode;
        private object targetNode;
        private IPort sourcePort;
        private IPort targetPort;
        private Point sourcePoint;
        private Point targetPoint;
        private object segments;
        private object segmentDecorators;
        private ConnectorConstraints constraints = ConnectorConstraints.Inherited;
        private bool reducedDetails;

        public SimConnectorViewModel(IConnectorInstance connector, IEnumerable<INode> nodes, IServerWriter assignedWriter, IDictionary resourceDictionary, IUserPreferences preferences, IClientDataAccess dataAccess)
        {
            connector.ThrowIfNullArgument(nameof(connector));
            Connector = connector;
            AssignedWriter = assignedWriter;
            ConnectorGraphicalObject = connector.GetGraphicalObject(ParentCanvas) as IConnectorGraphicalObject;
            ConnectorGraphicalObject.ThrowIfNullArgument(nameof(ConnectorGraphicalObject));

            Connector.PropertyChanged += GenericPropertyChanged;
            ConnectorGraphicalObject.PropertyChanged += GenericPropertyChanged;

            // The ends first, then the route, which rebuilds the segments between them.
            thumbs = new SimConnectorThumbs(this, nodes, connector);
            routing = new SimConnectorRoutingViewModel(this, assignedWriter, connector);
        }

        public IConnectorInstance Connector { get; }

        public IConnectorGraphicalObject ConnectorGraphicalObject { get; }

        /// <summary>
        /// Gets the writer that sends the connector's graphical changes to the server.
        /// </summary>
        public IServerWriter AssignedWriter { get; }

        public ISimObject SimObject => Connector;

        public IGraphicalObject GraphicalObject => ConnectorGraphicalObject;

        public string AutomationId => Connector.Name;

        public bool IsConnectionModel => Connector is IConnectionModel;

        public bool HasInputError => Connector.IsError;

        /// <summary>
        /// Gets a value indicating whether the canvas shows the connector with less detail.
        /// </summary>
        public bool IsReducedDetails
        {
            get => reducedDetails;
            private set => SetProperty(ref reducedDetails, value);
        }

        #region Graphical object's names, for the DependsOn maps of the thumbs and the routing

        public string FromReference => ConnectorGraphicalObject.FromReference;

        public string ToReference => ConnectorGraphicalObject.ToReference;

        public string FromPort => Connector.FromPort;

        public string ToPort => Connector.ToPort;

        public long FromPortId => Connector.FromPortId;

        public long ToPortId => Connector.ToPortId;

        /// <summary>
        /// Raised by the model when a multi-port end moves to another of its port instances.
        /// </summary>
        public string MultiplePortSwitch => Connector.GetSValue(nameof(MultiplePortSwitch));

        /// <summary>
        /// Raised by the model when the ends are to be placed again from the graphical object.
        /// </summary>
        public string SetConnectorEndPoints => ConnectorGraphicalObject.GetSValue(nameof(SetConnectorEndPoints));

        public double SourcePortLength => ConnectorGraphicalObject.SourcePortLength;

        public double TargetPortLength => ConnectorGraphicalObject.TargetPortLength;

        public double StartPointPositionX => ConnectorGraphicalObject.StartPointPositionX;

        public double StartPointPositionY => ConnectorGraphicalObject.StartPointPositionY;

        public double EndPointPositionX => ConnectorGraphicalObject.EndPointPositionX;

        public double EndPointPositionY => ConnectorGraphicalObject.EndPointPositionY;

        #endregion

        [DependsOn("DirectionArrow")]
        public string DirectionArrow
        {
            get => ConnectorGraphicalObject.DirectionArrow;
            set => ConnectorGraphicalObject.DirectionArrow = value;
        }

        [DependsOn("Route")]
        public RoutingType RoutingType => Enum.TryParse(ConnectorGraphicalObject.Route, true, out RoutingType routingType) ? routingType : RoutingType.Automatic;

        #region IConnector

        public object ID
        {
            get => Connector.Name;
            set { }
        }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value);
        }

        public object ParentGroup
        {
            get => parentGroup;
            set => SetProperty(ref parentGroup, value);
        }

        /// <summary>
        /// Gets or sets what the diagram knows of the connector while it shows it.
        /// </summary>
        public object Info { get; set; }

        /// <summary>
        /// Gets the connector's labels: none, as nothing makes connector labels (the canvas's empty label
        /// collection, which the reset menu reads).
        /// </summary>
        public ObservableCollection<IAnnotation> Annotations => SimEditorViewModel.EmptyAnnotations;

        public object SourceNode
        {
            get => sourceNode;
            set => SetProperty(ref sourceNode, value);
        }

        public object TargetNode
        {
            get => targetNode;
            set => SetProperty(ref targetNode, value);
        }

        public IPort SourcePort
        {
            get => sourcePort;
            set => SetProperty(ref sourcePort, value);
        }

        public IPort TargetPort
        {
            get => targetPort;
            set => SetProperty(ref targetPort, value);
        }

        public Point SourcePoint
        {
            get => sourcePoint;
            set => SetProperty(ref sourcePoint, value);
        }

        public Point TargetPoint
        {
            get => targetPoint;
            set => SetProperty(ref targetPoint, value);
        }

        public object Segments
        {
            get => segments;
            set => SetProperty(ref segments, value);
        }

        public object SegmentDecorators
        {
            get => segmentDecorators;
            set => SetProperty(ref segmentDecorators, value);
        }

        public ConnectorConstraints Constraints
        {
            get => constraints;
            set => SetProperty(ref constraints, value);
        }

        #endregion IConnector

        private void GenericPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            MappedPropertyChanged(PropertiesMapping, args);
        }

        public void SetSourcePortLength()
        {
            thumbs.SetSourcePortLength();
        }

        public void SetTargetPortLength()
        {
            thumbs.SetTargetPortLength();
        }

        public Task UpdateConnectorRoute(string newRoutingType)
        {
            return routing.UpdateConnectorRoute(newRoutingType);
        }

        /// <summary>
        /// The model type the connector was made with: the one the server stored with it, else
        /// the connector's own.
        /// </summary>
        public string GetUsingModelType()
        {
            var usingModelType = Connector.GetSValue(ConnectionModelConstants.UsingModelTypeName);
            return string.IsNullOrEmpty(usingModelType) ? Connector.FullModelType : usingModelType;
        }

        /// <summary>
        /// Replaces the segments by ones through the given points, where the route keeps bend points.
        /// </summary>
        public Task UpdateSegmentsFromPointsIfRequired(IReadOnlyCollection<Point> points)
        {
            if (this.RequiresIntermediatePoints() && Info is IConnectorInfo info)
            {
                info.LoadSegments(points.Skip(1).Take(Math.Max(0, points.Count - 2)));
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Replaces the segments and stores the inner points on the graphical object for the server.
        /// </summary>
        public async Task UpdateAllPoints(IReadOnlyCollection<Point> points)
        {
            await UpdateSegmentsFromPointsIfRequired(points);
            await this.SaveIntermediatePoints(points.Skip(1).Take(Math.Max(0, points.Count - 2)), AssignedWriter);
        }

        /// <summary>
        /// Loads the stored bend points into the segments, once the diagram shows the connector.
        /// </summary>
        public void LoadSegmentsFromPoints()
        {
            routing.LoadSegmentsFromPoints();
        }

        public void QueueModelForGraphicalChange()
        {
            AssignedWriter?.QueueModelForGraphicalChange(ConnectorGraphicalObject);
        }

        /// <summary>
        /// Sends the ends' new references, ports and positions, as the diagram left them after a
        /// thumb was dragged, to the server.
        /// </summary>
        public Task UpdateEndPointsOnServer(GraphicalContainerInfo info, string thumbName)
        {
            var doubles = info.GraphicalDoubles ?? new Dictionary<string, double>();
            if (SourcePort == null)
            {
                doubles[nameof(StartPointPositionX)] = Math.Round(SourcePoint.X, 2);
                doubles[nameof(StartPointPositionY)] = Math.Round(SourcePoint.Y, 2);
            }

            if (TargetPort == null)
            {
                doubles[nameof(EndPointPositionX)] = Math.Round(TargetPoint.X, 2);
                doubles[nameof(EndPointPositionY)] = Math.Round(TargetPoint.Y, 2);
            }

            return ConnectorGraphicalObject.UpdateGraphicalObject(info.Strings, null, doubles);
        }

        public void ReduceDetails(bool reduceRequired)
        {
            IsReducedDetails = reduceRequired;
        }

        #region IStyleManagement

        public void FillColor(string appliedSelectedColor)
        {
        }

        public void ApplyFontStyle(string styleType, string selectedFontStyle)
        {
            AssignedWriter?.QueueModelForGraphicalChange(ConnectorGraphicalObject, styleType, selectedFontStyle);
        }

        public void ApplyBorderStyle(string selectedBorderStyle)
        {
            AssignedWriter?.QueueModelForGraphicalChange(ConnectorGraphicalObject, "ConnectorStyle", selectedBorderStyle);
        }

        public void ApplyBorderColor(string selectedBorderColor)
        {
            AssignedWriter?.QueueModelForGraphicalChange(ConnectorGraphicalObject, "ConnectorColor", selectedBorderColor);
        }

        public void ApplyBorderThickness(string borderThickness)
        {
            AssignedWriter?.QueueModelForGraphicalChange(ConnectorGraphicalObject, "ConnectorThickness", borderThickness);
        }

        #endregion IStyleManagement

        #region Clean up

        public void CleanUp()
        {
            Connector.PropertyChanged -= GenericPropertyChanged;
            ConnectorGraphicalObject.PropertyChanged -= GenericPropertyChanged;
            thumbs.CleanUp();
            routing.CleanUp();
        }

        public void PostCleanUp()
        {
            SourceNode = TargetNode = null;
            SourcePort = TargetPort = null;
        }

        public void Dispose()
        {
            CleanUp();
            PostCleanUp();
        }

        #endregion Clean up
    }
}
