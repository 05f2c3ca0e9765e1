/*
 * Unit-of-work provider for heat curves. It turns a new-item message into an AddHeatCurveData and
 * a dirty-item message into a ChangeHeatCurveData. Layout string handling and the rename check
 * come from ThermoDiagramUOWProvider.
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
    public class HeatCurveUOWProvider: ThermoDiagramUOWProvider
    {
        public override string ItemType => "HeatCurve";

        public override IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
        {
            // The simulation name is the part of NameKey before the first dot; for example
            // "Sim1.HC1" gives "Sim1". Graphical properties come from the first new item only.
            var addHeatCurveData = new AddHeatCurveData(work.NameKey.Split('.')[0]);
            addHeatCurveData.ParseGraphicalProperties(work.NewItems[0]);
            return addHeatCurveData;
        }

        public override IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
        {
            var simName = work.NameKey.Split('.')[0];
            var curveName = work.DirtyItems[0].Name;
            var changeHeatCurveData =new ChangeHeatCurveData(simName, curveName, work.DirtyItems[0]);
            // Returns null when the dirty item carries a "Rename" string, so such a change
            // produces no payload here.
            return ProcessStringsFromDirtyItems(work, changeHeatCurveData) ? changeHeatCurveData : null;
        }
    }
}
