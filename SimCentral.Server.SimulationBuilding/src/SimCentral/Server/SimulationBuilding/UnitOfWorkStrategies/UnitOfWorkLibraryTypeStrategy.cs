/*
 * Decides whether a library item change needs an analyze and solve, using a strategy for each item
 * type. Only Model and FluidType items have a strategy. Its ProcessDirtyItem applies nothing and
 * returns false.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// Strategy pattern to handle setting properties in model dirty message loop by library item type.
    /// </summary>
    public class UnitOfWorkLibraryTypeStrategy : IUnitOfWorkItemTypeStrategy
    {
        private readonly IDictionary<string, IUnitOfWorkStrategy<ISimObject>> supportedLibraryItemTypeStrategies = new Dictionary<string, IUnitOfWorkStrategy<ISimObject>>();

        public UnitOfWorkLibraryTypeStrategy()
        {
            // Model and FluidType each get their own ModelAndFluidItemTypeStrategy instance, built
            // with the same attribute table.
            supportedLibraryItemTypeStrategies.Add("Model", new ModelAndFluidItemTypeStrategy());
            supportedLibraryItemTypeStrategies.Add("FluidType", new ModelAndFluidItemTypeStrategy());
        }

        public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
        {
            // Item types without a strategy always require analyze and solve; e.g. "Model" defers
            // to its strategy, while "Unit" returns true, and a null ItemType makes ContainsKey
            // throw.
            return (!supportedLibraryItemTypeStrategies.ContainsKey(dirtyItemMsg.ItemType)
                || supportedLibraryItemTypeStrategies[dirtyItemMsg.ItemType].IsAnalyzeAndSolveRequired(dirtyItemMsg));
        }

        public bool ProcessDirtyItem(List<ModelBase> flowsheetModels, WorkInProgress work, UnitOfWorkMsg unitOfWork)
        {
            return false;
        }
    }
}
