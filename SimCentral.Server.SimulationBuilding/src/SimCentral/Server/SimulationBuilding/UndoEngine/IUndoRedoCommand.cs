using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.UndoEngine
{
    /// <summary>
    /// One undoable change kept on a simulation's undo or redo stack
    /// (the application services' UndoRedoCommand and ModelConversionCommand).
    /// </summary>
    public interface IUndoRedoCommand
    {
        string Tooltip { get; set; }

        string UserName { get; set; }

        int SessionId { get; set; }

        string CustomData { get; set; }

        void UpdateUoWGroups(UnitOfWorkMsg unitOfWorkMsg);

        Task<AnalyzeAndSolveResult> Execute(int sessionId);

        Task<AnalyzeAndSolveResult> Unexecute(int sessionId);

        void SetTooltipForNewItem();

        void PreDelete();
    }
}
