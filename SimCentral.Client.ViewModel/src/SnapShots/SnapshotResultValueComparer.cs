/*
 * Orders cell values so that text sorts before numbers. Two group-by rows are compared by their
 * group Value as string. Otherwise, when both values are strings, numeric strings compare by value
 * and other text compares case-insensitively. Strings sort after non-strings, and two non-strings
 * are equal.
 */
using System;
using Infragistics.Windows.DataPresenter;

namespace SimCentral.Client.ViewModel.SnapShots
{
    /// <summary>
    /// SnapshotResultValueComparer
    /// </summary>
    public class SnapshotResultValueComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            var firstGroupByRecord = x as GroupByRecord;
            if (firstGroupByRecord != null)
            {
                var secondGroupByRecord = y as GroupByRecord;
                if (secondGroupByRecord != null)
                {
                    string firstValue = firstGroupByRecord.Value as string;
                    string secondValue = secondGroupByRecord.Value as string;

                    // A non-string group value becomes null here and falls through to the
                    // non-string rules.
                    return CompareInternal(firstValue, secondValue);
                }
            }

            return CompareInternal(x, y);
        }

        private int CompareInternal(object x, object y)
        {
            string first = x as string;
            if (first != null)
            {
                var second = y as string;
                if (second != null)
                {
                    double firstDouble;
                    double secondDouble;
                    // double.TryParse uses the current culture, so which strings count as numbers
                    // depends on it.
                    var firstIsNum = double.TryParse(first, out firstDouble);
                    var secondIsNum = double.TryParse(second, out secondDouble);

                    if (firstIsNum && secondIsNum)
                    {
                        // Numeric comparison: "10" against "9" is positive, whereas text order
                        // would put "10" first.
                        return (firstDouble.CompareTo(secondDouble));
                    }
                    if (!firstIsNum)
                    {
                        // A text value against a number gives -1, so text sorts first. Two text
                        // values compare ordinally, ignoring case: "abc" equals "ABC".
                        return secondIsNum ? -1 : string.Compare(first, second, StringComparison.OrdinalIgnoreCase);
                    }

                    // A number against a text value gives 1.
                    return 1;
                }
            }

            if (x is string)
            {
                // Only x is a string, so y is null or another type; the string sorts after it.
                return 1;
            }

            return y is string ? -1 : 0;
        }
    }
}
