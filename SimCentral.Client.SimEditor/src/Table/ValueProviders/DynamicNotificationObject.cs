namespace SimCentral.Client.SimEditor.Table.ValueProviders
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Dynamic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using JetBrains.Annotations;

    using static Ixvoto.Utilities.Utilities.Extensions;

    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    ///     Cache of disposable values keyed by sim object name.
    ///     Cached values are invalidated when a monitored sim object is added, removed or renamed.
    /// </summary>
    public class DynamicNotificationObject : DynamicObject, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        ///     The cache of values, keyed by name.
        /// </summary>
        protected readonly Dictionary<string, IDisposable> Cache;

        public ISimObject CurrentSimObject { get; private set; }

        /// <summary>
        ///     Instantiate the Cache for the provided sim object.
        /// </summary>
        /// <param name="currentSimObject"></param>
        public DynamicNotificationObject(ISimObject currentSimObject)
        {
            currentSimObject.ThrowIfNullArgument(@"currentSimObject",@"");
            CurrentSimObject = currentSimObject;
            // Keys ignore case, so names that differ only in case share one entry.
            Cache = new Dictionary<string, IDisposable>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        ///     Event fired when a property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     OnPropertyChanged
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        ///     Boolean Utility used to get from cache.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="result">The result.</param>
        /// <returns>A boolean indicating if a result was within the Cache.</returns>
        protected bool GetFromCache(string name, out object result)
        {
            IDisposable r;
           // A stored null value reports as a miss, the same as an absent key.
           result = Cache.TryGetValue(name, out  r) ? r : null;
            return result != null;
        }


        /// <summary>
        ///     Removes from cache, invalidates and notifies
        /// </summary>
        /// <param name="simObject">The sim object whose cached entry is removed.</param>
        protected virtual void RemoveAndInvalidateCache(ISimObject simObject)
        {
            simObject.ThrowIfNullArgument(@"simObject", @"");
            IDisposable value;
            if (Cache.TryGetValue(simObject.Name, out value))
            {
               (value)?.Dispose();
                Cache.Remove(simObject.Name);
            }
            // Bound views are notified even when nothing was cached under the name.
            OnPropertyChanged(simObject.Name);
        }

        /// <summary>
        ///     Registers for monitoring of the provided collection. The Collection must be a NotifyCollectionChanged and an
        ///     IList.
        /// </summary>
        /// <typeparam name="T">The type of the collection.</typeparam>
        /// <param name="collection">The collection of objects to monitor.</param>
        public void RegisterCollectionMonitoring<T>(T collection) where T : INotifyCollectionChanged, IList
        {
            collection.CollectionChanged += ManagedCollectionChanged;
            // The items already in the collection are replayed as an Add, so they get the same
            // invalidation and name subscription as later additions. The ArrayList copy keeps the
            // replay independent of later changes to the collection.
            ManagedCollectionChanged(this,
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new ArrayList(collection)));
        }

        /// <summary>
        ///     Unregisters for monitoring of the provided collection. The Collection must have been registered.
        /// </summary>
        /// <typeparam name="T">The type of the collection.</typeparam>
        /// <param name="collection">The collection of objects to monitor.</param>
        public void UnregisterCollectionMonitoring<T>(T collection) where T : INotifyCollectionChanged, IList
        {
            // The current items are replayed as a Remove before the handler is detached, so their
            // entries are dropped and their name subscriptions removed while still reachable.
            ManagedCollectionChanged(this,
                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new ArrayList(collection)));
            collection.CollectionChanged -= ManagedCollectionChanged;
        }

        private void ManagedCollectionChanged(object sender, NotifyCollectionChangedEventArgs arg)
        {
            // An embedded model is tracked through its referenced model. The cache key and the
            // name subscription both use the referenced model, not the collection item.
            Func<ISimObject, ISimObject> selector = (simObject) =>
                                                    {
                                                        var embeddedModel = simObject as IEmbeddedModel;
                                                        if (embeddedModel != null)
                                                            return embeddedModel.ReferencedModel;
                                                        return simObject;
                                                    };
            ManagedCollectionChanged(selector, arg);
        }

        /// <summary>
        /// Registers the Simobject direct monitor handler when the SimObject is added and removes otherwise.
        /// </summary>
        /// <param name="selector"></param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void ManagedCollectionChanged(Func<ISimObject, ISimObject> selector, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (var simObject in e.NewItems
                                                    .Cast<ISimObject>().Select(selector))
                        {
                            // Any stale entry under the object's name is dropped before name
                            // monitoring starts.
                            RemoveAndInvalidateCache(simObject);
                            simObject.PropertyChanged += NameMonitoringHandler;
                        }
                    }
                    break;
                 case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (var simObject in e.OldItems
                                                    .Cast<ISimObject>().Select(selector))
                        {
                            RemoveAndInvalidateCache(simObject);
                            simObject.PropertyChanged -= NameMonitoringHandler;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    {
                        foreach (var subCache in Cache.Values.OfType<DynamicNotificationObject>())
                        {
                            subCache.PropertyChanged -= NameMonitoringHandler;
                        }
                        Cache.Clear();

                        // A null property name tells bindings that every property may have
                        // changed.
                        OnPropertyChanged(null);
                    }
                    break;
            }

        }

        /// <summary>
        /// Invalidates the cached entries of a sim object when its name changes.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected void NameMonitoringHandler(object sender, PropertyChangedEventArgs e)
        {
            // Only renames invalidate, and other property changes are ignored.
            if (e.PropertyName == @"Name")
            {
                ISimObject simObject = (ISimObject)sender;
                // By the time this runs the object already carries its new name, so this clears
                // the entry under the new name.
                RemoveAndInvalidateCache(simObject);

                // Entries are matched by the object they wrap rather than by key, so an entry
                // still stored under the old name is also dropped. ToList takes a snapshot first,
                // because ForceCacheRemoval changes Cache and enumerating it directly would throw.
                foreach (var entry in Cache.Where(a=>a.Value is DynamicNotificationObject && Equals(((DynamicNotificationObject) a.Value).CurrentSimObject, sender)).ToList())
                {
                   ForceCacheRemoval(entry);
                }
            }

        }

        /// <summary>
        /// Disposes and removes the cache entry, then notifies.
        /// </summary>
        /// <param name="entry">The entry.</param>
        protected void ForceCacheRemoval(KeyValuePair<string, IDisposable> entry)
        {
            // The key must be present, since the indexer throws KeyNotFoundException on a missing
            // key.
            Cache[entry.Key]?.Dispose();
            Cache.Remove(entry.Key);
            OnPropertyChanged(entry.Key);
        }

        protected void RaiseIndexerChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Cache.Clear();
            // "Item[]" is the property name WPF bindings use for indexer values, so all indexed
            // bindings refresh.
            OnPropertyChanged(@"Item[]");
        }



        /// <summary>
        /// Disposes the cached values.
        /// </summary>
        
        public virtual void Dispose()
        {
            // Values are disposed but left in Cache.
            if (Cache != null && Cache.Count > 0)
                foreach (var entry in Cache.Values)
                {
                   entry?.Dispose();
                }

        }

    }

}
