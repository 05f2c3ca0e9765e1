/*
 * Wraps a Dictionary and raises change events after each write made through its own members. The
 * indexer's setter, Add and Remove all report through Changed. Reads, lookups, Keys and
 * enumeration go straight to the inner dictionary and raise nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// A dictionary that tells its listeners when an entry is added, changed or removed.
    /// </summary>
    public class ObservableDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Count => this.items.Count;

        public TValue this[TKey key]
        {
            get => this.items[key];
            set
            {
                // Whether the key was already present decides the event: Replace carries the new
                // and old pairs, and Add carries only the new pair.
                var replaced = this.items.TryGetValue(key, out var oldValue);
                this.items[key] = value;
                var item = new KeyValuePair<TKey, TValue>(key, value);
                this.Changed(replaced
                    ? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, new KeyValuePair<TKey, TValue>(key, oldValue))
                    : new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            }
        }

        public void Add(TKey key, TValue value)
        {
            // A duplicate key makes Dictionary.Add throw before any event is raised.
            this.items.Add(key, value);
            this.Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
        }

        public bool Remove(TKey key)
        {
            // An absent key returns false with no event, and the value is read first so the Remove
            // event can carry the removed pair.
            if (!this.items.TryGetValue(key, out var value) || !this.items.Remove(key))
            {
                return false;
            }

            this.Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value)));
            return true;
        }

        public bool TryGetValue(TKey key, out TValue value) => this.items.TryGetValue(key, out value);

        public bool ContainsKey(TKey key) => this.items.ContainsKey(key);

        /// <summary>
        /// This is the inner dictionary's live key collection, so it reflects later changes.
        /// </summary>
        public ICollection<TKey> Keys => this.items.Keys;

        /// <summary>
        /// Changing the dictionary while enumerating makes the enumerator throw on its next step.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => this.items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

        // The entry added, replaced or removed goes with the event (the component browser sets up
        // the monitor of each databank added).
        private void Changed(NotifyCollectionChangedEventArgs e)
        {
            // Count is announced on every change, including a Replace that leaves it unchanged,
            // then "Item[]", the name indexer bindings listen to, and last the collection event.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Count)));
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
            this.CollectionChanged?.Invoke(this, e);
        }
    }
}
