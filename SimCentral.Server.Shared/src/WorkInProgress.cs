using System.Collections.Generic;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// The sim objects a unit of work has added, removed and changed so far. When the work is done
    /// the session sends them to the clients, one message per owner (<see cref="Owners"/>).
    /// </summary>
    public class WorkInProgress
    {
        private readonly List<ISimObject> addedItems = new List<ISimObject>();
        private readonly List<ISimObject> removedItems = new List<ISimObject>();
        private readonly Dictionary<long, ISimObject> dirtyItems = new Dictionary<long, ISimObject>();
        private readonly List<ISimObject> owners = new List<ISimObject>();
        private readonly Dictionary<string, List<ISimObject>> references = new Dictionary<string, List<ISimObject>>();

        /// <summary>The items added, in the order they were added.</summary>
        public IReadOnlyList<ISimObject> AddedItems => addedItems;

        /// <summary>The items removed, in the order they were removed.</summary>
        public IReadOnlyList<ISimObject> RemovedItems => removedItems;

        /// <summary>The changed items by object id.</summary>
        public IReadOnlyDictionary<long, ISimObject> DirtyItems => dirtyItems;

        /// <summary>
        /// The owners of the items recorded (an item without an owner stands for itself), each once,
        /// in the order they were first met.
        /// </summary>
        public IEnumerable<ISimObject> Owners => owners;

        public void AddNewItem(ISimObject item)
        {
            if (!addedItems.Contains(item))
            {
                addedItems.Add(item);
                AddOwner(item);
            }
        }

        public void AddRemovedItem(ISimObject item)
        {
            if (!removedItems.Contains(item))
            {
                removedItems.Add(item);
                AddOwner(item);
            }
        }

        /// <summary>
        /// Records a changed item. The item decides how (<see cref="ISimObject.AddDirtyChild"/>): by
        /// default it comes back to <see cref="AddDirtySimObject"/>.
        /// </summary>
        public void AddDirtyItem(ISimObject item)
        {
            item.AddDirtyChild(this);
        }

        public void AddDirtySimObject(ISimObject item)
        {
            if (!dirtyItems.ContainsKey(item.ObjectId))
            {
                dirtyItems.Add(item.ObjectId, item);
                AddOwner(item);
            }
        }

        /// <summary>
        /// The changed variable references, by the name of the variable or parameter they show.
        /// </summary>
        public IReadOnlyDictionary<string, List<ISimObject>> References => references;

        public void CreateEntryIfNotExistForVariableReference(string name)
        {
            if (!references.ContainsKey(name))
            {
                references.Add(name, new List<ISimObject>());
            }
        }

        /// <summary>
        /// Records a changed reference under the name it shows; it is sent like any changed item.
        /// </summary>
        public void AddReference(ISimObject reference, string name)
        {
            references[name].Add(reference);
            AddDirtySimObject(reference);
        }

        private void AddOwner(ISimObject item)
        {
            var owner = item.Owner ?? item;
            if (!owners.Contains(owner))
            {
                owners.Add(owner);
            }
        }
    
        /// <summary>
        /// The changed items of simObject's simulation that go in simObject's message: those it owns
        /// (an item without owner counts as its own owner, as in <see cref="Owners"/>). flattenName is
        /// simObject's flattened name; isSimulation says simObject is the simulation itself.
        /// </summary>
        public IEnumerable<ISimObject> FindRelatedDirtySimObjectsInTheSameSimulation(ISimObject simObject, string flattenName, bool isSimulation)
        {
            foreach (var item in dirtyItems.Values)
            {
                if (item.TopObject == simObject.TopObject && ((item.Owner ?? item) == simObject || (isSimulation && item == simObject)))
                {
                    yield return item;
                }
            }
        }
}
}
