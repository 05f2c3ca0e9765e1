/*
 * Routes dirty item messages for variable declaration and parameter items to six attribute
 * strategies. These cover description, favorite, invariant type, global, sequence id and group.
 * Dispatch happens in ItemTypeStrategyBase, which receives the table built in the constructor.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.UnitOfWorkStrategies;
using SimCentral.Server.Shared;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// Strategy pattern to handle setting properties in model dirty item loop for specific variable declaration or parameter item types
    /// </summary>
    public class ParameterItemTypeStrategy : ItemTypeStrategyBase, IUnitOfWorkStrategy<ISimObject>
    {
        private readonly IDictionary<string, IUnitOfWorkStrategy<ISimObject>> attributeStrategies = new Dictionary<string, IUnitOfWorkStrategy<ISimObject>>();

        public ParameterItemTypeStrategy()
        {
            attributeStrategies.Add("Description", new AttributeDescriptionStrategy());
            // The favorite strategy updates a variable's declaration, or a parameter that is not
            // favorite-overridden.
            attributeStrategies.Add("IsFavorite", new AttributeFavoriteStrategy());
            // Registered under InvariantType; the strategy also sets IsInvariant on a variable
            // instance whose source object id matches the message.
            attributeStrategies.Add("InvariantType", new AttributeInvariantStrategy());
            // The global strategy only reads IsGlobal on trackable children before revising and
            // queueing them.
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
