/*
 * Extension helpers for sequences and lists: a bracketed text dump, jagged-array conversion, range
 * copying, cloning through ICloneable, and element-wise add, remove and reset on IList<T>. The
 * methods share no state.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using System.Collections.Generic;


namespace Ixvoto.Utilities.Memory
{
    public static class ArrayHelpers
    {
        /// <summary>
        /// Converts a sequence to a string
        /// </summary>
        /// <param name="na"> </param>
        /// <returns></returns>
        public static string Dump<T>(this IEnumerable<T> na)
        {
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var stringBuilder = pooledStringBuilder.Builder;
            stringBuilder.AppendLine("[");
            // Each element becomes its text plus a comma on its own line, and a null element is
            // written as empty text.
            var content = na.Aggregate(PooledStringBuilder.GetInstance(), (a, s) =>
            {
                a.Builder.AppendLine((s == null ? "" : s.ToString()) + ",");
                return a;
            }, (a) => a.ToStringAndFree());
            // Trimming three characters drops the last comma and a two-character line break. For
            // example, items 1 and 2 give "1,\r\n2,\r\n", which is trimmed to "1,\r\n2". An empty
            // sequence leaves a blank line between the brackets.
            stringBuilder.AppendLine(content.Length >= 3 ? content.Substring(0, content.Length - 3) : content);
            stringBuilder.Append(']');

            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Convert a jagged array to a List<List<T>>
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ja"></param>
        /// <returns></returns>
        [NotNull]
        public static IList<IList<T>> MakeListOfListFromJaggedArray<T>([NotNull] this T[][] ja)
        {
            // Each row is copied into a new List<T>, so changing the lists leaves the arrays
            // untouched.
            return
                (from a in ja
                 select a.ToList()).Cast<IList<T>>().ToList();
        }

        public static void Copy<T>(this T[] sourceArray, int sourceIndex, T[] destinationArray, int destinationIndex, int length)
        {
            Array.Copy(sourceArray, sourceIndex, destinationArray, destinationIndex, length);
        }

        public static void Copy<T>(this IList<T> source, int sourceIndex, IList<T> destination, int destinationIndex, int length)
        {
            for (int i = 0; i < length; i++)
            {
                destination[destinationIndex + i] = source[sourceIndex + i];
            }
        }

        [NotNull]
        public static IList<T> Clone<T>([NotNull] this ICollection<T> source)
        {
            // Arrays pass all three checks because they implement both ICloneable and IList<T>; a
            // List<T> fails this first check and throws.
            var src = source as ICloneable;
            if (!(source is ICloneable))
                throw new ArgumentException("source not cloneable");
            var clone = src.Clone();
            if (clone == null)
                throw new ArgumentException("source could not clone");
            var dest = clone as IList<T>;
            if (dest == null)
                throw new ArgumentException("clone not IList");
            return dest;
        }

        public static void ListAddRange<T>([NotNull] this IList<T> list, [NotNull] IEnumerable<T> collection)
        {
            foreach (var t in collection)
            {
                list.Add(t);
            }
        }

        public static void ListRemoveRange<T>([NotNull] this IList<T> list, [NotNull] IEnumerable<T> collection)
        {
            foreach (var t in collection)
            {
                // Each value removes at most one equal entry, so a value listed twice removes two
                // occurrences; values not in the list are ignored.
                list.Remove(t);
            }
        }

        public static void ClearList<T>([NotNull] this IList<T> list, int index, int length)
        {
            // The second argument acts as an end position, not a count: index 2 and length 5 reset
            // positions 2, 3 and 4 to default(T).
            for (int i = index; i < length; i++)
            {
                list[i] = default(T);
            }
        }
    }
}
