/*
 * Mirrors server-side simulation objects onto a diagram editor as an exported editor plugin. The
 * constructor takes every imported monitoring collection, puts the connector-monitoring ones last,
 * and passes this object to each as its context. Initialize binds the diagram view model, creates
 * the writer and then has each collection register its change events. After that, the collections
 * call back through AddNodes, AddConnectors, RemoveNodes and RemoveConnectors to keep the
 * diagram's nodes, connectors and level-of-detail registrations in step. Dispose unregisters the
 * events, disposes the writer and drops the view model.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities.Utilities;
using Syncfusion.UI.Xaml.Diagram;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.Service.Monitoring;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
	[Export(typeof(ISimEditorPlugin))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class ServerMonitoring : IServerMonitoring, ISimEditorPlugin, IServerMonitoringContext
	{
		private ISimulationEditorDiagramViewModel simulationViewModel;
		private readonly IReadOnlyList<IMonitoringCollection> collections;

		[ImportingConstructor]
		public ServerMonitoring(IClientDataModel clientDataModel, [ImportMany] IEnumerable<IMonitoringCollection> monitoringCollections)
		{
			clientDataModel.ThrowIfNullArgument("clientDataModel");
			monitoringCollections.ThrowIfNullArgument("monitoringCollections");

			// OrderBy is stable, so collections that monitor connectors move behind the rest in
			// their import order: [C1, N1, N2] becomes [N1, N2, C1].
			collections = monitoringCollections
				.OrderBy(a => a.IsMonitoringConnectors() ? 1 : 0).ToList();

			foreach (var monitoringCollection in collections)
			{
				// The context is handed over before Initialize, while simulationViewModel is still
				// null, so members that read it cannot be used until Initialize has run.
				monitoringCollection.With(this);
			}
		}

		public void AddNodes(IEnumerable<INode> nodes)
		{
			// The input is enumerated once, so the registration loop and AddRange see the same
			// items.
			var nodeCollection = nodes.ToList();
			foreach (var simGraphicalObjectViewModel in nodeCollection)
			{
				if (simGraphicalObjectViewModel is ISupportLevelOfDetail supportLevelOfDetail)
				{
					simulationViewModel.RegisterLevelOfDetailObject(supportLevelOfDetail);
				}
			}

			simulationViewModel.Nodes.AddRange(nodeCollection);
		}

		public void AddConnectors(IEnumerable<IConnector> connectors)
		{
			var connectorCollection = connectors.ToList();
			foreach (var simGraphicalObjectViewModel in connectorCollection)
			{
				if (simGraphicalObjectViewModel is ISupportLevelOfDetail supportLevelOfDetail)
				{
					simulationViewModel.RegisterLevelOfDetailObject(supportLevelOfDetail);
				}
			}
			simulationViewModel.Connectors.AddRange(connectorCollection);
		}

		public IServerWriter Writer { get; private set; }

		public IEnumerable<INode> Nodes => simulationViewModel.Nodes;

		public IEnumerable<IConnector> Connectors => simulationViewModel.Connectors;

		/// <summary>
		/// Related means the object's numeric owner id equals the shown flowsheet's ObjectId, with
		/// 0 used when none is shown. For example, "42" matches ObjectId 42 but not a missing
		/// flowsheet. A null object or a non-numeric id counts as related only when no graphical
		/// flowsheet is shown.
		/// </summary>
		public bool AreRelated(IGraphicalObject graphicalObject)
		{
			if (graphicalObject != null && long.TryParse(graphicalObject.OwnerFlowsheetId, out var resultSimObjectId))
			{
				return resultSimObjectId.Equals(simulationViewModel.GraphicalFlowsheet?.ObjectId ?? 0L);
			}

			return simulationViewModel.GraphicalFlowsheet == null;
		}

		public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
		{
			this.simulationViewModel = viewModel;
			Writer = new ServerWriter(this.simulationViewModel.Flowsheet, new ItemMsgGeneratorForGraphicalUpdates());
			// This runs after the view model and writer are set, so change handlers that fire
			// afterwards can use them.
			RegisterCollectionChangedEvents();
		}

		private void RegisterCollectionChangedEvents()
		{
			foreach (var monitoringCollection in collections)
			{
				monitoringCollection.RegisterCollectionChangedEvents();
			}
		}

		/// <summary>
		/// Binds the view model and the given writer but registers no collection events.
		/// </summary>
		internal void Initialize(ISimulationEditorDiagramViewModel viewModel, IServerWriter serverWriter)
		{
			this.simulationViewModel = viewModel;
			Writer = serverWriter;
		}

		public System.Collections.IDictionary ResourceDictionary
		{
			get { return this.simulationViewModel.ResourceDictionary; }

		}

		public void RemoveNodes<T>(IEnumerable<T> nodeCollection) where T : ISimObject
		{
			foreach (var item in nodeCollection)
			{
				// Nodes are matched by reference to their GraphicalObject. Items with no node are
				// skipped. Every node is cast to ISimGraphicalObjectViewModel while searching.
				var simGraphicalObjectViewModel = simulationViewModel.Nodes.FirstOrDefault(n => ((ISimGraphicalObjectViewModel) n).GraphicalObject == (object)item);
				if (simGraphicalObjectViewModel != null)
				{
					RemoveNode(simGraphicalObjectViewModel);
				}
			}
		}

		/// <summary>
		/// CleanUp runs while the node is still on the diagram, and PostCleanUp runs only after its
		/// removal, its tab removal and its level-of-detail unregistration.
		/// </summary>
		private void RemoveNode(INode node)
		{
			((IBaseViewModel)node).CleanUp();
			simulationViewModel.Nodes.Remove(node);
			simulationViewModel.RemoveFlowSheetTab(node);
			UnregisterLevelOfDetailObject(node as ISupportLevelOfDetail);
			((IBaseViewModel)node).PostCleanUp();
		}

		public void RemoveConnectors<T>(IEnumerable<T> nodeCollection) where T : ISimObject
		{
			foreach (var item in nodeCollection)
			{
				var connector = simulationViewModel.Connectors.FirstOrDefault(n => ((ISimGraphicalObjectViewModel)n).GraphicalObject == (object)item);
				if (connector != null)
				{
					RemoveConnector(connector);
				}
			}
		}

		private void RemoveConnector(IConnector connector)
		{
			((IBaseViewModel)connector).CleanUp();
			simulationViewModel.Connectors.Remove(connector);
			UnregisterLevelOfDetailObject(connector as ISupportLevelOfDetail);
			((IBaseViewModel)connector).PostCleanUp();
		}

		private void UnregisterLevelOfDetailObject(ISupportLevelOfDetail supportLevelObject)
		{
			// Null when the node or connector does not support level of detail, so there is
			// nothing to unregister.
			if (supportLevelObject != null)
			{
				simulationViewModel.UnregisterLevelOfDetailObject(supportLevelObject);
			}
		}

		public void Dispose()
		{
			UnRegisterCollectionChangedEvents();
			this.Writer.Dispose(); this.Writer = null;
			this.simulationViewModel = null;
		}

		private void UnRegisterCollectionChangedEvents()
		{
			foreach (var monitoringCollection in collections)
			{
				monitoringCollection.UnRegisterCollectionChangedEvents();
			}
		}

		public IFlowsheet Flowsheet { get { return this.simulationViewModel.Flowsheet; } }
	}
}
