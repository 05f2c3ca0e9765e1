/*
 * Gives monitoring collections the canvas operations they call: reading the flowsheet, resources,
 * writer and current diagram items, and adding or removing nodes and connectors.
 */
using System.Collections;
using System.Collections.Generic;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
	/// <summary>
	/// The canvas as the monitoring collections see it (implemented by <see cref="ServerMonitoring"/>).
	/// </summary>
	public interface IServerMonitoringContext
	{
		IFlowsheet Flowsheet { get; }

		IDictionary ResourceDictionary { get; }

		IServerWriter Writer { get; }

		IEnumerable<INode> Nodes { get; }

		IEnumerable<IConnector> Connectors { get; }

		bool AreRelated(IGraphicalObject graphicalObject);

		void AddNodes(IEnumerable<INode> nodes);

		/// <summary>
		/// Connector collections are registered after node collections, so the nodes a connector
		/// joins are added first.
		/// </summary>
		void AddConnectors(IEnumerable<IConnector> connectors);

		/// <summary>
		/// Removal takes the simulation objects of any ISimObject type, while adding takes the
		/// diagram items.
		/// </summary>
		void RemoveNodes<T>(IEnumerable<T> nodeCollection) where T : ISimObject;

		void RemoveConnectors<T>(IEnumerable<T> nodeCollection) where T : ISimObject;
	}
}
