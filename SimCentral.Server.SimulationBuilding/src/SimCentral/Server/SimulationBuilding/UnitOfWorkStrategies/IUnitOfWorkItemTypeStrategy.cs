using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies
{
    /// <summary>
    /// How a unit of work of one item type is applied to a simulation (UnitOfWorkStrategy picks one by item type).
    /// </summary>
    public interface IUnitOfWorkItemTypeStrategy
    {
        bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg);

        bool ProcessDirtyItem(List<ModelBase> flowsheetModels, WorkInProgress work, UnitOfWorkMsg unitOfWork);
    }
}
