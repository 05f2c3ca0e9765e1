/*
 * Replays a move of objects between flowsheets for undo and redo. Execute reapplies the stored
 * "New" unit of work, while Unexecute first lets the assembler track state and then reapplies the
 * "Old" one. Both hold the simulation's write lock around the work and fall back to a completed
 * result when there is no simulation. They share one helper that clears the message's owner ids
 * before processing.
 */
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UndoEngine.Assemblers;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.UndoEngine;
using System.Threading.Tasks;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    public class MoveBetweenFlowsheetCommand : UndoRedoCommand
    {
        /// <summary>
        /// Create instance of <see cref="UndoRedoCommand"/>
        /// </summary>
        public MoveBetweenFlowsheetCommand(ISimObject simObject, Changeset changeset, IUndoRedoCommandAssembler assembler, ISimulation simulation) :
            base(changeset, assembler, simObject, simulation)
        {
        }

        /// <summary>
        /// Holds the write lock while the New message is reapplied. The finally releases it even if
        /// processing throws, as soon as the task has been returned.
        /// </summary>
        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Execute(int sessionId)
        {
            Task<AnalyzeAndSolveResult> result = null;
            if (Simulation != null)
            {
                try
                {
                    ((ISimulationInternal)Simulation).SimulationLock.EnterWrite();
                    result = UpdateUnitOfWorkAndExecute("New");
                }
                finally
                {
                    ((ISimulationInternal)Simulation).SimulationLock.ExitWrite();
                }
            }
            // result stays null only when there is no simulation; the command then does nothing
            // and returns an already completed result.
            return result ?? AnalyzeAndSolveResult.CompletedTask;
        }

        [MustUseReturnValue]
        public override Task<AnalyzeAndSolveResult> Unexecute(int sessionId)
        {
            Task<AnalyzeAndSolveResult> result = null;
            if (Simulation != null)
            {
                try
                {
                    ((ISimulationInternal)Simulation).SimulationLock.EnterWrite();
                    // Tracking runs inside the lock and before the Old message is replayed, so the
                    // assembler sees the state the undo is about to change.
                    Assembler.TrackBeforeUndo(Changeset, Simulation);
                    result = UpdateUnitOfWorkAndExecute("Old");
                }
                finally
                {
                    ((ISimulationInternal)Simulation).SimulationLock.ExitWrite();
                }
            }
            return result ?? AnalyzeAndSolveResult.CompletedTask;
        }

        /// <summary>
        /// Both directions share this path: key picks the stored message, New for redo and Old for
        /// undo.
        /// </summary>
        [MustUseReturnValue]
        private Task<AnalyzeAndSolveResult> UpdateUnitOfWorkAndExecute(string key)
        {
            UnitOfWorkMsg updatedWork = Changeset.UnitOfWorkMsgPair[key];
            // reset the parent's ids to its original setting. This way 
            // when it is executed, the solver pick its containing simulation. 
            // If we didn't reset the ids, parentSimObject will have been 
            // incorrectly set to the simulation's original flowsheet por
            // processing work
            updatedWork.OwnersId = null;
            return ProcessUnitOfWork(updatedWork);
        }
    }
}
