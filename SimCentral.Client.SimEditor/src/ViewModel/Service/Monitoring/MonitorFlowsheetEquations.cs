using System;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.EventAggregation;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
	/// <summary>
    /// If a flowsheet's model's FlowsheetEquation collection changes, add / remove the respective SimFlowsheetEquationViewModel node.
	/// </summary>
	[Export(typeof(IMonitoringCollection))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class MonitorFlowsheetEquations : MonitoringCollection<IEquation>
	{
		private readonly IMessageBus messageBus;
		private readonly IClientDataModel clientDataModel;

		/// <summary>Constructor</summary>
		/// <param name="messageBus"></param>
		/// <param name="clientDataModel">Holds client resources.</param>
		[ImportingConstructor]
		public MonitorFlowsheetEquations(IMessageBus messageBus, IClientDataModel clientDataModel)
		{
			messageBus.ThrowIfNullArgument(nameof(messageBus));
			clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));

			this.messageBus = messageBus;
			this.clientDataModel = clientDataModel;
		}

		/// <remarks>
		/// Overriding this method to keep only flowsheet equations that are not hidden
		/// </remarks>
		protected override bool FilterCollection(IEquation instance)
		{
			// Base check runs first, so an unrelated equation is rejected before the type test;
			// equations that are not IFlowsheetEquation, or are hidden, never get a node.
			return base.FilterCollection(instance)
				&& instance is IFlowsheetEquation flowsheetEquation
				&& !flowsheetEquation.IsHidden;
		}

		///<remarks>
		/// Implementation of abstract method in <see cref="MonitoringCollection&lt;T&gt;"/> 
		/// </remarks>
		protected override INode CreateNode(IEquation instance)
		{
			// Cast is valid only because FilterCollection let through IFlowsheetEquation instances
			// alone.
			return new SimFlowsheetEquationViewModel((IFlowsheetEquation)instance, ServerMonitoringContext.Writer, clientDataModel.ClientDataAccess, ServerMonitoringContext.ResourceDictionary);
		}

		///<remarks>
		/// Implementation of abstract method in <see cref="MonitoringCollection&lt;T&gt;"/> 
		/// </remarks>
		public override SimObjectCollection<IEquation> GetRelatedCollection()
		{
			return ServerMonitoringContext.Flowsheet.Equations;
		}

		///<remarks>
		/// Override for <see cref="MonitoringCollection&lt;T&gt;"/> 
		/// </remarks>
		public override void RegisterCollectionChangedEvents()
		{
			// Base registration also pre-populates nodes, so existing equations appear before bus
			// messages are handled.
			base.RegisterCollectionChangedEvents();

			messageBus.Subscribe<FlowsheetEquationMessage>(FlowsheetEquationMessageHandler);
		}

		/// <remarks>
		/// Override for <see cref="MonitoringCollection&lt;T&gt;"/> 
		/// </remarks>
		public override void UnRegisterCollectionChangedEvents()
		{
			// Reverse order of registration, so no bus message arrives after the collection
			// handler is gone.
			messageBus.Unsubscribe<FlowsheetEquationMessage>(FlowsheetEquationMessageHandler);

			base.UnRegisterCollectionChangedEvents();
		}

		internal void FlowsheetEquationMessageHandler(FlowsheetEquationMessage flowsheetEquationMessage)
		{
			// Messages for other flowsheets are ignored; the name match ignores case.
			if (!flowsheetEquationMessage.SimName.Equals(ServerMonitoringContext.Flowsheet.SimName, StringComparison.OrdinalIgnoreCase))
				return;

			if (flowsheetEquationMessage.Action == FlowsheetEquationAction.Add || flowsheetEquationMessage.Action == FlowsheetEquationAction.Update)
			{
				// Update is handled like Add: a fresh node is created and added, whatever node is
				// already shown for that equation.
				var flowsheetEquation = ServerMonitoringContext.Flowsheet.FindEquation(flowsheetEquationMessage.Name);
				// As in FilterCollection, hidden equations are excluded here.
				if (ServerMonitoringContext.AreRelated(flowsheetEquation) && !flowsheetEquation.IsHidden)
				{
					var node = new SimFlowsheetEquationViewModel(flowsheetEquation, ServerMonitoringContext.Writer, clientDataModel.ClientDataAccess, ServerMonitoringContext.ResourceDictionary);					
					ServerMonitoringContext.AddNodes(new SimFlowsheetEquationViewModel[] { node });
					// Input error is refreshed after the node is on the diagram, not before.
					node.UpdateInputError();
				}
			}

			// Lookup by name happens at delete time; if the equation is already gone the removal
			// is handed whatever FindEquation returns.
			if (flowsheetEquationMessage.Action == FlowsheetEquationAction.Delete)
				ServerMonitoringContext.RemoveNodes(new IFlowsheetEquation[] { ServerMonitoringContext.Flowsheet.FindEquation(flowsheetEquationMessage.Name) });

		}
	}
}
