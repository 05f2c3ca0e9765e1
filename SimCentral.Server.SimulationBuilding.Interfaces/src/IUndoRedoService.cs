/*
 * Undo and redo tracking contract. Track methods record flowsheet, model, copy-paste, table and
 * reset-to-default changes, most of them against a unit-of-work message, and CommitTrackChanges is
 * the separate commit step. A hinted snapshot can be taken without history or attached, and it is
 * then exposed through HintedSnapshot.
 */
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface IUndoRedoService
    {
        void PreDeleteUndoRedoStack();

        void TrackFlowsheet(UnitOfWorkMsg unitOfWorkMsg, IFlowsheet flowsheet);

        void TrackFlowsheet(IBaseSimulationData simulationData);

        void TrackModel(UnitOfWorkMsg unitOfWorkMsg, IModelInstance modelInstance);

        void TrackCopyPaste(PasteSource pasteSource, UnitOfWorkMsg workForTrack, IFlowsheet flowsheet);

        void TrackCopyPasteRecords(UnitOfWorkMsg workForTrack, IFlowsheet flowsheet);

        IHintedSnapshot TakeSnapshotWithoutHistory(string operationType);

        void CommitTrackChanges();

        void AttachHintedSnapshot(IHintedSnapshot hintedSnapshot);

        IHintedSnapshot HintedSnapshot { get; }

        void TrackTableModelVariableParameterChange(UnitOfWorkMsg workForTrack, IFlowsheet flowsheet, bool isCopyPaste);

        void TrackResetToDefault(UnitOfWorkMsg workForTrack, IFlowsheet flowsheet);
    }
}
