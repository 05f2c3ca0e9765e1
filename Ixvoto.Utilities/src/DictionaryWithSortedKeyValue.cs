using System.Collections.Generic;
using System.Linq;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// A dictionary that also gives its entries with the lowest and the highest value, and the entry
    /// set last.
    /// </summary>
    public class DictionaryWithSortedKeyValue<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public int Count => this.items.Count;

        /// <summary>The entry set last (the default pair when none is).</summary>
        public KeyValuePair<TKey, TValue> LastKeyValueAdded { get; private set; }

        /// <summary>The entry with the lowest value.</summary>
        public KeyValuePair<TKey, TValue> FirstByValue => this.items.OrderBy(kv => kv.Value).FirstOrDefault();

        /// <summary>The entry with the highest value.</summary>
        public KeyValuePair<TKey, TValue> LastByValue => this.items.OrderBy(kv => kv.Value).LastOrDefault();

        public TValue this[TKey key]
        {
            get => this.items[key];
            set
            {
                this.items[key] = value;
                this.LastKeyValueAdded = new KeyValuePair<TKey, TValue>(key, value);
            }
        }

        public bool TryGetValue(TKey key, out TValue value) => this.items.TryGetValue(key, out value);

        public bool Remove(TKey key) => this.items.Remove(key);

        public void Clear()
        {
            this.items.Clear();
            this.LastKeyValueAdded = default;
        }
    }
}
