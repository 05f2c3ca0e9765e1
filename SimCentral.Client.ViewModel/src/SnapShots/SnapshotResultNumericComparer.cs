/*
 * Compares values for numeric sorting in an Infragistics grid. Two group-by rows are compared by
 * their group Value read as double?. Any other pair is cast to double? directly. Nullable.Compare
 * orders null before any number.
 */
using System;
using Infragistics.Windows.DataPresenter;

namespace SimCentral.Client.ViewModel.SnapShots
{
    /// <summary>
    /// This class is used to provide numeric sorting execution with infragistics grid
    /// </summary>
    public class SnapshotResultNumericComparer : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            var firstGroupByRecord = x as GroupByRecord;
            if (firstGroupByRecord != null)
            {
                var secondGroupByRecord = y as GroupByRecord;
                if (secondGroupByRecord != null)
                {
                    // A group value that is not a double becomes null and sorts first.
                    double? firstValue = firstGroupByRecord.Value as double?;
                    double? secondValue = secondGroupByRecord.Value as double?;

                    return Nullable.Compare<double>(firstValue, secondValue);
                }
            }
            // A non-null value that is not a boxed double makes this cast throw
            // InvalidCastException.
            double? x1 = (double?)x;
            double? y1 = (double?)y;
            return Nullable.Compare<double>(x1, y1);
        }
    }
}
