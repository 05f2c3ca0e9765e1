using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    ///     The SimObjectDictionaryBase is an abstract class that uses a Dictionary to store a
    ///     collection of name/LmSimObject pairs. Name based lookup is very fast and name
    ///     lookups will also be case insensistive. A list is used to store the object which
    ///     provides index based acess.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public abstract class SimObjectDictionaryBase<T, TValue> : IEnumerable<T>, ISimObjectDictionary
        where T : ISimObject
    {
        /// <summary>
        /// The dictionary
        /// </summary>
        private readonly Dictionary<string, TValue> dictionary;

        /// <summary>
        /// Gets the dictionary.
        /// </summary>
        /// <value>
        /// The dictionary.
        /// </value>
        protected Dictionary<string, TValue> Dictionary => dictionary;

        /// <summary>
        /// Models and Ports. Provides consistent ordering so that switching models doesn't cause problems with ports while simulating
        /// Assays and Blends. Provides consistent ordering for easy comparison when cloning a scenario master.
        /// </summary>
        protected readonly List<TValue> List;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimObjectDictionaryBase{T,TValue}"/> class.
        /// </summary>
        protected SimObjectDictionaryBase()
        {
            dictionary = new Dictionary<string, TValue>(StringComparer.OrdinalIgnoreCase);
            List = new List<TValue>();
        }

        /// <summary>
        /// Called when [deserialized].
        /// </summary>
        /// <param name="context">The context.</param>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            dictionary.OnDeserialization(context);
        }

        /// <summary>
        /// Tries the find all by original submodel last name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="children">The children.</param>
        /// <returns></returns>
        public bool TryFindAllBySubmodelLastName(string name, out List<ISimObject> children)
        {
            children = new List<ISimObject>();

            foreach (var one in Dictionary)
            {
                var list = one.Value as List<ISimObject>;
                if (list != null && list[0].OriginalSubmodelLastName.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    children = list;
                    break;
                }
            }

            return children.Count > 0;
        }

        /// <summary>
        /// Checks to see if the specified last name is in this dictionary of items.
        /// </summary>
        /// <param name="lowerSubmodelLastName">Lower last name of the submodel.</param>
        /// <returns></returns>
        public bool ContainsLowerSubmodelLastName(string lowerSubmodelLastName)
        {
            lowerSubmodelLastName = lowerSubmodelLastName.ToLowerInvariant();
            return dictionary.ContainsKey(lowerSubmodelLastName);
        }

        /// <summary>
        /// Are there any items in the dictionary.
        /// </summary>
        /// <returns></returns>
        public bool Any()
        {
            return dictionary.Count > 0;
        }

        /// <summary>
        /// Clears the dictionary.
        /// </summary>
        public virtual void Clear()
        {
            var list = dictionary.Keys.ToList();
            foreach (var one in list)
            {
                Remove(one);
            }
        }
        
        /// <summary>
        /// Gets the collection of names.
        /// </summary>
        /// <value>
        /// The names.
        /// </value>
        public IEnumerable<string> Names => dictionary.Keys;

        /// <summary>
        /// Determines whether the dictionary contains the specified name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool Contains(string name)
        {
            return dictionary.ContainsKey(name);
        }

        /// <summary>
        /// Pres the delete.
        /// </summary>
        public void PreDelete()
        {
            foreach (var child in this)
            {
                child.PreDelete();
            }
        }

        /// <summary>
        /// Called when [deserializing].
        /// </summary>
        /// <param name="context">The context.</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
        }

        /// <summary>
        /// Removes the item with the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        public abstract void Remove(string name);

        /// <summary>
        /// Gets the object enumerator.
        /// </summary>
        /// <returns></returns>
        protected abstract IEnumerator GetObjectEnumerator();

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1" /> that can be used to iterate through the collection.
        /// </returns>
        public abstract IEnumerator<T> GetEnumerator();

        /// <summary>
        /// Adds the specified SimObject under the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="simObject">The SimObject.</param>
        public abstract void Add(string name, ISimObject simObject);

        /// <summary>
        /// Removes the item with the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="objectId">The object id.</param>
        public abstract void Remove(string name, long objectId);

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetObjectEnumerator();
        }
    }
}
