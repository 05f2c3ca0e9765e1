/*
 * Provides extension helpers for sequences and collections: a lazy side-effect pass-through,
 * null-or-empty tests, duplicate detection, order-free comparison, index lookup tables and sorted
 * histograms. Each helper works on its own, and none keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Ixvoto.Utilities
{
    public static class CollectionUtilities
    {
        /// <summary>
        /// Runs lazily. The action runs for each item only while the result is enumerated, and it
        /// runs again on every new enumeration.
        /// </summary>
        public static IEnumerable<T> DoForEach<T>(this IEnumerable<T> collection, Action<T> action)
		{
		    foreach (T item in collection)
		    {
                action(item);
				yield return item;
			}
		}
		
		public static bool HasSameItemsAnyOrder<T>(this ICollection<T> collection, ICollection<T> other)
        {
			if (collection.Count != other.Count)
	        {
                return false;
	        }

	        // Same collection object is equal
		    if (ReferenceEquals(collection, other))
		    {
                return true;                    
		    }
		
		    // Except works on distinct values, so only the set of items is compared, not how often
		    // each appears. For example, {1, 1, 2} against {1, 2, 2} returns true.
		    return !collection.Except(other).Any();
        }

        [ContractAnnotation("collection:null => true")]
        public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }

        [ContractAnnotation("enumerable:null => true")]
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> enumerable)
        {
            if (enumerable == null)
            {
                return true;
            }

            var asCollection = enumerable as ICollection<T>;
            // Uses Count when the sequence is a collection. Otherwise Any() reads the first
            // element of the sequence.
            return asCollection == null ? !enumerable.Any() : asCollection.Count < 1;
        }

        public static bool ContainsDuplicates<T>(this IEnumerable<T> enumerable)
        {
            var knownKeys = new HashSet<T>();

            // HashSet.Add returns false for a value already seen, so the scan stops at the first
            // repeat. For example, [3, 1, 3, 4] stops at the second 3.
            return enumerable.Any(item => !knownKeys.Add(item));
        }

        /// <summary>
        /// Converts the from a list of item and their indices to a reverse dictionary
        /// </summary>
        /// <param name="uniqueList">a list of unique items</param>
        /// <returns>a reverse map of the list</returns>
        public static Dictionary<T, int> ToReverseDictionary<T>(this IReadOnlyList<T> uniqueList)
        {
            if (uniqueList == null)
            {
                return null;
            }

            var result = new Dictionary<T, int>();

            // Maps each item to its position, so ["a", "b"] gives a→0 and b→1. A repeated item
            // makes Dictionary.Add throw ArgumentException.
            for (int i = 0; i < uniqueList.Count; i++)
            {
                result.Add(uniqueList[i], i);
            }

            return result;
        }

        public static SortedDictionary<T, int> ToHistogram<T>(this IEnumerable<T> data)
        {
            if (data == null)
            {
                return null;
            }

            var result = new SortedDictionary<T, int>();

            // Null items are skipped, and keys are ordered by the default comparer. For example,
            // [b, a, b, null] gives a→1, b→2.
            foreach (T datum in data)
            {
                if (datum != null)
                {
                    if (!result.ContainsKey(datum))
                    {
                        result.Add(datum, 0);
                    }

                    result[datum]++;
                }
            }

            return result;
        }
    }
}
