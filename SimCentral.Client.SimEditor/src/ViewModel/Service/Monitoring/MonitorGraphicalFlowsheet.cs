using System.ComponentModel.Composition;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
	/// <summary>
	/// If a flowsheet's model's GraphicalFlowsheet collection changes, add / remove the respective SimGraphicalFlowsheetViewModel node.
	/// </summary>
	[Export(typeof(IMonitoringCollection))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class MonitorGraphicalFlowsheet : MonitoringCollection<IGraphicalFlowsheet>
	{
		private readonly IClientDataAccess clientDataAccess;


		/// <summary>Constructor</summary>  
		/// <param name="clientDataAccess">GraphicalFlowsheet Information, Current version of resources.</param>    
		[ImportingConstructor]
		public MonitorGraphicalFlowsheet(IClientDataAccess clientDataAccess)
		{
			// Fails at composition time rather than when the first node is created.
			clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));

			this.clientDataAccess = clientDataAccess;
		}

		///<remarks>
		/// Implementation of abstract method in <see cref="MonitoringCollection&lt;T&gt;"/> 
		/// </remarks>
		protected override INode CreateNode(IGraphicalFlowsheet instance)
		{
			// The owner is cast to IFlowsheet, so a graphical flowsheet whose Owner is another
			// kind of object throws here.
			return new SimGraphicalFlowsheetViewModel((IFlowsheet)instance.Owner, instance, ServerMonitoringContext.ResourceDictionary, ServerMonitoringContext.Writer, clientDataAccess);
		}

		///<remarks>
		/// Implementation of abstract method in <see cref="MonitoringCollection&lt;T&gt;"/> 
		/// </remarks>
		public override SimObjectCollection<IGraphicalFlowsheet> GetRelatedCollection()
		{
			// Re-read on every call, so register and unregister must see the same flowsheet.
			return ServerMonitoringContext.Flowsheet.GetGraphicalFlowsheets();
		}
	}
}
