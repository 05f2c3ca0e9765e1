using System.Threading.Tasks;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine.Assemblers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// To handle undo/redo for model update
    /// </summary>
    public class UpdateDescriptionCommand : UndoRedoCommand
    {
        #region Constructor

        /// <summary>
        /// UpdateDescriptionCommand constructor
        /// </summary>
        /// <param name="changeset"></param>
        /// <param name="assembler"></param>
        /// <param name="simObject"></param>
        /// <param name="simulation"></param>
        public UpdateDescriptionCommand(Changeset changeset, IUndoRedoCommandAssembler assembler, ISimObject simObject, ISimulation simulation)
            : base(changeset, assembler, simObject, simulation)
        {
        }

        #endregion
        
        #region Public Methods

        /// <summary>
        /// This method handles the command when user clicks on redo button
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            // Redo replays the stored "New" unit of work through the shared base helper. This
            // command keeps no snapshot step.
            return ExecuteUnitOfWorkOnUndoRedo("New");
        }

        /// <summary>
        /// This method handles the command when user clicks on Undo button
        /// </summary>
        /// <param name="sessionId"></param>
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            // Tracking happens only on undo and must come before the "Old" change set is applied.
            Assembler.TrackBeforeUndo(Changeset, Simulation);
            return ExecuteUnitOfWorkOnUndoRedo("Old");
        }
        #endregion
    }
}
