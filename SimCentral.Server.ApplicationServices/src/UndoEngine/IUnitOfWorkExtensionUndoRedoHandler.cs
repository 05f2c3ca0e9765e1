using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine.Assemblers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.UndoEngine;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// A MEF part that makes the undo/redo commands of one unit-of-work command key
    /// (the item type of its first dirty item).
    /// </summary>
    public interface IUnitOfWorkExtensionUndoRedoHandler
    {
        string UnitOfWorkCommandKey { get; }

        IUndoRedoCommandAssembler CreateUndoRedoAssembler(ISimulation simulation, UnitOfWorkMsg unitOfWorkMsg);

        IUndoRedoCommand CreateUndoRedoCommand(ISimObject simObject, Changeset changeset, IUndoRedoCommandAssembler undoRedoCommandAssembler, ISimulation simulation);

        string GetTooltip(ISimulation simulation, UnitOfWorkMsg unitOfWorkMsg);
    }
}
