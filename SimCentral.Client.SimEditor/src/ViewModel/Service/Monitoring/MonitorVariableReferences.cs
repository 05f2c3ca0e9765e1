/*
 * Turns each variable reference on the flowsheet into a SimVarRefViewModel node. When the
 * properties service asks for it, it also opens the properties popup for a newly created
 * reference. The service's force flag works as a one-shot request that the next node creation
 * consumes.
 */
using System.ComponentModel.Composition;

using Ixvoto.Utilities.Utilities;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;

using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service.Monitoring
{
    [Export(typeof(IMonitoringCollection))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MonitorVariableReferences : MonitoringCollection<IVariableReference>
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IAutoCompleteManager autoCompleteManager;

        [ImportingConstructor]
        public MonitorVariableReferences(IClientDataModel clientDataModel, IAutoCompleteManager autoCompleteManager)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            autoCompleteManager.ThrowIfNullArgument(nameof(autoCompleteManager));

            this.clientDataModel = clientDataModel;
            this.autoCompleteManager = autoCompleteManager;
        }

        /// <summary>
        /// Set by property import after construction. CreateNode tolerates a null value and then
        /// skips the popup.
        /// </summary>
        [Import]
        public IObjectPropertiesService ObjectPropertiesService { get; set; }

        public override SimObjectCollection<IVariableReference> GetRelatedCollection()
        {
            return ServerMonitoringContext.Flowsheet.GetVariableReferences();
        }

        protected override INode CreateNode(IVariableReference instance)
        {
            var simVarRefViewModel = new SimVarRefViewModel(instance, ServerMonitoringContext.Writer, autoCompleteManager, clientDataModel);

            // The flag is cleared before the popup opens, so only the first reference created
            // after the flag was set gets the popup. If two references are added together, only
            // the first opens it, and it opens before its node is returned.
            if (ObjectPropertiesService != null && ObjectPropertiesService.IsForceShowPopUp)
            {
                ObjectPropertiesService.IsForceShowPopUp = false;
                ObjectPropertiesService.OpenPopupByVariableReference(instance);
            }

            return simVarRefViewModel;
        }
    }
}
