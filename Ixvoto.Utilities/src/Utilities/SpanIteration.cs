/*
 * Splits a character span on a delimiter one field at a time: GetItem takes the field before the
 * delimiter and Next skips past it.
 */
using System;

namespace Ixvoto.Utilities.Utilities
{
    public readonly ref struct SpanIteration
    {
        /// <summary>
        /// Returns true when the field is empty; with no delimiter the whole remainder is the
        /// field, e.g. "a,b" with "," gives "a" and end 1.
        /// </summary>
        public static bool GetItem(ReadOnlySpan<char> csvDataReader, out int end, out ReadOnlySpan<char> element, in ReadOnlySpan<char> delimiter)
        {
            end = csvDataReader.IndexOf(delimiter);
            if (end < 0)
                end = csvDataReader.Length;
            element = csvDataReader.Slice(0, end);
            return element.Length == 0;
        }

        public static ReadOnlySpan<char> Next(ReadOnlySpan<char> csvDataReader, int end, int delimiterLength)
        {
            if (end < csvDataReader.Length)
                end += delimiterLength;
            return csvDataReader.Slice(end);
        }
    }
}
