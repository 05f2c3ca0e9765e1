namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.ApplicationServices.UoWProcessor;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Assembler for Non real object propertie UI
    /// </summary>
    public class UpdateNonRealParameterCommandAssembler : UndoRedoAssembler
    {
        /// <summary>
        /// simobject
        /// </summary>
        private ISimObject simObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateNonRealParameterCommandAssembler" /> class.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="simObject">The parent.</param>
        /// <param name="uow">The unit of work.</param>
        public UpdateNonRealParameterCommandAssembler(ISimulation simulation, ISimObject simObject, UnitOfWorkMsg uow)
            : base(simulation, uow)
        {
            AssertUtilities.IsNotNull(uow);
            this.simObject = simObject;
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

            // An empty or missing dirty item list records nothing: neither an "Old" unit of work
            // nor a snapshot.
            if (!this.HasDirtyItems())
            {
                return preCommandChangeset;
            }

            this.PrepareUoW(simulation, preCommandChangeset, this.UnitOfWork.DirtyItems.First());
            // The snapshot is taken even when the parameter lookup fails and no "Old" unit of work
            // was added.
            AddSnapshotToChangeset(preCommandChangeset, simulation);

            return preCommandChangeset;
        }

        /// <summary>
        /// Determines whether this instance has dirty items.
        /// </summary>
        /// <returns>Returns true if it is </returns>
        private bool HasDirtyItems()
        {
            return this.UnitOfWork.DirtyItems != null && this.UnitOfWork.DirtyItems.Length > 0;
        }

        /// <summary>
        /// Adds the snapshot to changeset.
        /// </summary>
        /// <param name="changeset">The changeset.</param>
        /// <param name="simulation">The simulation.</param>
        private static void AddSnapshotToChangeset(Changeset changeset, ISimulation simulation)
        {
            // The current snapshot count is passed as the snapshot index. On a new changeset it is
            // 0.
            var snapshot = UndoRedoAssembler.TakeSnapshotWithoutHistory(changeset.SnapshotsPair.Count, simulation);
            changeset.AddSnapshot("Old", snapshot);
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
            if (changeset.UnitOfWorkMsgPair.ContainsKey("New") == false)
            {
                var unit = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
                unit.DirtyItems = this.UnitOfWork.DirtyItems;
                changeset.UnitOfWorkMsgPair.Add("New", unit);
            }

            // The "New" snapshot is taken once, at the first undo. Its index is the count at that
            // time, for example 1 after the "Old" snapshot.
            if (changeset.SnapshotsPair.ContainsKey("New") == false)
            {
                var snapshot = UndoRedoAssembler.TakeSnapshotWithoutHistory(changeset.SnapshotsPair.Count, simulation);
                changeset.AddSnapshot("New", snapshot);
            }
        }

        /// <summary>
        /// Logic to perform before deleting the command.
        /// </summary>
        public override void PreDelete()
        {
            base.PreDelete();
            // The reference is released so the deleted command does not keep the sim object alive.
            this.simObject = null;
        }

        /// <summary>
        /// Prepares the unit of work.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="changeset">The changeset.</param>
        /// <param name="item">The item.</param>
        private void PrepareUoW(ISimulation simulation, Changeset changeset, ItemMsg item)
        {
            // An unknown id or a null entry records no "Old" unit of work.
            if (!((ISimulationInternal)simulation).PrimaryKeyParameterDictionary.TryGetValue(item.ObjectId, out var parameter) || parameter == null)
            {
                return;
            }

            var param = parameter;

            string arrayName = null;
            bool? isSetByUser = false;
            // This sets arrayName when the incoming flags name an array element. A null arrayName
            // means the whole parameter value.
            UpdateUoWProcessor.ParseParameterSetByUserFlag(item.Bools, ref arrayName, ref isSetByUser);
            object value;
            bool wasSetByUser;
            if (arrayName != null)
            {
                param.TryGetArrayElementValue(arrayName, out object arrayValue);
                value = arrayValue;
                wasSetByUser = param.GetElementIsSetByUser(arrayName);
            }
            else
            {
                value = param.InstanceValue;
                wasSetByUser = param.IsSetByUser;
            }

            // Add throws if an "Old" entry already exists in this changeset.
            changeset.UnitOfWorkMsgPair.Add("Old", this.CreateUoW(item, value, wasSetByUser, arrayName));
        }

        /// <summary>
        /// Creates unit of work
        /// </summary>
        /// <param name="item">The item message</param>
        /// <param name="instanceValue">The instance value</param>
        /// <param name="isSetByUser">The is set by user flag</param>
        /// <param name="arrayName">The array name</param>
        /// <returns>the unit of work</returns>
        private UnitOfWorkMsg CreateUoW(ItemMsg item, object instanceValue, bool isSetByUser, string arrayName)
        {
            var unit = UndoEngineUtilities.CreateUowMsgHeader(this.UnitOfWork);
            // Doubles are truncated toward zero, for example 2.9 becomes 2. Any non-numeric value
            // gives 0.
            int variableValueInt = (int)((instanceValue as double?) ?? (instanceValue as int?) ?? 0);
            ItemMsg dirtyItem = new ItemMsg()
            {
                ItemType = item.ItemType,
                Name = item.Name,
                ObjectId = item.ObjectId,
                ObjectRevision = item.ObjectRevision,
                Bools = new Dictionary<string, bool>()
                {
                    { arrayName == null ? "IsSetByUser" : $"IsSetByUser[{arrayName}]", isSetByUser } },
                Ints = item.Ints != null && item.Ints.Count > 0 ? new Dictionary<string, int>
                {
                    { arrayName == null ? "Value" : $"Value[{arrayName}]", variableValueInt }
                } : null,
                Strings = item.Strings != null && item.Strings.Count > 0 ? new Dictionary<string, string>
                {
                    { arrayName == null ? "Value" : $"Value[{arrayName}]", instanceValue?.ToString() }
                } : null
            };

            unit.AddDirtyItem(dirtyItem);

            return unit;
        }
    }
}
