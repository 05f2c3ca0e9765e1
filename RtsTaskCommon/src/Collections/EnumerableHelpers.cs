/*
 * Copies any sequence into an array and reports how many leading slots hold items. Collections are
 * copied in one step through their count, while other sequences are read one item at a time into a
 * buffer that grows as needed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RtsTaskCommon.Collections
{
    internal static class EnumerableHelpers
    {
        internal static T[] ToArray<T>(IEnumerable<T> source, out int length)
        {
            // An empty collection skips the copy and falls through to the shared empty-array
            // return at the end.
            if (source is ICollection<T> ic)
            {
                int count = ic.Count;
                if (count != 0)
                {
                    T[] arr = new T[count];
                    ic.CopyTo(arr, 0);
                    length = count;
                    return arr;
                }
            }
            else
            {
                using IEnumerator<T> en = source.GetEnumerator();
                if (en.MoveNext())
                {
                    const int DefaultCapacity = 4;
                    // The returned array can be longer than the item count, so callers must read
                    // only the first length slots. For example, five items grow the buffer from 4
                    // to 8 slots, and length is 5.
                    T[] arr = new T[DefaultCapacity];
                    arr[0] = en.Current;
                    int count = 1;

                    while (en.MoveNext())
                    {
                        if (count == arr.Length)
                        {
                            int newCapacity = count << 1;
                            // When doubling goes past int.MaxValue the shift turns negative, and
                            // the uint cast makes it compare above the limit, so the capacity is
                            // capped at int.MaxValue instead.
                            if ((uint)newCapacity > 2147483647)
                            {
                                newCapacity = (int.MaxValue <= count) ? count + 1 : int.MaxValue;
                            }
                            Array.Resize(ref arr, newCapacity);
                        }
                        arr[count++] = en.Current;
                    }

                    length = count;
                    return arr;
                }
            }

            length = 0;
            return Array.Empty<T>();
        }
    }
}
