/*
 * Routes dirty item messages for model port condition items through ItemTypeStrategyBase, using a
 * table with a single entry, so only sequence id changes have a strategy here.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.UnitOfWorkStrategies;
using SimCentral.Server.Shared;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// Strategy pattern to handle setting properties in model dirty item loop for specific port condition item types
    /// </summary>
    public class ModelPortConditionItemTypeStrategy : ItemTypeStrategyBase, IUnitOfWorkStrategy<ISimObject>
    {
        private readonly IDictionary<string, IUnitOfWorkStrategy<ISimObject>> attributeStrategies = new Dictionary<string, IUnitOfWorkStrategy<ISimObject>>();

        public ModelPortConditionItemTypeStrategy()
        {
            // AttributeSequenceStrategy sets the child's SequenceId, raises its revision, queues
            // it as dirty and reports no analyze and solve requirement.
            attributeStrategies.Add("SequenceId", new AttributeSequenceStrategy());
        }

        public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
        {
            // What happens for an attribute name that is not in the table is decided by the base
            // helper.
            return IsAnalyzeAndSolveRequired(dirtyItemMsg, attributeStrategies);
        }

        public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
        {
            return ProcessDirtyItem(simObject, work, dirtyItemMsg, attributeStrategies);
        }
    }
}
