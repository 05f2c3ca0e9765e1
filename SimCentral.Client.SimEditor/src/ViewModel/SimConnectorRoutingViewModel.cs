/*
 * Keeps a diagram connector view model's routing, arrow decorator and intermediate points in step
 * with its connector instance and that instance's "ParentCanvas" graphical object. The constructor
 * subscribes to PropertyChanged on both models and then applies route, arrow and segments once.
 * After that, each property change goes first through the property mapping built from
 * SimConnectorViewModel, then through the method mapping built from this type's DependsOn-marked
 * methods. Route edits go the other way through UpdateConnectorRoute, which changes the graphical
 * object and queues it on the server writer. CleanUp detaches both handlers and drops the
 * references.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel;
using Syncfusion.UI.Xaml.Diagram;
using Ixvoto.Utilities.NotificationObjects;
using System.Collections.ObjectModel;
using System.Windows;


namespace SimCentral.Client.SimEditor.ViewModel
{
	internal class SimConnectorRoutingViewModel : NotificationObjectMapper
	{
		private IConnectorInstance connectorInstance;
		private ISimConnectorViewModel connectorViewModelNode;
		private IServerWriter assignedWriter;
		private readonly IConnectorGraphicalObject graphicalObject;
		/// <summary>
		/// Both mappings are built once in the static constructor and are shared by every instance.
		/// </summary>
		private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;
		private static readonly Dictionary<string, List<string>> PropertiesMapping;
		static SimConnectorRoutingViewModel()
		{
			PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<SimConnectorViewModel>();
			MethodsMapping = GetMethodsMapping<SimConnectorRoutingViewModel>();
		}

		public SimConnectorRoutingViewModel(ISimConnectorViewModel connectorViewModelNode, IServerWriter assignedWriter, IConnectorInstance connectorInstance)
		{
			this.assignedWriter = assignedWriter;
			this.connectorViewModelNode = connectorViewModelNode;
			this.connectorInstance = connectorInstance;
			// Throws when the instance has no "ParentCanvas" graphical object or when that object
			// is not an IConnectorGraphicalObject.
			IConnectorGraphicalObject connectorGraphicalObject = this.connectorInstance.GetGraphicalObject("ParentCanvas") as IConnectorGraphicalObject;
			Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(connectorGraphicalObject, "connectorGraphicalObject", "");

			this.graphicalObject = connectorGraphicalObject;
			// Subscribing comes before the initial sync, and SetRoute runs before
			// LoadSegmentsFromPoints because SetRoute replaces the segment collection that the
			// loaded points then shape.
			SubscribePropertyChanged();
			this.SetRoute();
			this.UpdateArrowDirection();
			this.LoadSegmentsFromPoints();
		}

		private void SubscribePropertyChanged()
		{
			connectorInstance.PropertyChanged += GenericModelPropertyChanged;
			graphicalObject.PropertyChanged += GenericModelPropertyChanged;
		}

		private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			//Update property mapping with simconnectorviewmodel
			MappedPropertyChanged(PropertiesMapping, args);
			//Check if any other functions should be invoked that wasn't defined already in previous mapping
			MappedMethodInvoke(MethodsMapping, args);
		}


		public async Task UpdateConnectorRoute(string newRoutingType)
		{
			// Setting the current route again does nothing, so no write is queued.
			if (this.graphicalObject.Route != newRoutingType)
			{
				//clear dictionary values first to keep only the current routingtype
				this.graphicalObject.GraphicStylePair.Clear();
				//Add the current connector routing type
				this.graphicalObject.GraphicStylePair["Route"] = newRoutingType;
				this.graphicalObject.Route = newRoutingType;
				// The graphical change is queued before the intermediate points are considered for
				// saving.
				await assignedWriter.QueueModelForGraphicalChange(graphicalObject);

				await IntermediatePointsManagementExtensionMethods.ForceSavingIntermediatePointsIfRequired(connectorViewModelNode, newRoutingType, assignedWriter);
			}
		}

		[DependsOn("DirectionArrow")]
		public void UpdateArrowDirection()
		{
			// A decorator is added only when none exists, and length 0.5 in Ratio mode puts it
			// halfway along the connector; other arrow values leave existing decorators untouched.
			if (connectorViewModelNode.DirectionArrow == "Center" && this.connectorViewModelNode.SegmentDecorators == null)
			{
				this.connectorViewModelNode.SegmentDecorators = new ObservableCollection<SegmentDecorator>
				{
					new SegmentDecorator
					{
						RelativeMode = SegmentDecoratorRelativeMode.Ratio,
						Length = 0.5
					}
				};
			}
		}

		[DependsOn("Route")]
		public void SetRoute()
		{
			// If Segments is not an ObservableCollection of IConnectorSegment, the cast gives null
			// and nothing is cleared.
			var currrentSegments = this.connectorViewModelNode.Segments as ObservableCollection<IConnectorSegment>;
			if(currrentSegments != null) currrentSegments.Clear();
			switch (connectorViewModelNode.RoutingType)
			{
				case RoutingType.Orthogonal:
					this.connectorViewModelNode.Segments = new ObservableCollection<IConnectorSegment>() { new OrthogonalSegment() };
					// Orthogonal removes middle-segment thumbs and bridging and sets Inherited,
					// while DamBuster does the reverse on the same three flags. Straight leaves
					// the constraints as they are.
					this.connectorViewModelNode.Constraints = ((this.connectorViewModelNode.Constraints & ~(ConnectorConstraints.MiddleSegmentsThumb | ConnectorConstraints.Bridging)) | ConnectorConstraints.Inherited);
					break;
				case RoutingType.Straight:
					this.connectorViewModelNode.Segments = new ObservableCollection<IConnectorSegment>() { new StraightSegment() };
					break;
				case RoutingType.DamBuster:
					this.connectorViewModelNode.Segments = new ObservableCollection<IConnectorSegment>() { new OrthogonalSegment() };
					this.connectorViewModelNode.Constraints = (this.connectorViewModelNode.Constraints | ConnectorConstraints.MiddleSegmentsThumb | ConnectorConstraints.Bridging) & ~ConnectorConstraints.Inherited;
					break;
			}
		}

		[DependsOn("ConnectorProperties")]
		public void LoadSegmentsFromPoints()
		{
			// Without Info there is nothing to load the segments into.
			if (((IGroupable)connectorViewModelNode).Info==null)
			{
				return;
			}
			if (graphicalObject != null && this.connectorViewModelNode.RoutingType==RoutingType.DamBuster)
			{
				var tempCoordinates = this.graphicalObject.ConnectorProperties.IntermediatePointsCoordinates;
				var intermediatePoints = new List<Point>();
				// The coordinates are flat x,y pairs, so [10, 20, 30, 40] becomes the points
				// (10,20) and (30,40).
				for (int indx = 0; indx < tempCoordinates.Count; indx=indx+2)
				{
					intermediatePoints.Add(new Point(tempCoordinates[indx], tempCoordinates[indx+1]));
				}
				((IConnectorInfo)((IGroupable)connectorViewModelNode).Info).LoadSegments(intermediatePoints);
			}
		}


		internal void CleanUp()
		{
			// graphicalObject is readonly and keeps its reference, while the other fields are
			// nulled, so most other members of this object would fail if called afterwards.
			this.graphicalObject.PropertyChanged -= GenericModelPropertyChanged;
			this.connectorInstance.PropertyChanged -= GenericModelPropertyChanged;
			assignedWriter = null;
			connectorViewModelNode = null;
			connectorInstance = null;
		}
	}
}
