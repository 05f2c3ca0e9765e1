using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Ixvoto.Utilities.Utilities
{
    /// <summary>
    /// The report formatting that the solver's block and analysis reports use.
    /// </summary>
    public static partial class Extensions
    {
        /// <summary>
        /// True for a null or empty collection (for callers that import this class statically).
        /// </summary>
        public static bool IsNullOrEmpty<T>(IEnumerable<T> values)
        {
            return CollectionUtilities.IsNullOrEmpty(values);
        }

        /// <summary>
        /// The names of the indexes, comma separated after the header, at most maxValuesToPrint of
        /// them (all when negative) with a count of the rest. shorten keeps only the part after the
        /// last '.'. An empty list gives an empty string, or the header alone when
        /// ifNotEmptyReturnUntouchedIfNull is set; a null list throws when errorIfNull is set.
        /// </summary>
        public static string ListSummary(this IEnumerable<int> indexes, Func<int, string> getName, int maxValuesToPrint = -1, string header = "",
            bool shorten = false, bool errorIfNull = true, bool ifNotEmptyReturnUntouchedIfNull = true)
        {
            if (indexes == null && errorIfNull)
            {
                throw new ArgumentNullException(nameof(indexes));
            }

            var list = indexes?.ToList() ?? new List<int>();
            if (list.Count == 0)
            {
                return ifNotEmptyReturnUntouchedIfNull ? header ?? string.Empty : string.Empty;
            }

            var shown = maxValuesToPrint < 0 ? list : list.Take(maxValuesToPrint).ToList();
            var names = shown.Select(i => getName(i)).Select(n => shorten && n != null ? n.Substring(n.LastIndexOf('.') + 1) : n);
            var text = header + string.Join(", ", names);
            return shown.Count < list.Count ? text + string.Format(CultureInfo.InvariantCulture, " ... ({0} more)", list.Count - shown.Count) : text;
        }

        /// <summary>
        /// The names of the indexes one a line: message holds the lines, header the title with the
        /// count followed by the lines. Empty for an empty list.
        /// </summary>
        public static (string message, string header) BlockSummaryVertical(this IEnumerable<int> indexes, Func<int, string> getName, string title,
            bool showIndexes, bool sortByName)
        {
            var list = indexes?.ToList() ?? new List<int>();
            if (list.Count == 0)
            {
                return (string.Empty, string.Empty);
            }

            var lines = list.Select(i => showIndexes ? string.Format(CultureInfo.InvariantCulture, "   {0,-8} {1}", i, getName(i)) : "   " + getName(i));
            var message = string.Join(Environment.NewLine, sortByName ? lines.OrderBy(l => l.TrimStart(), StringComparer.OrdinalIgnoreCase) : lines);
            return (message, string.Format(CultureInfo.InvariantCulture, "{0} ({1}):{2}{3}", title, list.Count, Environment.NewLine, message));
        }

        /// <summary>
        /// Pads the text with spaces on the right to width characters.
        /// </summary>
        public static string AlignLeft(this string value, int width)
        {
            return (value ?? string.Empty).PadRight(Math.Max(0, width));
        }

        /// <summary>
        /// One line for each inner exception: its type and message.
        /// </summary>
        public static string Summary(this AggregateException exception)
        {
            var sb = new StringBuilder();
            foreach (var inner in exception.Flatten().InnerExceptions)
            {
                sb.AppendLine(inner.GetType().Name + ": " + inner.Message);
            }

            return sb.ToString();
        }
    }
}
