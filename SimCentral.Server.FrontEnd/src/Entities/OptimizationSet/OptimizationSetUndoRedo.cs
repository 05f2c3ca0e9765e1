/*
 * Builds the undo/redo unit of work for an optimization-set entity. The entity's id locates the
 * set in the simulation. Only when the entity's RunState is "RunRequested" does it return a
 * message marking that set dirty with a Run flag; otherwise it returns null.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.OptimizationSet
{
    /// <summary>
    /// Exported under the contract name "OptimizationSet", so a MEF import asking for
    /// IEntityUndoRedo by that name receives this class.
    /// </summary>
    [Export("OptimizationSet", typeof(IEntityUndoRedo))]
    public class OptimizationSetUndoRedo : EntityUndoRedo
    {
        protected override UnitOfWorkMsg CreateUndoRedoUoW(ISimulation simulation, Entity entity, IModelInstance modelInstance)
        {
            // Index 0 of the entity's properties is taken as the set's id.
            long optimizationId = entity.Properties[0].Value.GetLong();
            IOptimizationSet optimizationSet = simulation.OptimizationSetManager.OptimizationSets.FirstOrDefault(s => s.ObjectId == optimizationId);
            UnitOfWorkMsg undoUnitOfWorkMsg = null;
            // The lookup and this check run before the RunState test, so an unknown id throws even
            // when no run was requested.
            if (optimizationSet == null)
            {
                throw new System.ArgumentException(string.Format(CultureInfo.InvariantCulture, "could not find optimization by id: {0}", optimizationId));
            }
            // The name match is ordinal and case-sensitive, and properties with a null name are
            // skipped.
            Property runStateProperty = entity.Properties.FirstOrDefault(a => a.Name != null && a.Name.Equals("RunState", System.StringComparison.Ordinal));
            // If RunState is absent or holds any other value, undoUnitOfWorkMsg stays null and
            // null is returned.
            if (runStateProperty != null && "RunRequested" == runStateProperty.Value.GetString())
            {
                // To Run
                undoUnitOfWorkMsg = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(optimizationSet);
                // DirtyItems holds exactly one item. For example, set 42 named "Opt1" yields one
                // ItemMsg with ObjectId 42, Name "Opt1", ItemType "OptimizationSet" and Bools {
                // Run = true }.
                undoUnitOfWorkMsg.DirtyItems = new[] { new ItemMsg { ObjectId = optimizationSet.ObjectId, Name = optimizationSet.Name, ItemType = "OptimizationSet", Bools = new Dictionary<string, bool> { { "Run", true } } } };
            }

            return undoUnitOfWorkMsg;
        }
    }
}
