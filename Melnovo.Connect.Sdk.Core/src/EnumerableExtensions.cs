/*
 * Splits a sequence lazily into consecutive chunks of a given size. Each full chunk gets its own
 * new array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melnovo.Connect.Sdk.Core
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// As an iterator, it runs nothing until enumeration, so even the null check throws on the
        /// first MoveNext rather than at the call.
        /// </summary>
        public static IEnumerable<IEnumerable<TSource>> Batch<TSource>(this IEnumerable<TSource> source, int batchSize)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // A batchSize of 0 gives an empty array, so the first store throws
            // IndexOutOfRangeException. A negative size throws when this array is created.
            var array = new TSource[batchSize];
            var index = 0;

            foreach (var element in source)
            {
                array[index++] = element;
                if (index == batchSize)
                {
                    yield return array;

                    array = new TSource[batchSize];
                    index = 0;
                }
            }

            if (index > 0)
            {
                // The final partial chunk is trimmed to its filled length. For example, 7 items
                // with size 3 yield 3, 3, then 1.
                yield return array.Take(index);
            }
        }
    }
}
