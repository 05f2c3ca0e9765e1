using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// A dictionary that allows looking up a simulation object by its handle or primary key.
    /// This will proved a fast look up for handles.
    /// This will be handy for large simulations, allow faster finding of a block in the dictionary.
    /// </summary>
    public class KeyDictionary : IKeyDictionaryForTest
    {
        /// <summary>
        /// The root simulation object
        /// </summary>
        private readonly ISimObject topObject;

        /// <summary>
        /// The interal dictionary.
        /// </summary>
        private readonly Dictionary<long, ISimObject> handleDictionary = new Dictionary<long, ISimObject>();

        /// <summary>
        /// Internal dictionary for test use.
        /// </summary>
        /// <returns>The internal interal handle Dictionary.</returns>
        Dictionary<long, ISimObject> IKeyDictionaryForTest.HandleDictionary => this.handleDictionary;

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyDictionary"/> class.
        /// </summary>
        /// <param name="topObject">The simulation model, top object, that will use this dictionary.</param>
        public KeyDictionary(ISimObject topObject)
        {
            // Null is reported as ArgumentException, not ArgumentNullException.
            if (topObject == null)
            {
                throw new ArgumentException("Can't create a dictionary, from a Sim Object, with top object that's null.");
            }

            // Only an object that is its own TopObject can root a dictionary, since every added
            // object is checked against this root.
            if (!ReferenceEquals(topObject.TopObject, topObject))
            {
                throw new ArgumentException("Can't create a dictionary, from a Sim Object, that's not the top object.");
            }

            // Identifies the model this dictionary serves; used by Add to reject objects from
            // other models and as the starting point of name lookups.
            this.topObject = topObject;
        }

        /// <summary>
        /// Gets all object of type
        /// </summary>
        /// <typeparam name="T">The type of object</typeparam>
        /// <returns>An <see cref="IEnumerable{T}"/> of <see cref="ISimObject"/> of type T</returns>
        public IEnumerable<ISimObject> GetAllObjectOfType<T>() where T : ISimObject
        {
            lock (this.handleDictionary)
            {
                return this.handleDictionary.Where(e => e.Value is T).OrderBy(e => e.Key).Select(e => e.Value).ToList();
            }
        }

        /// <summary>
        /// Adds the simple object to the underlying dictionary but does not check for the top object
        /// this is a advance function used during multimodel copy only.
        /// </summary>
        /// <param name="simObject">the simulation object to test</param>
        public void AddWithoutCheckingTopObject(ISimObject simObject)
        {
            lock (this.handleDictionary)
            {
                // The indexer overwrites any earlier object with the same ObjectId instead of
                // throwing.
                this.handleDictionary[simObject.ObjectId] = simObject;
            }
        }

        /// <summary>
        /// Adds the simple object to the underlying dictionary.
        /// </summary>
        /// <param name="simObject">the simulation object to test</param>
        public void Add(ISimObject simObject)
        {
            // The two sides are compared by ObjectId, not by reference, so an object whose top
            // object has the same id is accepted.
            if (simObject.TopObject.ObjectId != this.topObject.ObjectId)
            {
                throw new ArgumentException("Can't add a key that not part of the parent dictionary.");
            }

            lock (this.handleDictionary)
            {
                // Like AddWithoutCheckingTopObject, this replaces any existing entry with the same
                // handle.
                this.handleDictionary[simObject.ObjectId] = simObject;
            }
        }

        /// <summary>
        /// Try's to get the simulation object for the given handle.
        /// </summary>
        /// <param name="handle">the handle to look up</param>
        /// <param name="simObject">the resulting simulation object, if handle not found then is set to null</param>
        /// <returns>true if the handle was found, else false</returns>
        public bool TryGetValueFromHandle(long handle, out ISimObject simObject)
        {
            lock (this.handleDictionary)
            {
                return this.handleDictionary.TryGetValue(handle, out simObject);
            }
        }

        /// <summary>
        /// Try's to get the simulation object for the given handle without locking the handleDictionary.
        /// </summary>
        /// <param name="handle">the handle to look up</param>
        /// <param name="simObject">the resulting simulation object, if handle not found then is set to null</param>
        /// <returns>true if the handle was found, else false</returns>
        /// <remarks>Use this method with caution as this method is intended to be used without locking the
        /// handleDictionary as a performance enhancement.</remarks>
        public bool TryGetValueFromHandleWithoutLock(long handle, out ISimObject simObject)
        {
            // Only safe when no Add or Remove can run at the same time; a concurrent write to
            // Dictionary can corrupt a read.
            return this.handleDictionary.TryGetValue(handle, out simObject);
        }

        /// <summary>
        /// This is a one-time use method only to support re-hookup multi-model.
        /// </summary>
        /// <param name="name">the name to find in the list.</param>
        /// <param name="itemType"> the matching item type with the name.</param>
        public ISimObject GetSimObjectByNameFromValues(string name, SimObject.ItemTypes itemType)
        {
            // This scans every value without taking the lock, is linear in model size, and matches
            // names case-sensitively; with duplicate names the first hit in enumeration order
            // wins.
            return this.handleDictionary.Values.FirstOrDefault(t => t.ItemType == itemType && t.Name == name);
        }

        /// <summary>
        /// Try's to get the simulation object for the given key.
        /// </summary>
        /// <param name="key">the key to look up, and must be parsible by this class.</param>
        /// <param name="simObject">the resulting simulation object, if key not found then is set to null.</param>
        /// <returns>true if the key has a simulation object in the dictionary, else false.</returns>
        public bool TryGetValueFromName(NameKey key, out ISimObject simObject)
        {
            if (key == null)
            {
                simObject = null;
                return false;
            }

            // A library-namespace model never resolves keys in the simulation namespace.
            if (this.topObject.IsLibraryNameSpace && key.InSimulationNamespace)
            {
                simObject = null;
                return false;
            }

            // Name lookup walks the object tree from the top object; the handle dictionary is not
            // consulted, so results do not depend on what was added.
            ISimObject current = this.topObject;
            var levels = key.OriginalLevels;

            // The first level must be the top object's own name, ignoring case, e.g. "Model.Pump1"
            // needs a top object named "model".
            if (levels.Count < 1 || !current.Name.Equals(levels[0], StringComparison.OrdinalIgnoreCase))
            {
                simObject = null;
                return false;
            }

            for (int i = 1; i < levels.Count; i++)
            {
                var level = levels[i];
                // TryGetChildByName overwrites current; on failure its value is discarded and the
                // lookup returns false.
                if (!current.TryGetChildByName(level, out current))
                {
                    simObject = null;
                    return false;
                }
            }

            simObject = current;
            return true;
        }

        /// <summary>
        /// Try's to get the simulation object for the given key.
        /// </summary>
        /// <param name="key">the key to look up, and must be parsible by this class.</param>
        /// <param name="simObject">the resulting simulation object, if key not found then is set to null.</param>
        /// <returns>true if the key has a simulation object in the dictionary, else false.</returns>
        public bool TryGetValueFromSubmodelName(NameKey key, out ISimObject simObject)
        {
            if (key == null)
            {
                simObject = null;
                return false;
            }

            // Unlike TryGetValueFromName, this requires an exact namespace match.
            if (this.topObject.KeyNamespace != key.keyNamespace)
            {
                simObject = null;
                return false;
            }

            ISimObject current = this.topObject;
            var levels = key.OriginalLevels;

            // Levels are matched against original submodel names rather than current names.
            if (levels.Count < 1 || !current.OriginalSubmodelLastName.Equals(levels[0], StringComparison.OrdinalIgnoreCase))
            {
                simObject = null;
                return false;
            }

            for (int i = 1; i < levels.Count; i++)
            {
                var level = levels[i];
                if (!current.TryGetChildBySubmodelName(level, out current))
                {
                    simObject = null;
                    return false;
                }
            }

            simObject = current;
            return true;
        }

        /// <summary>
        /// Determines if the underlying dictionary contains the given handle
        /// </summary>
        /// <param name="handle">the handle to search for</param>
        /// <returns>true if the handle exists else false</returns>
        public bool ContainsHandle(long handle)
        {
            lock (this.handleDictionary)
            {
                return this.handleDictionary.ContainsKey(handle);
            }
        }

        /// <summary>
        /// Determines if the underlying dictionary contains the given key
        /// </summary>
        /// <param name="key">the key to search for</param>
        /// <returns>true if the key exists else false</returns>
        public bool ContainsName(NameKey key)
        {
            // Name resolution may throw from child lookups; these two exception types count as not
            // found.
            try
            {
                return this.TryGetValueFromName(key, out _);
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Removes only one item from the dictionary.
        /// </summary>
        /// <param name="key">the primary key to remove</param>
        public void RemoveItem(NameKey key)
        {
            // An unresolved key is silently ignored.
            if (this.TryGetValueFromName(key, out var simObject))
            {
                this.RemoveItem(simObject);
            }
        }

        /// <summary>
        /// Removes only one item from the dictionary.
        /// </summary>
        /// <param name="simObject">the item to remove</param>
        public void RemoveItem(ISimObject simObject)
        {
            lock (this.handleDictionary)
            {
                this.handleDictionary.Remove(simObject.ObjectId);
            }
        }

        /// <summary>
        /// If a simulation object is going to be deleted from the simulation then this method will walk
        /// the tree of simulation objects, held in the dictionary, removing all children and grand children from
        /// the object. It will also remove itself from dictionary as well
        /// </summary>
        /// <param name="simObject">the object to remove from the internal dictionary</param>
        public void RemoveTree(ISimObject simObject)
        {
            // One lock covers the scan and the removals, so no other locked call sees a partially
            // removed subtree.
            lock (this.handleDictionary)
            {
                var toRemove = new List<long>();

                // first get a list
                foreach (var e in this.handleDictionary)
                {
                    // Descendants are gathered first because removing entries while enumerating
                    // the dictionary would throw.
                    if (simObject.IsAncestorOf(e.Value))
                    {
                        toRemove.Add(e.Key);
                    }
                }

                // remove the top object
                this.handleDictionary.Remove(simObject.ObjectId);

                // remove children
                foreach (var key in toRemove)
                {
                    this.handleDictionary.Remove(key);
                }
            }
        }
    }
}
