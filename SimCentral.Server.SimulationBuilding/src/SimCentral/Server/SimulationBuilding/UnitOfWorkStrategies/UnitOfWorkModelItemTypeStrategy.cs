/*
 * Decides whether a model unit of work's dirty items force analyse and solve, and applies those
 * items to the matching flowsheet models. Each dirty item is dispatched by its ItemType to the
 * strategy registered in the constructor, and several item types share one strategy class.
 */
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    public class UnitOfWorkModelItemTypeStrategy : IUnitOfWorkItemTypeStrategy
    {
        /// <summary>
        /// Static, so every instance shares one map; keys use the default case-sensitive comparer,
        /// unlike the case-insensitive outer map in UnitOfWorkStrategy.
        /// </summary>
        private static readonly IDictionary<string, IUnitOfWorkStrategy<ISimObject>> SupportedUnitOfWorkDirtyItemTypeStrategies = new Dictionary<string, IUnitOfWorkStrategy<ISimObject>>();
        public UnitOfWorkModelItemTypeStrategy()
        {
            SupportedUnitOfWorkDirtyItemTypeStrategies.Add("Variable", new VariableItemTypeStrategy());
            SupportedUnitOfWorkDirtyItemTypeStrategies.Add("Parameter", new ParameterItemTypeStrategy());
            SupportedUnitOfWorkDirtyItemTypeStrategies.Add("Equation", new EquationConnectionItemTypeStrategy());
            SupportedUnitOfWorkDirtyItemTypeStrategies.Add("ExternalDllInterface", new EquationConnectionItemTypeStrategy());
            SupportedUnitOfWorkDirtyItemTypeStrategies.Add("Connection", new EquationConnectionItemTypeStrategy());
            SupportedUnitOfWorkDirtyItemTypeStrategies.Add("Model", new ModelPortConditionItemTypeStrategy());
            SupportedUnitOfWorkDirtyItemTypeStrategies.Add("Port", new ModelPortConditionItemTypeStrategy());
            SupportedUnitOfWorkDirtyItemTypeStrategies.Add("Condition", new ModelPortConditionItemTypeStrategy());
        }

        public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
        {
            // An unregistered item type answers true here, so an unknown type always asks for
            // analyse and solve.
            return !SupportedUnitOfWorkDirtyItemTypeStrategies.ContainsKey(dirtyItemMsg.ItemType) ||
                   SupportedUnitOfWorkDirtyItemTypeStrategies[dirtyItemMsg.ItemType].IsAnalyzeAndSolveRequired(dirtyItemMsg);
        }


        public bool ProcessDirtyItem(List<ModelBase> flowsheetModels, WorkInProgress work, UnitOfWorkMsg unitOfWork)
        {
            var isAnalyzeAndSolveRequired = false;
            foreach (var model in flowsheetModels)
            {
                // Only models whose type key's OriginalKey equals the unit of work's NameKey are
                // updated; models without a type key are skipped.
                if (model.ModelTypePrimaryKey == null || model.ModelTypePrimaryKey.OriginalKey != unitOfWork.NameKey)
                    continue;
                bool isAnalyzeAndSolveRequiredForDirty = false;
                // Each pass adds to the flag, so any dirty item of one model that needs analyse
                // and solve counts toward the total.
                foreach (var dirtyItem in unitOfWork.DirtyItems)
                {
                    // Unlike in IsAnalyzeAndSolveRequired, the indexer here throws
                    // KeyNotFoundException for an unregistered ItemType; because of |=,
                    // ProcessDirtyItem still runs for every item after the flag turns true.
                    isAnalyzeAndSolveRequiredForDirty |= SupportedUnitOfWorkDirtyItemTypeStrategies[dirtyItem.ItemType].ProcessDirtyItem(model, work, dirtyItem);
                }
                isAnalyzeAndSolveRequired |= isAnalyzeAndSolveRequiredForDirty;
            }
            return isAnalyzeAndSolveRequired;
        }
    }
}
