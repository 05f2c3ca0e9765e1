namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Assembler for Update Simulation Mode, it helps to switch to between Dynamic and Static mode
    /// </summary>
    public class UpdateSimulationModeCommandAssembler : UndoRedoAssembler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateSimulationModeCommandAssembler" /> class.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="uow">The unit of work.</param>
        public UpdateSimulationModeCommandAssembler(ISimulation simulation, UnitOfWorkMsg uow)
            : base(simulation, uow)
        {
        }

        /// <summary>
        /// Tracks the before changes.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <returns>
        /// The before changes changeset.
        /// </returns>
        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            var preCommandChangeset = new Changeset();

            // A mode switch request must carry at least one dirty item. Only the first one is
            // used.
            AssertUtilities.IsNotNull(this.UnitOfWork.DirtyItems);
            AssertUtilities.IsTrue(this.UnitOfWork.DirtyItems.Length != 0);

            var oldUoW = PrepareUoW(this.UnitOfWork.DirtyItems.First(), simulation);
            preCommandChangeset.UnitOfWorkMsgPair.Add("Old", oldUoW);

            // The snapshot is taken alongside the mode, so undo restores the simulation state as
            // well as the mode string.
            var snapshot = UndoRedoAssembler.TakeSnapshotWithoutHistory(preCommandChangeset.SnapshotsPair.Count, simulation);
            preCommandChangeset.AddSnapshot("Old", snapshot);

            return preCommandChangeset;
        }

        /// <summary>
        /// Prepares the unit of work for Dynamic and Static mode switch
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="simulation">The simulation.</param>
        /// <returns>Returns new unit of work with old value for reverting back to old state</returns>
        private static UnitOfWorkMsg PrepareUoW(ItemMsg item, ISimulation simulation)
        {
            // The header is built here instead of copied from the request, and its namespace is
            // fixed to Sim.
            var uow = new UnitOfWorkMsg()
            {
                ItemType = item.ItemType,
                Namespace = NamespaceKey.NamespacePrefix.Sim,
            };

            ItemMsg dirtyItem = new ItemMsg()
            {
                ItemType = item.ItemType,
                Name = item.Name,
                ObjectId = item.ObjectId,
                ObjectRevision = item.ObjectRevision,
                Strings = new Dictionary<string, string>()
                {
                    { "Mode", ((ISimulationInternal)simulation).CurrentSimulationMode.ToString() },
                }
            };

            uow.AddDirtyItem(dirtyItem);

            return uow;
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
            // "New" reuses the request's dirty items and is recorded only once, together with a
            // single "New" snapshot.
            if (changeset.UnitOfWorkMsgPair.ContainsKey("New") == false)
            {
                var unit = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
                unit.DirtyItems = this.UnitOfWork.DirtyItems;
                changeset.UnitOfWorkMsgPair.Add("New", unit);
            }

            if (changeset.SnapshotsPair.ContainsKey("New") == false)
            {
                var newSnapshot = UndoRedoAssembler.TakeSnapshotWithoutHistory(changeset.SnapshotsPair.Count, simulation);
                changeset.AddSnapshot("New", newSnapshot);
            }
        }
    }
}
