namespace SimCentral.Server.ApplicationServices.UndoEngine
{

    using System.Linq;

    using System.Collections.Generic;

    using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;

    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.SimulationBuilding.Interfaces;


    /// <summary>
    /// This class holds the snapshots and units of work
    /// of an undoable change
    /// </summary>
    public class Changeset
    {
        /// <summary>
        /// This method sets a key and value of snapshot to snapshot Dictionary
        /// </summary>
        /// <param name="key"> key of snapshot dictioniry</param>
        /// <param name="value"> value of snapshot dictioniry</param>
        [System.CLSCompliant(false)]

        public void AddSnapshot(string key, Snapshot value)
        {
            // The first snapshot stored under a key wins; later calls with the same key are
            // ignored, so the earliest state recorded for "Old" or "New" is kept.
            if (!SnapshotsPair.ContainsKey(key))
            {
                this.SnapshotsPair[key] = value;
            }
        }

        /// <summary>
        /// This method adds a group of works under a key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="works"></param>
        public void AddGroupOfWorks(string key, List<UnitOfWorkMsg> works)
        {
            if (works == null)
            {
                return;
            }

            // A new key takes ownership of the caller's list itself, so later additions under that
            // key also change the list the caller passed in.
            if (!unitOfWorkgroupPair.ContainsKey(key))
            {
                unitOfWorkgroupPair[key] = works;
                return;
            }

            // An existing key keeps its list and gets the new works appended, so duplicate works
            // are kept as duplicates.
            foreach (var item in works)
            {
                unitOfWorkgroupPair[key].Add(item);
            }
        }
        
        /// <summary>
        /// This method gets values from key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public List<UnitOfWorkMsg> GetGroupOfWorks(string key)
        {
            List<UnitOfWorkMsg> value;
            // Returns null rather than an empty list when nothing was grouped under the key.
            return unitOfWorkgroupPair.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>
        /// This will clear all dictionaries in the changeset
        /// </summary>
        public virtual void PreDelete()
        {
            // Each full snapshot is emptied and its temporary file deleted before the dictionary
            // is cleared, because once the entries are gone nothing else reaches those files.
            foreach (var sanpshot in snapshotsPair)
            {
                sanpshot.Value.ClearSnapshot();
                sanpshot.Value.DeleteTempFile();
            }

            foreach (var partialSanpshot in partialSnapshotsPair)
            {
                partialSanpshot.Value.ClearPartialSnapshot();
            }

            foreach (KeyValuePair<string, List<UnitOfWorkMsg>> keyValuePair in unitOfWorkgroupPair)
            {
                // Lists may be null here, since only AddGroupOfWorks rejects null and the
                // dictionary can be filled elsewhere.
                if (keyValuePair.Value != null)
                {
                    keyValuePair.Value.Clear();
                }
            }

            // The dictionaries are emptied after the loops, because clearing them first would skip
            // releasing the snapshot contents.
            snapshotsPair.Clear();
            partialSnapshotsPair.Clear();
            unitOfWorkgroupPair.Clear();
            unitOfWorkMsgPair.Clear();
            modelGraphicalInformation.Clear();
            propertyPair.Clear();
        }

        /// <summary>
        /// Revert back snapshot
        /// </summary>
        /// <param name="key">dictionary key</param>
        /// <param name="isInvariantDataIncluded">
        /// Is model invariant data included
        /// </param>
        /// <param name="isNotInvariantParameterIncluded">
        /// Is not invariant parameter included
        /// </param>
        public void RevertSnapshot(string key,
            bool isInvariantDataIncluded = true,
            bool isNotInvariantParameterIncluded = false,
            bool isRevertibleParameterIncluded = false)
        {
            // Throws KeyNotFoundException when no snapshot was stored under the key.
            snapshotsPair[key].RevertSnapshot(isInvariantDataIncluded, isNotInvariantParameterIncluded, isRevertibleParameterIncluded);
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so callers can add to or remove from the
        /// changeset directly.
        /// </summary>
        public Dictionary<string, ISnapshot> SnapshotsPair
        {
            get
            {
                return snapshotsPair;
            }
        }

        public Dictionary<string, PartialSnapshot> PartialSnapshotsPair
        {
            get
            {
                return partialSnapshotsPair;
            }
        }

        public Dictionary<string, Dictionary<string, ItemMsg>> ModelGraphicalInformation
        {
            get
            {
                return modelGraphicalInformation;
            }
        }

        public Dictionary<string, UnitOfWorkMsg> UnitOfWorkMsgPair
        {
            get
            {
                return unitOfWorkMsgPair;
            }
        }
        public Dictionary<string, object> PropertyPair
        {
            get
            {
                return propertyPair;
            }
        }


        #region const variables

        /// <summary>
        /// contant string representing New operation
        /// </summary>
        public const string NewSnapshot = "New";

        /// <summary>
        /// contant string representing Old operation
        /// </summary>
        public const string OldSnapshot = "Old";

        #endregion

        /// <summary>
        /// To save the snapshot
        /// </summary>
        private readonly Dictionary<string, ISnapshot> snapshotsPair = new Dictionary<string, ISnapshot>();

        /// <summary>
        /// To save the snapshot
        /// </summary>
        private readonly Dictionary<string, PartialSnapshot> partialSnapshotsPair = new Dictionary<string, PartialSnapshot>();

        /// <summary>
        /// To save the unitOfWork message
        /// </summary>
        private readonly Dictionary<string, UnitOfWorkMsg> unitOfWorkMsgPair = new Dictionary<string, UnitOfWorkMsg>();

        /// <summary>
        /// To save the model graphicalInformation
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, ItemMsg>> modelGraphicalInformation = new Dictionary<string, Dictionary<string, ItemMsg>>();

        /// <summary>
        /// To save groupOfWorks corresponding to the key object
        /// </summary>
        private readonly Dictionary<string, List<UnitOfWorkMsg>> unitOfWorkgroupPair = new Dictionary<string, List<UnitOfWorkMsg>>();

        /// <summary>
        /// To save property
        /// </summary>
        private readonly Dictionary<string, object> propertyPair = new Dictionary<string, object>();

    }
}
