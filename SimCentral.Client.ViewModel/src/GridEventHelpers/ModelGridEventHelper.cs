/*
 * Handles edits in a model editor grid. When a port position field (PortX, PortY, PortX2, PortY2)
 * gets a numeric value differing from the base OldValue by more than 1e-15, it is sent to the
 * server as a port position and handling stops there. Every other edit falls through to the base
 * EditModeEnded. Changing ModelType calls ChangeModelType on the model and reselects the active
 * record.
 */
using System;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using SimCentral.Client.ViewModel.ModelEditor;
using Ixvoto.Utilities;

namespace SimCentral.Client.ViewModel.GridEventHelpers
{
   public class ModelGridEventHelper : SimObjectGridEventHelper
   {
      private const double Tolerance = 1e-15;

      public void GridEditModeEnded(object sender, EditModeEndedEventArgs e)
      {
         Field field = e.Cell.Field;

         if (sender is XamDataGrid)
         {
            var modelEditor = e.Cell.Record.DataItem as ModelEditorModelViewModel;
            if (modelEditor != null && IsPortFieldUpdate(field) && (e.Cell.Value != null))
            {
               var value = e.Cell.Value.ToString();
               if (!string.IsNullOrEmpty(value) && double.TryParse(value, out double doubleValue))
               {
                  if (Math.Abs(OldValue - doubleValue) > Tolerance)
                  {
                     modelEditor.IconsEditor.SendPortPositionToServer(modelEditor);
                     return;
                  }
               }
            }
         }

         EditModeEnded(sender, e);
      }

      private static bool IsPortFieldUpdate(Field field)
      {
         return (field.Name == "PortX"
                 || field.Name == "PortY"
                 || field.Name == "PortX2"
                 || field.Name == "PortY2");
      }

      public void GridCellChanged(object sender, CellChangedEventArgs e)
      {
         var editField = e.Cell.Field;
         var editGrid = sender as XamDataGrid;

         if (editGrid != null)
         {
            if (editField.Name == "ModelType")
            {
               var selectedModel = e.Cell.Record.DataItem as ModelEditorModelViewModel;
               if (selectedModel != null)
               {
                  // The new type name is the model's primary key namespace with the chosen value
                  // appended directly, with no separator.
                  var newModelType = StringUtilities.FormatWith("{0}{1}", selectedModel.Model.PrimaryKeyInfo.Namespace, e.Editor.Value);
                  selectedModel.Model.ChangeModelType(selectedModel.Model.Classification, newModelType);
                  selectedModel.ModelType = e.Editor.Value.ToString();
                  if (editGrid.ActiveRecord != null)
                  {
                     editGrid.ActiveRecord.IsSelected = true;
                     editGrid.ActiveRecord.DataPresenter.Focus();
                  }
               }
            }
                // Check and combo editors end edit mode as soon as their value changes, so the
                // change is committed without leaving the cell.
                if (e.Editor is XamCheckEditor || e.Editor is XamComboEditor)
                {
                    e.Cell.EndEditMode();
                }
            }
      }
   }
}
