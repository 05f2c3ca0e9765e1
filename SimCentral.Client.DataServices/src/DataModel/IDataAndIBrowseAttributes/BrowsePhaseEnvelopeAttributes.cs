/*
 * Maintains a flowsheet's phase envelopes from browse entity data, matching an entity's
 * "ObjectKey" against each envelope's ObjectId. Add and update both go through AddOrUpdate. When
 * the key is unknown it creates an envelope with its fluid composition; it then populates metadata
 * and graphics, appends a new envelope to the flowsheet, and finally updates the fluid
 * composition, passing whether the envelope is new. Removal clears the envelope's subscriptions,
 * detaches it from the flowsheet and runs its cleanup.
 */
using System.ComponentModel.Composition;
using System.Linq;

using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// Metadata for the flowsheet creation and relationships
    /// </summary>
    [ExportBrowseMonitorCollection(typeof(IPhaseEnvelope))]
    [BrowseTypeAttributes("PhaseEnvelope", typeof(IBrowseTypeAttributes<IFlowsheet>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowsePhaseEnvelopeAttributes : SingleTypeIBrowseCollectionAttributes<IFlowsheet>, IBrowsePhaseEnvelopeAttributes
    {
        /// <summary>
        /// MEF uses this parameterless constructor, which takes the shared queue manager from
        /// BrowseItemQueueManager.Instance. The other constructor accepts any manager.
        /// </summary>
        [ImportingConstructor]
        public BrowsePhaseEnvelopeAttributes() : this(BrowseItemQueueManager.Instance.Value)
        {
        }

        public BrowsePhaseEnvelopeAttributes(IBrowseItemQueueManager browseItemQueueManager) : base(browseItemQueueManager)
        {
        }

        /// <summary>
        /// Adds the new phase envelope to the flowsheet if a phase envelope with the same name
        /// does not already exist.
        /// </summary>
        public override void AddObject(IFlowsheet parent, EntityParser entityParser)
        {
            // Add and update share one path, so an add for a key that already exists updates that
            // envelope instead of creating a second one.
            AddOrUpdate(parent, entityParser);
        }

        /// <summary>
        /// Updates the phase envelope with the new data.
        /// </summary>
        public override void UpdateObject(IFlowsheet parent, EntityParser entityParser)
        {
            AddOrUpdate(parent, entityParser);
        }

        public override void RemoveObject(IFlowsheet flowsheet, EntityParser entityParser)
        {
            // An unknown key finds nothing, and the removal does nothing.
            IPhaseEnvelope phaseEnvelope = GetPhaseEnvelope(flowsheet, entityParser);

            if (phaseEnvelope != null)
            {
                // Subscriptions are cleared before the envelope leaves the flowsheet, and cleanup
                // runs last.
                phaseEnvelope.Monitoring.ClearAllSubscription(phaseEnvelope.Sim);

                flowsheet.GetPhaseEnvelopes().Remove(phaseEnvelope);

                phaseEnvelope.OnCleanupCalled();
            }
        }

        private static void AddOrUpdate(IFlowsheet flowsheet, EntityParser entityParser)
        {
            IPhaseEnvelope phaseEnvelope = GetPhaseEnvelope(flowsheet, entityParser);
            // True only when no envelope with this key existed and one is created below. It
            // controls the append to the flowsheet and is passed to UpdateFluidComposition.
            bool containsPhaseEnvelope = false;
            if (phaseEnvelope == null)
            {
                var phaseEnvelopeId = GetPhaseEnvelopeId(entityParser);
                var phaseEnvelopeName = GetPhaseEnvelopeName(entityParser);
                phaseEnvelope = new PhaseEnvelope(flowsheet, phaseEnvelopeName)
                {
                    ObjectId = phaseEnvelopeId
                };
                BrowseItemAttributes.AddFluidComposition(entityParser, phaseEnvelope);
                containsPhaseEnvelope = true;
            }

            //populate metadata info
            entityParser.Populate(phaseEnvelope);

            //update view, position info
            BrowseItemAttributes.UpdateGraphicalObject(entityParser, phaseEnvelope);

            // A new envelope joins the flowsheet only after its metadata and graphical data have
            // been filled in.
            if (containsPhaseEnvelope)
            {
                flowsheet.GetPhaseEnvelopes().Add(phaseEnvelope);
            }

            //update phase envelope composition change
            BrowseItemAttributes.UpdateFluidComposition(entityParser, phaseEnvelope, containsPhaseEnvelope);
        }

        private static string GetPhaseEnvelopeName(EntityParser entityParser)
        {
            return entityParser.GetPropertyValue<string>("Name");
        }

        private static long GetPhaseEnvelopeId(EntityParser entityParser)
        {
            // ObjectKey serves both as the lookup key and as the ObjectId given to newly created
            // envelopes.
            return entityParser.GetPropertyValue<long>("ObjectKey");
        }

        private static IPhaseEnvelope GetPhaseEnvelope(IFlowsheet flowsheet, EntityParser entityParser)
        {
            var phaseEnvelopeId = GetPhaseEnvelopeId(entityParser);
            // Returns the first envelope with a matching ObjectId, or null when none matches.
            return flowsheet.GetPhaseEnvelopes().FirstOrDefault(c => c.ObjectId == phaseEnvelopeId);
        }
    }
}
