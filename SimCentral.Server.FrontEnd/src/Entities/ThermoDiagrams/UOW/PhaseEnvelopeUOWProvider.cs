/*
 * Unit-of-work provider for phase envelopes. It parses new items into AddPhaseEnvelopeData and
 * dirty items into ChangePhaseEnvelopeData, and relies on the base class for canvas layout strings
 * and for turning down renames.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.ComponentModel.Composition;


namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
    [Export(typeof(IUOWProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PhaseEnvelopeUOWProvider: ThermoDiagramUOWProvider
    { 
        public override string ItemType => "PhaseEnvelope";

        public override IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            // NameKey up to its first dot names the simulation; for example "Sim1.PE1" gives
            // "Sim1". Only NewItems[0] provides graphical properties.
            var addPhaseEnvelopeData = new AddPhaseEnvelopeData(work.NameKey.Split('.')[0]);
            addPhaseEnvelopeData.ParseGraphicalProperties(work.NewItems[0]);
            return addPhaseEnvelopeData;
        }

        public override IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            var simName = work.NameKey.Split('.')[0];
            var curveName = work.DirtyItems[0].Name;
            var changePhaseEnvelopeData = new ChangePhaseEnvelopeData(simName, curveName, work.DirtyItems[0]);
            // A dirty item with a "Rename" string yields null, after its layout strings have
            // already been copied into the discarded payload.
            return ProcessStringsFromDirtyItems(work, changePhaseEnvelopeData) ? changePhaseEnvelopeData : null;
        }
    }
}
