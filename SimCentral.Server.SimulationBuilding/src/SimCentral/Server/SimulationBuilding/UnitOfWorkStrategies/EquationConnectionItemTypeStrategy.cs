/*
 * Routes dirty item messages for equation connection items to the strategy for each attribute:
 * description or sequence id. The dispatch itself is done by the ItemTypeStrategyBase helpers,
 * which receive this class's attribute table.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.UnitOfWorkStrategies;
using SimCentral.Server.Shared;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// Strategy pattern to handle setting properties in model dirty item loop for specific equation connection item types
    /// </summary>
    public class EquationConnectionItemTypeStrategy : ItemTypeStrategyBase, IUnitOfWorkStrategy<ISimObject>
    {
        /// <summary>
        /// Maps an attribute name to the strategy that applies it; the table is filled once in the
        /// constructor and afterwards is only passed to the base helpers.
        /// </summary>
        private readonly IDictionary<string, IUnitOfWorkStrategy<ISimObject>> attributeStrategies = new Dictionary<string, IUnitOfWorkStrategy<ISimObject>>();

        public EquationConnectionItemTypeStrategy()
        {
            // Dictionary.Add throws on a duplicate key, so each attribute name can be registered
            // only once.
            attributeStrategies.Add("Description", new AttributeDescriptionStrategy());
            attributeStrategies.Add("SequenceId", new AttributeSequenceStrategy());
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
