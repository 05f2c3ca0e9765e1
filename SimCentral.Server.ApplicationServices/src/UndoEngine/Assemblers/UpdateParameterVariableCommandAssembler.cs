namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    /// <summary>
    /// The assembler for Parameter Variable command
    /// </summary>
    public class UpdateParameterVariableCommandAssembler : UndoRedoAssembler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateParameterVariableCommandAssembler" /> class.
        /// </summary>
        /// <param name="simulation">The simulation settings object.</param>
        /// <param name="uow">The unit of work.</param>
        public UpdateParameterVariableCommandAssembler(ISimulation simulation, UnitOfWorkMsg uow)
            : base(simulation, uow)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateParameterVariableCommandAssembler" /> class.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        public UpdateParameterVariableCommandAssembler(ISimulation simulation)
            : base(simulation, null)
        {
        }

        /// <summary>
        /// Tracks the before changes.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <returns>
        /// The changeset before changes
        /// </returns>
        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            var preCommandChangeset = new Changeset();
            // The whole simulation is snapshotted, so undo restores every parameter and variable,
            // not only the edited ones. The index is 0 on a new changeset.
            var snapshot = UndoRedoAssembler.TakeSnapshotWithoutHistory(preCommandChangeset.SnapshotsPair.Count, simulation);
            preCommandChangeset.AddSnapshot("Old", snapshot);
            return preCommandChangeset;
        }

        /// <summary>
        /// Tracks the before undo.
        /// </summary>
        /// <param name="changeset">The changeset.</param>
        /// <param name="simulation">The simulation.</param>
        public override void TrackBeforeUndo(
            Changeset changeset,
            ISimulation simulation)
        {
            AssertUtilities.IsNotNull(changeset);
            // The "New" snapshot is taken once, at the first undo, and later undo or redo cycles
            // reuse it.
            if (changeset.SnapshotsPair.ContainsKey("New") == false)
            {
                var newSnapshot = UndoRedoAssembler.TakeSnapshotWithoutHistory(changeset.SnapshotsPair.Count, simulation);
                changeset.AddSnapshot("New", newSnapshot);
            }
        }
    }
}
