/*
 * Entry point that routes a unit of work by its ItemType, matched case-insensitively, to the
 * Library or Model strategy.
 */
using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    [CLSCompliant(false)]
    public static class UnitOfWorkStrategy 
    {
        private static readonly IReadOnlyDictionary<string, IUnitOfWorkItemTypeStrategy> SupportedUnitOfWorkItemTypeStrategies = new Dictionary<string, IUnitOfWorkItemTypeStrategy>(StringComparer.OrdinalIgnoreCase)
            {
                {"Library", new UnitOfWorkLibraryTypeStrategy()},
                {"Model", new UnitOfWorkModelItemTypeStrategy()}
            };

        public static bool IsAnalyzeAndSolveRequired(UnitOfWorkMsg unitOfWork)
        {
            // Anything other than a unit of work holding only dirty items, or a unit of work with
            // an unknown ItemType, needs analyse and solve.
            if (!UnitOfWorkValidator.HasOnlyDirtyItems(unitOfWork) ||
                !SupportedUnitOfWorkItemTypeStrategies.TryGetValue(unitOfWork.ItemType, out var unitOfWorkStrategy))
            {
                return true;
            }

            // Only the first dirty item is consulted for this decision.
            return unitOfWorkStrategy.IsAnalyzeAndSolveRequired(unitOfWork.DirtyItems[0]);
        }


        public static bool ProcessDirtyItem(List<ModelBase> flowsheetModels, WorkInProgress work, UnitOfWorkMsg unitOfWork)
        {
            // There is no lookup check here, so an ItemType without a strategy throws
            // KeyNotFoundException.
            return SupportedUnitOfWorkItemTypeStrategies[unitOfWork.ItemType].ProcessDirtyItem(flowsheetModels, work, unitOfWork);
        }
    }
}
