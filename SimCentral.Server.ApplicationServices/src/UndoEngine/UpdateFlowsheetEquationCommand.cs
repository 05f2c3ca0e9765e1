using System.Threading.Tasks;
using JetBrains.Annotations;
using SimCentral.Server.ApplicationServices.UndoEngine.Assemblers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// Class for undo redo of flowsheet equation
    /// </summary>
    public class UpdateFlowsheetEquationCommand : UndoRedoCommand
    {
        #region Constructor

        /// <summary>
        /// UpdateFlowsheetEquationCommand Constructor 
        /// </summary>
        /// <param name="changeset"></param>
        /// <param name="assembler"></param>
        /// <param name="parentObject"></param>
        /// <param name="simulation"></param>
        public UpdateFlowsheetEquationCommand(Changeset changeset, IUndoRedoCommandAssembler assembler, ISimObject parentObject, ISimulation simulation)
            : base(changeset, assembler, parentObject, simulation)
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// This method handles the command when user clicks on redo button
        /// </summary>
        /// <param name="sessionId"></param>
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            // Redo goes through the empty-work check before anything is executed.
            return UpdateUnitOfWorkAndExecute("New");
        }

        /// <summary>
        /// This method handles the command when user clicks on Undo button
        /// </summary>
        /// <param name="sessionId"></param>
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            // Undo records tracking state before the "Old" change set is replayed.
            Assembler.TrackBeforeUndo(Changeset, Simulation);
            return UpdateUnitOfWorkAndExecute("Old");
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This method updates the UoW and executes it based on undo redo option.
        /// </summary>
        /// <param name="key">String value indicating old or new changeset event</param>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkAndExecute(string key)
        {
            // Only dirty items decide whether anything runs. Work with just new or removed items
            // returns a completed result.
            var updatedWork = Changeset.UnitOfWorkMsgPair[key];

            // Don't attempt to execute if there is no command impact
           if (updatedWork.DirtyItems == null || updatedWork.DirtyItems.Length == 0)
                return AnalyzeAndSolveResult.CompletedTask;

            return ExecuteUnitOfWork(key);
        }

        /// <summary>
        /// This method executes the Unit of work 
        /// </summary>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> ExecuteUnitOfWork(string key)
        {
            var updatedWork = Changeset.UnitOfWorkMsgPair[key];

            // OwnersId is cleared on the stored message itself, so the change stays in the
            // changeset for every later undo or redo.
            updatedWork.OwnersId = null;

            return ProcessUnitOfWork(updatedWork);
        }
        #endregion
    }
}
