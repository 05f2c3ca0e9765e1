/*
 * Immutable key and value compared by content, so two separately built pairs with equal parts are
 * equal and hash alike.
 */
using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// A key and its value, equal to another when both are equal.
    /// </summary>
    public class KeyValue<TKey, TValue>
    {
        public KeyValue(TKey key, TValue value)
        {
            this.Key = key;
            this.Value = value;
        }

        public TKey Key { get; }

        public TValue Value { get; }

        public override bool Equals(object obj)
        {
            return obj is KeyValue<TKey, TValue> other
                && EqualityComparer<TKey>.Default.Equals(this.Key, other.Key)
                && EqualityComparer<TValue>.Default.Equals(this.Value, other.Value);
        }

        public override int GetHashCode()
        {
            // Multiplying the key hash by 397 before the XOR keeps swapped parts apart: hashes 1
            // and 2 give 397 ^ 2 = 399, while 2 and 1 give 794 ^ 1 = 795; a null part hashes as 0.
            return (EqualityComparer<TKey>.Default.GetHashCode(this.Key) * 397) ^ EqualityComparer<TValue>.Default.GetHashCode(this.Value);
        }
    }
}
