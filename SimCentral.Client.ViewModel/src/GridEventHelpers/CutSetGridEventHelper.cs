/*
 * Cancels a cut set temperature delete that would remove every row (for example, all 3 of 3), so
 * at least one row remains.
 */
using Infragistics.Windows.DataPresenter.Events;

namespace SimCentral.Client.ViewModel.GridEventHelpers
{
   public class CutSetGridEventHelper : SimObjectGridEventHelper
   {
      public void DeletingCutSetTemperatures(object sender, RecordsDeletingEventArgs e)
      {
         if (e.Records.Count < e.Records[0].ParentCollection.Count)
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
