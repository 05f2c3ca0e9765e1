/*
 * Builds a dictionary from a sequence, keeping the first element seen for each key instead of
 * throwing on duplicate keys.
 */
using System;
using System.Collections.Generic;

namespace SimCentral.Rts.ServerLib
{
    public static class IEnumerableExtensions
    {
        public static Dictionary<TKey, TElement> ToDictionaryIgnoreDuplicates<TSource, TKey, TElement>(
            this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector,
            Func<TSource, TElement> elementSelector)
        {
            Dictionary<TKey, TElement> d = new Dictionary<TKey, TElement>();
            foreach (TSource element in source)
            {
                var key = keySelector(element);
                // Later duplicates are skipped without calling elementSelector. Keys compare with
                // the default equality comparer, and a null key throws from ContainsKey.
                if (!d.ContainsKey(key))
                    d.Add(key, elementSelector(element));
            }
            return d;
        }
    }
}
