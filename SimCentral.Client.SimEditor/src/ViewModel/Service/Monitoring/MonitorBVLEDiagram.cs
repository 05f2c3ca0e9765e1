using System.ComponentModel.Composition;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
	/// <summary>
	/// If a flowsheet's model's BvleDiagram collection changes, add / remove the respective SimBVLEDiagramViewModel node.
	/// </summary>
	[Export(typeof(IMonitoringCollection))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class MonitorBVLEDiagram : MonitoringCollection<IBVLEDiagram>
	{
		private readonly IClientDataAccess clientDataAccess;

		/// <summary>Constructor</summary>  
		/// <param name="clientDataAccess">BvleDiagram Information, Current version of resources.</param>    
		[ImportingConstructor]
		public MonitorBVLEDiagram(IClientDataAccess clientDataAccess)
		{
			// Fails at composition time rather than when the first node is created.
			clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));

			this.clientDataAccess = clientDataAccess;
		}

		/// <remarks>
		/// Implementation of abstract method in <see cref="MonitoringCollection&lt;T&gt;"/> 
		/// </remarks>
		protected override INode CreateNode(IBVLEDiagram instance)
		{
			// ServerMonitoringContext is only set by With, so this must not run before the context
			// is assigned.
			return new SimBVLEDiagramViewModel(instance, ServerMonitoringContext.Writer, ServerMonitoringContext.ResourceDictionary, clientDataAccess);
		}

		/// <remarks>
		/// Implementation of abstract method in <see cref="MonitoringCollection&lt;T&gt;"/> 
		/// </remarks>
		public override SimObjectCollection<IBVLEDiagram> GetRelatedCollection()
		{
			// Re-read on every call, so register and unregister must see the same flowsheet or the
			// handler stays attached to the old collection.
			return ServerMonitoringContext.Flowsheet.GetBvleDiagrams();
		}
	}
}
