/*
 * Lowers the row floor, so distillation deletes must leave at least two rows.
 */
using SimCentral.Client.ViewModel.AssayEditor;

namespace SimCentral.Client.ViewModel.GridEventHelpers
{
   public class AssayDistillationGridEventHelper : AssayGridEventHelper
   {
      protected override int MinimumRecords
      {
         get { return 1; }
      }
   }
}
