using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UndoEngine.UndoRedoEntities
{
    /// <summary>
    /// Says whether a library unit of work of one item type is tracked for undo and redo.
    /// </summary>
    public interface IUndoRedoUnitOfWorkSupport
    {
        string ItemType { get; }

        bool ValidateUow(UnitOfWorkMsg work);
    }

    /// <summary>
    /// Says whether a unit of work is one that an item type's undo support leaves untracked.
    /// </summary>
    public interface IUndoRedoItemTypeSupport
    {
        bool DoNotProcess(UnitOfWorkMsg work);
    }
}
