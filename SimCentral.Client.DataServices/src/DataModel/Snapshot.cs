using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Helpers;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using ItemMsg = NextGenServices.Contract.ISimSessionService.Messages.ItemMsg;
using UnitOfWorkMsg = NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;

namespace SimCentral.Client.DataServices.DataModel
{
    public class Snapshot : SimObject, ISnapshot
    {
        // Provide one marshaler instance for type, used when processing received data into new or updated instances
        private static readonly Marshaler Marshaler = new Marshaler(typeof(Snapshot));

        public Snapshot(ISimObject owner, string name) : base(owner, name, "Snapshot")
        {
            // A new snapshot starts with every action allowed until the server sends
            // SnapshotActions.
            snapshotActions = SnapshotActions.All;
        }

        public Snapshot(ISimObject owner, ItemMsg item) : base(owner, item.Name, "Snapshot", item)
        {
            AssertUtilities.IsNotNull(item);
            snapshotActions = SnapshotActions.All;
        }
        
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // Snapshots always belong to a simulation, and the owner collection is its
                // Snapshots list.
                AssertUtilities.IsKindOf(Owner, typeof(ISimulation));
                return ((ISimulation)Owner).Snapshots;
            }
        }
        
        #region Properties

        private SimulationMode simulationMode;
        public SimulationMode SimulationMode
        {
            get => simulationMode;
            set => SetProperty(ref simulationMode, value);
        }

        private bool isSolved;
        [MarshalKey]
        public bool IsSolved
        {
            get => isSolved;
            set => SetProperty(ref isSolved, value);
        }

        private bool hasHistory;
        [MarshalKey]
        public bool HasHistory
        {
            get => hasHistory;
            set => SetProperty(ref hasHistory, value);
        }

        /// <summary>
        /// Shows "Included" for display when the snapshot carries history, otherwise an empty
        /// string.
        /// </summary>
        public string HistoryDetails => HasHistory ? "Included" : string.Empty;

        private SnapshotActions snapshotActions;
        public SnapshotActions SnapshotActions
        {
            get => snapshotActions;
            set => SetProperty(ref snapshotActions, value);
        }

        private DateTime createdDate;
        public DateTime CreatedDate
        {
            get => createdDate;
            set => SetProperty(ref createdDate, value);
        }

        private bool isAutoSnapshot;
        [MarshalKey]
        public bool IsAutoSnapshot
        {
            get => isAutoSnapshot;
            set => SetProperty(ref isAutoSnapshot, value);
        }
        #endregion Properties

        #region Overridden Methods

        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            // Unmarshals properties from itemMsg, saves them to corresponding properties
            Marshaler.UnmarshalKeyedProperties<bool>(itemMsg.Bools, this);
            
            //  when snapshot flags reset to down, signal the unit that it can redo the snapshot is applied check
            if (Owner is IInternalSimulation simulation)
            {
                //check if any of the snapshot restore transition is completed
                Marshaler.Unmarshal<bool>("IsReset", itemMsg.Bools, out var isReset);
                Marshaler.Unmarshal<bool>("IsRevert", itemMsg.Bools, out var isRevert);
                Marshaler.Unmarshal<bool>("IsSpecialRevert", itemMsg.Bools, out var isSpecialRevert);

                //check if any of the snapshot restore transition is completed
                simulation.IsSnapshotApplied = isReset || isRevert || isSpecialRevert;
            }
        }

        /// <summary>
        /// Snapshots carry no double or int properties, so these updates are ignored.
        /// </summary>
        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
        }

        public override void ProcessDirtyItemMsgInts(ItemMsg itemMsg)
        {
        }

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            // The base class handles shared string properties first, then the keyed ones of this
            // type.
            base.ProcessDirtyItemMsgStrings(itemMsg);
            Marshaler.UnmarshalKeyedProperties<string>(itemMsg.Strings, this);

            // The server's rename of the snapshot (its item under the old name).
            if (Marshaler.Unmarshal("Rename", itemMsg.Strings, out string newName))
                Name = newName;

            //Enum
            if (Marshaler.UnmarshalAsEnum("SimulationMode", itemMsg.Strings, out SimulationMode simulationMode))
                SimulationMode = simulationMode;

            if (Marshaler.UnmarshalAsDateTime("CreatedDate", itemMsg.Strings, out var createdDate))
                CreatedDate = createdDate;

            if (Marshaler.UnmarshalAsEnum("SnapshotActions", itemMsg.Strings, out SnapshotActions snapshotActions))
                SnapshotActions = snapshotActions;
        }
        #endregion Overridden Methods

        #region Remote Methods

        /// <summary>
        /// A snapshot's changes go to the server as items of its simulation's unit of work, where the
        /// server's snapshot actions read them (its own key under the simulation's).
        /// </summary>
        public override UnitOfWorkMsg CreateUowMsg() => CreateUowMsg(this.Owner);

        /// <summary>
        /// There an item with strings is a rename or a description, so an item of flags (revert,
        /// overwrite, ...) carries none.
        /// </summary>
        public override UnitOfWorkMsg CreateUow(IEnumerable<ItemMsg> dirtyItems) =>
            base.CreateUow(dirtyItems.Select(item => { item.Strings = item.Strings?.Count > 0 ? item.Strings : null; return item; }));

        public Task SendSpecialRevertToServer(Dictionary<string, bool> specialRevertFlags)
        {
            // The update already sets IsSpecialRevert to true; the caller's flags are added to the
            // same item's booleans.
            var unitOfWork = GenerateUowForUpdate("IsSpecialRevert", true);
            var boolDictionary = unitOfWork.DirtyItems[0].Bools;

            foreach (var key in specialRevertFlags.Keys)
            {
                // Add throws if a caller key duplicates one already in the unit of work, including
                // IsSpecialRevert.
                boolDictionary.Add(key, specialRevertFlags[key]);
            }

            var result = ServerFactory.ClientDataAccess.UpdateUnitOfWork(unitOfWork); 

            return result;
        }

        public Task Revert()
        {
            return UpdateValueOnServer("IsRevert", true);
        }

        public async Task<bool> OverWriteSnapshot(bool includeHistory)
        {
            // The history choice maps to a different server flag, not to an extra parameter.
            if (includeHistory)
            {
                return await UpdateValueOnServer("IsOverwriteSnapshotWithHistory", true).ConfigureAwait(false);
            }
            else
            {
                return await UpdateValueOnServer("IsOverwriteSnapshot", true).ConfigureAwait(false);
            }
        }
        #endregion Remote Methods
    }
}
