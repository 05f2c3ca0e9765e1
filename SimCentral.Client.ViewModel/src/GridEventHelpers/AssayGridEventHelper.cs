/*
 * Guards deletes in assay grids so that enough rows remain, and maps distillation rows to their
 * underlying sim object.
 */
using Infragistics.Windows.DataPresenter.Events;
using SimCentral.Client.ViewModel.AssayEditor;

namespace SimCentral.Client.ViewModel.GridEventHelpers
{
   public class AssayGridEventHelper : SimObjectGridEventHelper
   {
      protected virtual int MinimumRecords { get { return 2; } }

      /// <summary>
      /// Returns whether the delete is allowed, together with the row's Distillation, or null when
      /// the item is not a DistillationViewModel.
      /// </summary>
      protected override (bool, DataServices.Interfaces.ISimObject) CanDelete(RecordsDeletingEventArgs e,  object dataItem)
      {
         DataServices.Interfaces.ISimObject childOfListObject = null;
         var viewModel = dataItem as DistillationViewModel;
         if (viewModel != null)
         {
            childOfListObject = viewModel.Distillation;
         }

         return (CanDeleteDistillationItem(e), childOfListObject);
      }

      private bool CanDeleteDistillationItem(RecordsDeletingEventArgs e)
      {
         // The rows left must exceed MinimumRecords. With 5 rows and a minimum of 2, deleting 2
         // leaves 3 and passes, while deleting 3 leaves 2 and is refused.
         return e.Records[0].ParentCollection.Count - e.Records.Count > MinimumRecords; 
      }

      public void DeletingDistillationItems(object sender, RecordsDeletingEventArgs e)
      {
         if (CanDeleteDistillationItem(e))
         {            
            SimObjectRecordsDeleting(sender, e);
         }
         else
         {
            e.Cancel = true;
         }
      }
   }
}
