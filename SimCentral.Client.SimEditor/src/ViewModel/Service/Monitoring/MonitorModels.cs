/*
 * Mirrors the graphical objects of the flowsheet's submodels as diagram nodes. The
 * reference-collection base does the subscribing and filtering, and this class only names the
 * collection to watch and builds each node.
 */
using System.ComponentModel.Composition;

using Ixvoto.Utilities.Utilities;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
    [Export(typeof(IMonitoringCollection))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MonitorModels : MonitoringReferenceCollection<IModel>
    {
        private readonly IClientDataModel clientDataModel;

        [ImportingConstructor]
        public MonitorModels(IClientDataModel clientDataModel)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            this.clientDataModel = clientDataModel;
        }

        protected override INode CreateNode(IGraphicalObject instance)
        {
            // Each node takes the writer and resource dictionary from the monitoring context set
            // through With, plus the client's preferences and data access from the data model
            // injected at construction.
            return new ModelReferenceViewModel(instance, ServerMonitoringContext.Writer,
                                               ServerMonitoringContext.ResourceDictionary,
                                               clientDataModel.Preferences, clientDataModel.ClientDataAccess);
        }

        public override SimObjectCollection<IModel> GetRelatedCollection()
        {
            return ServerMonitoringContext.Flowsheet.Submodels;
        }
    }
}
