/*
 * Walks both strings with separate indexes, because a digit run can have a different length in
 * each. The first difference decides the order, then the length left over, then ordinal order.
 */
using System;
using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Compares names in natural order: runs of digits by their number, so "M2" comes before
    /// "M10", and the other characters ignoring case; names equal that way fall back to ordinal
    /// order.
    /// </summary>
    public class AlphaNumericStringComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            if (x == null || y == null)
            {
                // Null sorts before any string, and two nulls are equal.
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are dropped, so "007" and "7" tie at this step.
                    var digitsX = x.Substring(startX, i - startX).TrimStart('0');
                    var digitsY = y.Substring(startY, j - startY).TrimStart('0');
                    // Comparing the lengths before the digits orders numbers of any size without
                    // parsing them: "123" has 3 digits and "45" has 2, so "123" sorts after "45".
                    var result = digitsX.Length != digitsY.Length
                        ? digitsX.Length.CompareTo(digitsY.Length)
                        : string.CompareOrdinal(digitsX, digitsY);
                    if (result != 0)
                    {
                        return result;
                    }
                }
                else
                {
                    var result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                    if (result != 0)
                    {
                        return result;
                    }

                    i++;
                    j++;
                }
            }

            // Whichever string has more characters left sorts after. In "M1" against "M1a", both
            // indexes stop at 2 with 0 and 1 characters left, so "M1" sorts first.
            var byLength = (x.Length - i).CompareTo(y.Length - j);
            // Only identical strings return 0: "M07" sorts before "M7" because '0' comes before
            // '7'.
            return byLength != 0 ? byLength : string.CompareOrdinal(x, y);
        }
    }
}
