/*
 * Supplies the flowsheet's phase envelopes as the collection to monitor and turns each envelope
 * into a SimPhaseEnvelopeViewModel node. The writer and resource dictionary come from the
 * monitoring context, and the data access comes from construction.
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
    public class MonitorPhaseEnvelope : MonitoringCollection<IPhaseEnvelope>
    {
        /// <summary>
        /// Checked for null at construction and handed to every node this instance creates, so all
        /// of its envelope nodes share one data access.
        /// </summary>
        private readonly IClientDataAccess clientDataAccess;

        [ImportingConstructor]
        public MonitorPhaseEnvelope(IClientDataAccess clientDataAccess)
        {
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));
            this.clientDataAccess = clientDataAccess;
        }

        protected override INode CreateNode(IPhaseEnvelope instance)
        {
            return new SimPhaseEnvelopeViewModel(instance,
                ServerMonitoringContext.Writer,
                ServerMonitoringContext.ResourceDictionary, clientDataAccess);
        }

        public override SimObjectCollection<IPhaseEnvelope> GetRelatedCollection()
        {
            return ServerMonitoringContext.Flowsheet.GetPhaseEnvelopes();
        }
    }
}
