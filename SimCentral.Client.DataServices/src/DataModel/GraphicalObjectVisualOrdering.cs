/*
 * Sorts graphical objects first by their owner flowsheet id and then by display name. Both keys
 * are compared as ordinal text that ignores case. A single shared instance is exposed for use as a
 * sort comparer.
 */
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Collections.Generic;

namespace SimCentral.Client.DataServices.DataModel
{
   public class GraphicalObjectVisualOrdering : IComparer<IGraphicalObject>
   {
      public static GraphicalObjectVisualOrdering Instance { get; } = new GraphicalObjectVisualOrdering();
      
      public int Compare(IGraphicalObject x, IGraphicalObject y)
      {
         // An object with no flowsheet id sorts as if its id were "0".
         var xFid = x.GetSValue("OwnerFlowsheetId") ?? "0";
         var yFid = y.GetSValue("OwnerFlowsheetId") ?? "0";
         if (xFid != yFid)
            return string.Compare(xFid, yFid, StringComparison.OrdinalIgnoreCase);

         // Placeable objects sort by PlacableName rather than Name.
         var xName = x is IPlaceable xMe ? xMe.PlacableName : x.Name;
         var yName = y is IPlaceable yMe ? yMe.PlacableName : y.Name;
         return string.Compare(xName, yName, StringComparison.OrdinalIgnoreCase);
      }
   }
}
