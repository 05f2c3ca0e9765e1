using System;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Walking delimited text (CSV records and fields) one item at a time without copying it.
    /// </summary>
    public static class SpanExtensions
    {
        /// <summary>
        /// Takes the text before the first delimiter (all of it when there is none) and the index just
        /// past that delimiter. Returns false when the item is empty.
        /// </summary>
        public static bool GetItem(this ReadOnlySpan<char> text, ref int nextIndexAfterDelimiter, out ReadOnlySpan<char> item, ReadOnlySpan<char> delimiter)
        {
            int end = text.IndexOf(delimiter);
            item = end < 0 ? text : text.Slice(0, end);
            nextIndexAfterDelimiter = end < 0 ? text.Length : end + delimiter.Length;
            return !item.IsEmpty;
        }

        /// <summary>
        /// The text after the item GetItem took.
        /// </summary>
        public static ReadOnlySpan<char> Next(this ReadOnlySpan<char> text, int nextIndexAfterDelimiter)
        {
            return text.Slice(nextIndexAfterDelimiter);
        }
    }
}
