/*
 * Mirrors the graphical objects held by the flowsheet's profiles as SimProfileViewModel nodes and
 * relies on the reference-collection base for subscriptions and relation filtering. The data model
 * and message service are checked for null at construction and then handed to every node built
 * here.
 */
using System.ComponentModel.Composition;

using Ixvoto.Utilities.Utilities;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;

using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
    [Export(typeof(IMonitoringCollection))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MonitorProfiles : MonitoringReferenceCollection<IProfile>
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IDisplayMessageService displayMessageService;

        [ImportingConstructor]
        public MonitorProfiles(IClientDataModel clientDataModel, IDisplayMessageService displayMessageService)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            displayMessageService.ThrowIfNullArgument(nameof(displayMessageService));
            this.clientDataModel = clientDataModel;
            this.displayMessageService = displayMessageService;
        }

        protected override INode CreateNode(IGraphicalObject instance)
        {
            // The base passes plain graphical objects, so each one reaching here must implement
            // IPlotReference, or the cast throws InvalidCastException before any node exists.
            return new SimProfileViewModel((IPlotReference)instance, ServerMonitoringContext.Writer, ServerMonitoringContext.ResourceDictionary, clientDataModel.ClientDataAccess, displayMessageService);
        }

        public override SimObjectCollection<IProfile> GetRelatedCollection()
        {
            return ServerMonitoringContext.Flowsheet.Profiles;
        }
    }
}
