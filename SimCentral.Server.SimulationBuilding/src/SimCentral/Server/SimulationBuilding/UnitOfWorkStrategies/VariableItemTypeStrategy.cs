/*
 * Handles dirty items of type Variable. It passes them to the shared helpers of
 * ItemTypeStrategyBase, together with a map from the attribute names Description, IsFavorite,
 * IsInvariant, IsGlobal, SequenceId and Group to their strategies.
 */
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.UnitOfWorkStrategies;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    public class VariableItemTypeStrategy : ItemTypeStrategyBase, IUnitOfWorkStrategy<ISimObject>
    {
        /// <summary>
        /// Built per instance in the constructor; both interface methods pass this same map, so
        /// adding an attribute here covers both the check and the processing.
        /// </summary>
        private readonly IDictionary<string, IUnitOfWorkStrategy<ISimObject>> attributeStrategies = new Dictionary<string, IUnitOfWorkStrategy<ISimObject>>();

        public VariableItemTypeStrategy()
        {
            attributeStrategies.Add("Description", new AttributeDescriptionStrategy());
            attributeStrategies.Add("IsFavorite", new AttributeFavoriteStrategy());
            attributeStrategies.Add("IsInvariant", new AttributeInvariantStrategy());
            attributeStrategies.Add("IsGlobal", new AttributeGlobalStrategy());
            attributeStrategies.Add("SequenceId", new AttributeSequenceStrategy());
            attributeStrategies.Add("Group", new AttributeGroupStrategy());
        }

        public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
        {
            return IsAnalyzeAndSolveRequired(dirtyItemMsg, attributeStrategies);
        }

        public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
        {
            return ProcessDirtyItem(simObject, work, dirtyItemMsg, attributeStrategies);
        }
    }
}
