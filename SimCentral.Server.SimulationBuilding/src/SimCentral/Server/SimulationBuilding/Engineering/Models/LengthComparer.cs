using System;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
  /// <summary>
  /// Class to sort on string length and then value
  /// </summary>
  public class LengthComparer : IComparer<string>
  {
    /// <summary>
    /// Sorts longest first; equal lengths fall back to descending ordinal order, so no two distinct
    /// non-empty strings compare equal.
    /// </summary>
    public int Compare(string x, string y)
    {
      if (string.IsNullOrEmpty(x) || string.IsNullOrEmpty(y)) return 0;  //this should never happen

      int lengthCompare = (y.Length).CompareTo(x.Length);
      if (lengthCompare == 0)
      {
        return string.Compare(y, x, StringComparison.Ordinal);
      }
      return lengthCompare;
    }
  }
}
