using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel
{
    /// <summary>
    /// A ICollection implementation specific to IBrowse
    /// </summary>
    public class EntityCollection : ICollection<EntityInfo>, INotifyCollectionChanged, IReadOnlyCollection<EntityInfo>
    {
        /// <summary>
        /// Entities are keyed by UniqueKey with ordinal, case-sensitive comparison, so each key
        /// holds at most one entity.
        /// </summary>
        private readonly Dictionary<string, EntityInfo> entityCollection;
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Construct a EntityCollection with specified capacity
        /// </summary>
        /// <param name="capacity">Max number of items contained by the collection</param>
        public EntityCollection(int capacity)
        {
            // The capacity is only an initial size hint; the dictionary still grows past it.
            this.entityCollection = new Dictionary<string, EntityInfo>(capacity, StringComparer.Ordinal);
        }

        /// <summary>
        /// Removes all subscription from the CollectionChanged event
        /// </summary>
        public void UnRegisterAllCollectionChangedEventHandler()
        {
            if (CollectionChanged != null)
            {
                // Detaching in reverse keeps each -= matching the last occurrence of a handler
                // that was subscribed more than once.
                var invocationList = CollectionChanged.GetInvocationList().Reverse();
                foreach (var d in invocationList)
                {
                    var ev = (NotifyCollectionChangedEventHandler)d;
                    this.CollectionChanged -= ev;
                }
            }
        }

        /// <summary>
        /// Raise a CollectionChanged event with the specified parameters
        /// </summary>
        /// <param name="e">A NotifyCollectionChangedEventArgs</param>
        public void RaiseCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
           // This only notifies listeners and never changes the stored entities, so callers keep
           // the dictionary and the events in step.
           CollectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Add a new EntityInfo to the collection
        /// </summary>
        /// <param name="info">The EntityInfo</param>
        public void Add(EntityInfo info)
        {
            info.UniqueKey.ThrowIfNullArgument(nameof(info.UniqueKey));
            // An entity with an existing key replaces the one stored, so adding a duplicate never
            // throws and never raises the count.
            this.entityCollection[info.UniqueKey] = info;
        }

        public bool TryGetValue(string uniqueKey, out EntityInfo existingEntityInfo)
        {
            uniqueKey.ThrowIfNullArgument(nameof(uniqueKey));
            return this.entityCollection.TryGetValue(uniqueKey, out existingEntityInfo);
        }

        /// <summary>
        /// Clears out the collection.
        /// </summary>
        public void Clear()
        {
            // No CollectionChanged event is raised here.
            this.entityCollection.Clear();
        }

        /// <summary>
        /// Check if the specified EntityInfo exists in the collection
        /// </summary>
        /// <param name="item">The EntityInfo</param>
        /// <returns>True if an entity with the same unique key exists</returns>
        public bool Contains(EntityInfo item)
        {
            // Matching is by UniqueKey only; another instance with the same key counts as
            // contained.
            return this.entityCollection.ContainsKey(item.UniqueKey);
        }

        /// <summary>
        /// Copies the collection values to an array
        /// </summary>
        /// <param name="array">Target Array</param>
        /// <param name="arrayIndex">Index</param>
        public void CopyTo(EntityInfo[] array, int arrayIndex)
        {
            this.entityCollection.Values.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Removes the specified EntityInfo from the collection
        /// </summary>
        /// <param name="info">The EntityInfo</param>
        /// <returns>True if the entity was removed</returns>
        public bool Remove(EntityInfo info)
        {
            // Raises no event; it returns false when the key is absent.
            return this.entityCollection.Remove(info.UniqueKey);
        }

        /// <summary>
        /// The number of items in the collection
        /// </summary>
        public int Count => this.entityCollection.Count;

        /// <summary>
        /// Returns whether this is a ReadOnly collection
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// Returns an IEnumerator implemention to enumerate the collection
        /// </summary>
        /// <returns>An IEnumerator implementation</returns>
        public IEnumerator<EntityInfo> GetEnumerator()
        {
            return this.entityCollection.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
