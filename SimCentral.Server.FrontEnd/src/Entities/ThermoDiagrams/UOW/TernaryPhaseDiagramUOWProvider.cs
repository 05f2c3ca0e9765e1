/*
 * Unit-of-work provider for ternary phase diagrams. It builds AddTernaryPhaseDiagramData from the
 * first new item and ChangeTernaryPhaseDiagramData from the first dirty item. The shared base
 * class handles layout attributes, rename handling and deletion.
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
    public class TernaryPhaseDiagramUOWProvider: ThermoDiagramUOWProvider
    {
        public override string ItemType => "TernaryPhaseDiagram";

        public override IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            // The text before the first dot of NameKey is taken as the simulation name; for
            // example "Sim1.TPD1" gives "Sim1". A NameKey without a dot is used whole.
            var addTernaryPhaseDiagramData = new AddTernaryPhaseDiagramData(work.NameKey.Split('.')[0]);
            addTernaryPhaseDiagramData.ParseGraphicalProperties(work.NewItems[0]);
            return addTernaryPhaseDiagramData;
        }

        public override IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            var simName = work.NameKey.Split('.')[0];
            var curveName = work.DirtyItems[0].Name;
            var changeTernaryPhaseDiagramData =new ChangeTernaryPhaseDiagramData(simName, curveName, work.DirtyItems[0]);
            // The curve name is the dirty item's Name, and the parsed payload is dropped,
            // returning null, when a "Rename" string is present.
            return ProcessStringsFromDirtyItems(work, changeTernaryPhaseDiagramData) ? changeTernaryPhaseDiagramData : null;
        }
    }
}
