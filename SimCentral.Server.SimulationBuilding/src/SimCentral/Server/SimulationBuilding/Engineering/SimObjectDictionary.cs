/*
 * Provides a name-keyed, case-insensitive store of sim objects. The base class owns the
 * dictionary, answers lookups and enumeration, and routes every removal through the abstract
 * Remove so derived classes control what removal does. SimObjectDictionary<T> is the variant where
 * stored values are the sim objects themselves, adding indexers, add, replace and try-get
 * operations.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering
{
    public abstract class
        SimObjectDictionaryBase<T, TValue> : IEnumerable<T>, ISimObjectDictionary where T : ISimObject
    {
        private readonly Dictionary<string, TValue> dictionary;

        protected SimObjectDictionaryBase()
        {
            // Keys compare with OrdinalIgnoreCase, so "Pump1" and "PUMP1" refer to the same entry.
            this.dictionary = new Dictionary<string, TValue>(StringComparer.OrdinalIgnoreCase);
        }

        public bool Any()
        { return this.dictionary.Count > 0; }

        /// <summary>
        /// Clear removes each key through the abstract Remove rather than clearing the dictionary
        /// directly, so any removal logic in a derived class runs for every entry.
        /// </summary>
        public void Clear()
        {
            // Need to make a copy, as we are going to modify the dictionary as we enumerate
            // through it and that is not allowed.
            var keysCopy = this.dictionary.Keys.ToList();
            foreach(var key in keysCopy)
            { this.Remove(key); }
        }

        public abstract void Remove(string name);

        public bool Contains(string name)
        {
            return this.dictionary.ContainsKey(name);
        }

        /// <summary>
        /// Calls PreDelete on every enumerated item without removing any of them from the
        /// dictionary.
        /// </summary>
        public void PreDelete()
        {
            foreach (var item in this)
            { item.PreDelete(); }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetObjectEnumerator();
        }

        protected abstract IEnumerator GetObjectEnumerator();
        public abstract IEnumerator<T> GetEnumerator();


        protected Dictionary<string, TValue> Dictionary => this.dictionary;

        public abstract void Add(string name, ISimObject simObject);

        public abstract void Remove(string name, long objectId);
    }


    [Obsolete(
        "SimObjectDictionary should have a reduce usage. Ignore or remove usage after discussion with performance tech leads.")]
    public class SimObjectDictionary<T> : SimObjectDictionaryBase<T, T>, IReadOnlySimObjectDictionary<T>
        where T : ISimObject
    {
        #region Indexers 
        public T this[string name] => this.Dictionary[name];

        /// <summary>
        /// Walks the dictionary in its enumeration order and returns the entry at position index,
        /// so each call costs up to Count steps. For example, index 2 decrements twice and returns
        /// the third pair enumerated. Negative or too-large indices throw IndexOutOfRangeException.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= this.Dictionary.Count)
                {
                    throw new IndexOutOfRangeException();
                }

                var val = default(T);

                foreach (KeyValuePair<string, T> pair in this.Dictionary)
                {
                    if (index == 0)
                    {
                        val = pair.Value;
                        break;
                    }

                    index--;

                }

                return val;
            }

        }
        #endregion

        public override void Add(string name, ISimObject simObject)
        {
            // The cast throws InvalidCastException if the object is not a T.
            this.Add(name, (T) simObject);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the name, compared case-insensitively, is
        /// already present; use AddOrUpdate or Replace to overwrite.
        /// </summary>
        public void Add(string name, T simObject)
        {
            this.Dictionary.Add(name, simObject);
        }

        /// <summary>
        /// Overwrites any existing entry for the name, or inserts a new one.
        /// </summary>
        public void AddOrUpdate(string name, T simObject)
        {
            this.Dictionary[name] = simObject;
        }

        #region Gets

        public int Count => this.Dictionary.Count;

        public T First()
        {
            return this.Dictionary.Values.First();
        }

        public override IEnumerator<T> GetEnumerator()
        {
            return this.Dictionary.Values.GetEnumerator();
        }

        public List<T> AllValues => this.Dictionary.Values.ToList();
        #endregion

        #region Methods
         
        /// <summary>
        /// A name that is not present is a no-op rather than an error.
        /// </summary>
        public override void Remove(string name)
        {
            if ((this.TryGetSimObject(name, out _)))
            {
                this.Dictionary.Remove(name);
            }
        }

        /// <summary>
        /// The object id is not used; removal is by name only.
        /// </summary>
        public override void Remove(string name, long objectId)
        {
            this.Remove(name);
        }

        public bool TryGetSimObject(string name, out T simObject)
        {
            return this.Dictionary.TryGetValue(name, out simObject);
        }

        /// <summary>
        /// Because removal comes first, this cannot hit the duplicate-key exception of Add and
        /// works whether or not the name already existed.
        /// </summary>
        public void Replace(string name, T simObject)
        {
            this.Remove(name);
            this.Add(name, simObject);
        }

        #endregion

        #region GetObjectEnumerator

        protected override IEnumerator GetObjectEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region Experimental Implementation - Does it make sense to do this?
        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        public object SyncRoot => this;

        public bool IsSynchronized => false;
        #endregion
    }
}
