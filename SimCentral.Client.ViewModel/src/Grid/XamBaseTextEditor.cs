/*
 * Text editor base that enters edit mode only after a double-click, and only when the virtual
 * CanEdit allows it; any other trigger is cancelled. It selects all text on entry, pushes the
 * bound Value back to its source on an accepted exit, and routes Dispose to the overridable
 * CleanUp.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace SimCentral.Client.ViewModel.Grid
{
   public class XamBaseTextEditor : Infragistics.Windows.Editors.XamTextEditor, IDisposable
   {
      protected bool AllowEditMode { get; set; }

      protected virtual bool CanEdit()
      {
         return true;
      }

      protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
      {
         AllowEditMode = true;
         base.OnMouseDoubleClick(e);
      }

      protected override void OnEditModeStarted(Infragistics.Windows.Editors.Events.EditModeStartedEventArgs args)
      {
         SelectAll();
         base.OnEditModeStarted(args);
      }

      protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
      {
         // A right-click release only moves keyboard focus here; the base handler is not called.
         Keyboard.Focus(this);
      }

      protected override void OnEditModeStarting(Infragistics.Windows.Editors.Events.EditModeStartingEventArgs args)
      {
         if (AllowEditMode && CanEdit())
         {
            base.OnEditModeStarting(args);
         }
         else
         {
            // Resetting the flag means another double-click is needed before the next edit
            // attempt.
            AllowEditMode = false;
            args.Cancel = true;
         }
      }

      protected override void OnEditModeEnding(Infragistics.Windows.Editors.Events.EditModeEndingEventArgs args)
      {
         var be = GetBindingExpression(ValueProperty);
         if (args.AcceptChanges && be != null)
         {
            be.UpdateSource();  // just in case the validation does not fire a change event and update the binding
         }
         base.OnEditModeEnding(args);
      }

      protected override void OnEditModeEnded(Infragistics.Windows.Editors.Events.EditModeEndedEventArgs args)
      {
         base.OnEditModeEnded(args);
         // Cleared after each edit, so the next edit again needs a double-click.
         AllowEditMode = false;
      }

      public void Dispose()
      {
         CleanUp();
      }

      protected virtual void CleanUp()
      {
      }
   }
}
