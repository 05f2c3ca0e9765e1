namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    using System.Linq;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The assembler for Update Description command
    /// </summary>
    public class UpdateDescriptionCommandAssembler : UndoRedoAssembler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateDescriptionCommandAssembler" /> class.
        /// </summary>
        /// <param name="simObject">The simulation settings object.</param>
        /// <param name="uow">The unit of work.</param>
        public UpdateDescriptionCommandAssembler(ISimObject simObject, UnitOfWorkMsg uow)
            : base(simObject, uow)
        {
            AssertUtilities.IsNotNull(uow);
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

            // The "Old" entry is recorded only for a non-empty request on a model parent.
            // Otherwise an empty changeset is returned.
            if (this.UnitOfWork.DirtyItems != null && this.UnitOfWork.DirtyItems.Length > 0
                && (this.ParentObject is IModelBase))
            {
                preCommandChangeset = this.UpdateChangesetWithOldKey(simulation);
            }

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
            // "New" is taken from the incoming request only once, so a repeated undo keeps the
            // first recording.
            if (changeset.UnitOfWorkMsgPair.ContainsKey("New") == false)
            {
                var unit = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
                unit.DirtyItems = this.UnitOfWork.DirtyItems;
                changeset.UnitOfWorkMsgPair.Add("New", unit);
            }
        }

        /// <summary>
        /// Updates the changeset with old key.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <returns>The changeset with old unit of work</returns>
        private Changeset UpdateChangesetWithOldKey(ISimulation simulation)
        {
            var changeset = new Changeset();
            var unit = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
            // Only the first dirty item is recorded, so a request that changes several
            // descriptions can be undone only for its first item.
            var dirtyItem = UndoEngineUtilities.CreateItemMessage(this.UnitOfWork.DirtyItems.First());
            unit.AddDirtyItem(dirtyItem);
            this.UpdateChangesetWithDescriptionProperties(unit, changeset, simulation);
            changeset.UnitOfWorkMsgPair.Add("Old", unit);
            return changeset;
        }

        /// <summary>
        /// Updates the changeset with description properties.
        /// </summary>
        /// <param name="uow">The uow.</param>
        /// <param name="changeset">The changeset.</param>
        /// <param name="simulation">The simulation.</param>
        private void UpdateChangesetWithDescriptionProperties(UnitOfWorkMsg uow, Changeset changeset, ISimulation simulation)
        {
            var dirtyItem = GetDirtyItem(uow);
            this.SetVariableReferenceDescription(simulation, changeset, dirtyItem);
        }

        /// <summary>
        /// Sets the variable reference description.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="changeset">The changeset.</param>
        /// <param name="newItem">The new item.</param>
        private void SetVariableReferenceDescription(ISimulation simulation, Changeset changeset, ItemMsg newItem)
        {
            // The proxy id is first turned into a handle. Objects that are not variable references
            // leave the item without a Description.
            if (simulation.PrimaryKeyDictionary.TryGetValueFromHandle(
                    ProxyObjectId.GetIdFromProxyId(newItem.ObjectId), out var simObject)
                && simObject is VariableReference variableReference)
            {
                variableReference.StringsDictionary.TryGetValue("ShowDescription", out string showDescription);

                // The current description is captured only while ShowDescription is "Yes",
                // compared case-insensitively. Otherwise no old description is stored.
                if (string.Equals(showDescription, "Yes", System.StringComparison.OrdinalIgnoreCase))
                {
                    // A missing Description key records null.
                    string description = variableReference.StringsDictionary.TryGetValue(
                        "Description", out string view) ? view : null;
                    this.UpdateVariableReferenceDescriptionDirtyItem(newItem, description);
                }
            }
        }

        /// <summary>
        /// Gets the dirty item.
        /// </summary>
        /// <param name="uow">The uow.</param>
        /// <returns>The dirty item in dirty item array</returns>
        private static ItemMsg GetDirtyItem(UnitOfWorkMsg uow)
        {
            return uow.DirtyItems.First();
        }

        /// <summary>
        /// Updates the variable reference description dirty item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="description">The description.</param>
        private void UpdateVariableReferenceDescriptionDirtyItem(ItemMsg item, string description)
        {
            // The item type must be exactly "VariableReference" before the description string is
            // attached.
            AssertUtilities.AreEqual(item.ItemType, "VariableReference");
            item.AddString("Description", description);
        }
    }
}
