using System.Collections.Generic;
using System.Threading.Tasks;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.UndoEngine
{
    /// <summary>
    /// Whether a command is being undone or redone.
    /// </summary>
    public enum ActionType
    {
        Undo,
        Redo
    }

    /// <summary>
    /// An undo or redo stack of commands (the application services' ActionStack).
    /// </summary>
    public interface IActionStack : IEnumerable<IUndoRedoCommand>
    {
        int Count { get; }

        void Push(IUndoRedoCommand command);

        IUndoRedoCommand Pop();

        IUndoRedoCommand Peek();

        void Clear();

        Task<AnalyzeAndSolveResult> ExecuteActionCommand(IActionStack stack, ActionType performedAction, int sessionId);
    }
}
