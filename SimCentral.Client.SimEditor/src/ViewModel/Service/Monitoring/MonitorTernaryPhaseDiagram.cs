/*
 * Supplies the flowsheet's ternary phase diagrams as the collection to monitor and builds a
 * SimTernaryPhaseDiagramViewModel node for each one. Each node combines the context's writer and
 * resource dictionary with the data access that is checked and stored at construction.
 */
using System.ComponentModel.Composition;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
    [Export(typeof(IMonitoringCollection))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MonitorTernaryPhaseDiagram : MonitoringCollection<ITernaryPhaseDiagram>
    {
        /// <summary>
        /// Injected once and shared by every ternary diagram node this instance creates.
        /// </summary>
        private readonly IClientDataAccess clientDataAccess;

        [ImportingConstructor]
        public MonitorTernaryPhaseDiagram(IClientDataAccess clientDataAccess)
        {
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));
            this.clientDataAccess = clientDataAccess;
        }

        protected override INode CreateNode(ITernaryPhaseDiagram instance)
        {
            return new SimTernaryPhaseDiagramViewModel(instance, 
                ServerMonitoringContext.Writer, 
                ServerMonitoringContext.ResourceDictionary, clientDataAccess);
        }

        public override SimObjectCollection<ITernaryPhaseDiagram> GetRelatedCollection()
        {
            return ServerMonitoringContext.Flowsheet.GetTernaryPhaseDiagrams();
        }
    }
}
