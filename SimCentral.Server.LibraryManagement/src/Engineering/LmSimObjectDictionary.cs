using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using static SimCentral.Server.Shared.SimObject;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// The LmSimObject dictionary manages a set of ISimObjects within the context of a particular
    /// owner.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class LmSimObjectDictionary<T> : SimObjectDictionaryBase<T, T>, ILmReadOnlySimObjectDictionary<T>, ICollection
        where T : ISimObject
    {
        /// <summary>
        /// Gets the <see cref="T"/> with the specified name.
        /// </summary>
        /// <value>
        /// The <see cref="T"/>.
        /// </value>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public T this[string name] => Dictionary[name];

        /// <summary>
        /// Gets the LmSimObject at the specified index.
        /// </summary>
        /// <value>
        /// The LmSimObject at the specified index.
        /// </value>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public T this[int index] => List[index];

        /// <summary>
        /// Gets the lm sim object list.
        /// </summary>
        /// <value>
        /// The lm sim object list.
        /// </value>
        public IReadOnlyList<T> LmSimObjectList => List;

        /// <summary>
        /// Gets the index of the name passed in.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public short IndexOf(string name)
        {
            short i = -1;
            foreach (var one in Dictionary)
            {
                i++;
                if (name.Equals(one.Key, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            throw new KeyNotFoundException($"The name '{name}' was not found in the dictionary.");
        }

        /// <summary>
        /// Adds the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="simObject">The sim object.</param>
        public override void Add(string name, ISimObject simObject)
        {
            Add(name, (T) simObject);
        }

        /// <summary>
        /// Adds the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="simObject">The sim object.</param>
        public virtual void Add(string name, T simObject)
        {
            Dictionary.Add(name, simObject);
            List.Insert(IndexOf(name), simObject);
            var forNameChange = simObject as LmModelBase;
            if (forNameChange != null)
            {
                forNameChange.NameChanged += SimObjectNameChanged;
            }
        }

        /// <summary>
        /// Adds or update the name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="simObject">The sim object.</param>
        public void AddOrUpdate(string name, T simObject)
        {
            Remove(name);
            Add(name, simObject);
        }

        /// <summary>
        /// Handles the NameChanged event of the SimObject control.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="oldName">Name of the old.</param>
        private void SimObjectNameChanged(object obj, NameChangeEventArgs oldName)
        {
            var s = (T) obj;
            Dictionary.Remove(oldName.OriginalName);
            Dictionary[s.Name] = s;
        }

        /// <summary>
        /// When implemented by a class, gets the number of elements contained in the <see cref="T:System.Collections.ICollection"/>.
        /// </summary>
        /// <value></value>
        /// <returns>The number of elements contained in the <see cref="T:System.Collections.ICollection"/>.</returns>
        public int Count => Dictionary.Count;

        /// <summary>
        /// When implemented by a class, copies the elements of the <see cref="T:System.Collections.ICollection"/> to an <see cref="T:System.Array"/>, starting at a particular <see cref="T:System.Array"/> index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="T:System.Array"/> that is the destination of the elements copied from <see cref="T:System.Collections.ICollection"/>. The <see cref="T:System.Array"/> must have zero-based indexing.</param>
        /// <param name="index">The zero-based index in <paramref name="array"/> at which copying begins.</param>
        /// <exception cref="T:System.ArgumentException">
        ///   The number of elements in the source <see cref="T:System.Collections.ICollection"/> is greater than the available space from <paramref name="index"/> to the end of the destination <paramref name="array"/>.
        /// </exception>
        /// <exception cref="T:System.ArgumentNullException">
        ///   <paramref name="array"/> is null.
        /// </exception>
        /// <exception cref="T:System.ArgumentOutOfRangeException">
        ///   <paramref name="index"/> is less than zero.
        /// </exception>
        /// <exception cref="T:System.ArgumentException">
        ///   <paramref name="array"/> is multidimensional.
        /// </exception>
        /// <exception cref="T:System.InvalidCastException">
        ///   The type of the source <see cref="T:System.Collections.ICollection"/> cannot be cast automatically to the type of the destination <paramref name="array"/>.
        /// </exception>
        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// When implemented by a class, gets an object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection"/>.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// An object that can be used to synchronize access to the <see cref="T:System.Collections.ICollection"/>.
        /// </returns>
        public object SyncRoot => this;

        /// <summary>
        /// When implemented by a class, gets a value indicating whether access to the <see cref="T:System.Collections.ICollection"/> is synchronized (thread safe).
        /// </summary>
        /// <value></value>
        /// <returns>true if access to the <see cref="T:System.Collections.ICollection"/> is synchronized (thread safe); otherwise, false.</returns>
        public bool IsSynchronized => false;

        /// <summary>
        /// The first sim object in the dictionary
        /// </summary>
        /// <returns></returns>
        public T First()
        {
            return Dictionary.Values.First();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public override IEnumerator<T> GetEnumerator()
        {
            return Dictionary.Values.GetEnumerator();
        }

        /// <summary>
        /// Clones the values.
        /// </summary>
        /// <returns></returns>
        public List<T> CloneValues()
        {
            return Dictionary.Values.ToList();
        }

        /// <summary>
        /// Removes the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        public override void Remove(string name)
        {
            T sim;
            if (TryGetSimObject(name, out sim))
            {
                Dictionary.Remove(name);
                List.Remove(sim);
                var forNameChange = sim as LmModelBase;
                if (forNameChange != null)
                {
                    forNameChange.NameChanged -= SimObjectNameChanged;
                }
            }
        }

        /// <summary>
        /// Removes the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="objectId">The object id.</param>
        public override void Remove(string name, long objectId)
        {
            Remove(name);
        }

        /// <summary>
        /// Tries the get sim object.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="simObject">The sim object.</param>
        /// <returns></returns>
        public bool TryGetSimObject(string name, out T simObject)
        {
            return Dictionary.TryGetValue(name, out simObject);
        }

        /// <summary>
        /// Gets the index of the SimObject.
        /// </summary>
        /// <param name="simObject">The SimObject.</param>
        /// <returns></returns>
        public short IndexOf(T simObject)
        {
            return (short)List.IndexOf(simObject);
        }

        /// <summary>
        /// Replaces the specified name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="simObject">The sim object.</param>
        public void Replace(string name, T simObject)
        {
            Remove(name);
            Add(name, simObject);
        }

        /// <summary>
        /// Gets the object enumerator.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator GetObjectEnumerator()
        {
            return GetEnumerator();
        }
    }
}
