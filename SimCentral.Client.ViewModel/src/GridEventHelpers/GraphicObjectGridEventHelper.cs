/*
 * Handles edits and deletes in a grid of graphical object icons. Edit start saves the old value.
 * Edit end stores the field name, new value and editor Uid in fields, then hands
 * UpdateGraphicsObject to the base UpdateSimObjectRecord, so the callback reads that shared state.
 * Icon deletes become a server request in place of a grid delete.
 */
using System.Collections.Generic;
using System.Globalization;
using Infragistics.Windows.DataPresenter.Events;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.ViewModel.ModelEditor;

namespace SimCentral.Client.ViewModel.GridEventHelpers
{
   public class GraphicObjectGridEventHelper : SimObjectGridEventHelper
   {
      private string fieldName;
      private object oldValue;
      private object newValue;
      private string uniqueId;

      public void GridEditModeStarted(object sender, EditModeStartedEventArgs e)
      {
         oldValue = e.Editor.Value;
      }

      public void GridEditModeEnded(object sender, EditModeEndedEventArgs e)
      {
         var cell = e.Cell;
         fieldName = cell.Field.Name;
         newValue = e.Editor.Value;
         uniqueId = e.Editor.Uid;
         
         UpdateSimObjectRecord<GraphicalObject>(e, UpdateGraphicsObject);
      }

      public void IconsDeleting(object sender, RecordsDeletingEventArgs e)
      {
         e.DisplayPromptMessage = false;
         // The grid's own delete is always cancelled; removal goes through DeleteIcon's server
         // request.
         e.Cancel = true;

         var senderUpdated = sender as Infragistics.Windows.DataPresenter.XamDataGrid;
         // Only a single selected icon is deleted, and never when the grid holds one record or
         // fewer. If sender is not a XamDataGrid, the null count fails the <= test and the delete
         // goes ahead.
         if (e.Records.Count != 1 || senderUpdated?.Records.Count <= 1)
         {
            return;
         }

         var viewModel = (ModelEditorIconViewModel)((Infragistics.Windows.DataPresenter.DataRecord)e.Records[0]).DataItem;
         DeleteIcon(viewModel);
      }

      internal static void DeleteIcon(ModelEditorIconViewModel viewModel)
      {
         var modelEditorViewModel = viewModel.GraphicalObject;       
         var objectsToUpdate = new Dictionary<string, string>
                                     {
                                        {string.Format(CultureInfo.InvariantCulture, "Delete.{0}", viewModel.Name), viewModel.Name}
                                     };
         modelEditorViewModel.UpdateStringsOnServer(objectsToUpdate);
      }

        public void OnGridRecordInitialize(object sender, InitializeRecordEventArgs e)
        {
            var graphicRecord = e.Record;
            // Activates and selects the default icon's record when it is initialized, but not when
            // the call comes from a sort value change.
            if (((Infragistics.Windows.DataPresenter.DataRecord)graphicRecord).DataItem is ModelEditorIconViewModel viewModel && viewModel.IsDefault && !e.SortValueChanged)
            {
                graphicRecord.IsActive = true;
                graphicRecord.IsSelected = true;
            }
        }

        private void UpdateGraphicsObject(GraphicalObject graphicalObject)
      {
         if (fieldName == "Name")
         {
            var oldValueString = oldValue as string;
            var newValueString = newValue as string;
            if (oldValueString == newValueString)
            {
               return;
            }

            // Remembers the old name under the Uid, then sends a Rename request that joins the old
            // and new names with a dot; for example, Icon1 to Icon2 gives "Icon1.Icon2".
            graphicalObject.UniqueIdToIconsNameMap[uniqueId] = oldValueString;
            graphicalObject.OnPropertyChanged("UniqueIdMap");
            var replacementString = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", oldValueString, newValueString);
            graphicalObject.UpdateValueOnServer("Rename", replacementString, uniqueId);
         }
      }
   }
}
