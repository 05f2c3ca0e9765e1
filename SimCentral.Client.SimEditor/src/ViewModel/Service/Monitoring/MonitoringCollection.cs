using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
	///<summary><summary>
	///  Monitors modifications of diagram elements like Equation and Heat Curves etc
	///  to update UI.
	///</summary></summary>
	///<typeparam name="T"></typeparam>
	public abstract class MonitoringCollection<T> : IMonitoringCollection, ISetContext<IMonitoringCollection, IServerMonitoringContext> where T : class, IGraphicalObject
	{
		/// <summary>Contextual information for the Graphical Flowsheet Editor Document, Content View Model.</summary>
		protected IServerMonitoringContext ServerMonitoringContext;

		/// <summary>
		///	Create the diagram's nodes for the given model's collection
		/// </summary>
		/// <param name="instance">A Flowsheet's model - BvleDiagram, Equation, GraphicalFlowsheet, PrivateHeatCurve.</param>
		protected abstract INode CreateNode(T instance);

		///<summary>Gets Items from Database based on current Flowsheet.</summary>		
		public abstract SimObjectCollection<T> GetRelatedCollection();

		///<remarks><para><see cref="ISetContext.With(IContext)"/></para></remarks>
		public IMonitoringCollection With(IServerMonitoringContext context)
		{
			// Must be called before any register call; every other member reads this context.
			ServerMonitoringContext = context;
			return this;
		}

		///<summary> Monitors creation and deletion of Graphical Flowsheet in the database.</summary>
		public virtual void RegisterCollectionChangedEvents()
		{
			// Handler is attached before pre-populating, so an item added during pre-population is
			// not missed, though it could then get a node twice.
			GetRelatedCollection().CollectionChanged += CollectionChanged;
			PrePopulate();
		}

		///<summary> Removes monitoring of creation and deletion in the database.</summary>
		public virtual void UnRegisterCollectionChangedEvents()
		{
			// The collection handler and the per-item PropertyChanged handlers are detached.
			GetRelatedCollection().CollectionChanged -= CollectionChanged;
			UnmonitorForMoveBetweenFlowsheet(GetRelatedCollection());
		}

		///<summary>Collections of this kind do not monitor connectors.</summary> 
		public bool IsMonitoringConnectors()
		{
			return false;
		}

		///<summary>Called before CollectionChanged monitoring begins.</summary>
		private void PrePopulate()
		{
			// Every item gets the move handler, even ones the filter rejects, so a later move into
			// this flowsheet can still add its node.
			MonitorForMoveBetweenFlowsheet(GetRelatedCollection());
			// Nodes are made only for items passing FilterCollection.
			ServerMonitoringContext.AddNodes(GetRelatedCollection().Where(FilterCollection).Select(CreateNode));
		}

		///<summary> Handler when the collection is changed by add, remove.</summary> 
		public void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Replace, Move and Reset are ignored, so those changes neither add nor remove nodes.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Cast throws if the collection raises an item that is not T.
					var added = e.NewItems.Cast<T>();
					MonitorForMoveBetweenFlowsheet(added);
					ServerMonitoringContext.AddNodes(added.Where(FilterCollection).Select(CreateNode));
					break;

				case NotifyCollectionChangedAction.Remove:
					var removed = e.OldItems.Cast<T>();
					UnmonitorForMoveBetweenFlowsheet(removed);
					// Removal is filtered too, so an item that no longer passes AreRelated keeps
					// its node.
					ServerMonitoringContext.RemoveNodes(removed.Where(FilterCollection));
					break;
			}
		}

		/// <summary>
		/// This method is used in Add/Remove monitoring to filter out items from database that are needed to monitor in GFE.
		/// </summary>
		/// <param name="instance">Object need to filter in Flowsheet.</param>
		/// <returns>False, if you don't want to filter collection in Flowsheet Database.</returns>
		protected virtual bool FilterCollection(T instance)
		{
			// Default filter: an item belongs here only if the context relates it to the current
			// flowsheet.
			return ServerMonitoringContext.AreRelated(instance);
		}

		private void MonitorForMoveBetweenFlowsheet(IEnumerable<IGraphicalObject> graphicalObjects)
		{
			//Although this is set for PropertyChanged for GraphicalFlowsheet/GraphicalCircle/GraphicalTriangle 
			//and only the graphical flowsheet will change its instance in OwnerFlowsheetId, 
			//I am putting this at MonitoringCollection level to have a consistent way of monitoring move to flowsheet for all graphical objects.
			foreach (var instance in graphicalObjects)
			{
				instance.PropertyChanged += MoveBetweenFlowsheetIfRequired;
			}
		}

		private void UnmonitorForMoveBetweenFlowsheet(IEnumerable<IGraphicalObject> graphicalObjects)
		{
			foreach (var instance in graphicalObjects)
			{
				instance.PropertyChanged -= MoveBetweenFlowsheetIfRequired;
			}
		}

		/// <summary>
		/// Attached for each item, so an item added twice without a remove gets the handler twice
		/// and reacts twice.
		/// </summary>
		private void MoveBetweenFlowsheetIfRequired(object sender, PropertyChangedEventArgs e)
		{
			var graphicalObject = (T)sender;
			// Only an owner flowsheet change matters; other property changes are ignored.
			if (e.PropertyName == nameof(IGraphicalObject.OwnerFlowsheetId))
			{
				// Moving in adds a new node, moving out removes it; a change that keeps the item
				// related adds another node.
				if (FilterCollection(graphicalObject))
					ServerMonitoringContext.AddNodes(new[] { CreateNode(graphicalObject) });
				else
					ServerMonitoringContext.RemoveNodes(new[] { graphicalObject });
			}
		}
	}
}
