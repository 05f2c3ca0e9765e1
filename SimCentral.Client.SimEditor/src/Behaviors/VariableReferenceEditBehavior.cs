/*
 * Switches a variable reference view's name, description, value and units editors between a locked
 * state and an editable state. A double-click makes the editors respond to the mouse and adds
 * their event handlers. It then starts editing the editor under the pointer, or opens the units
 * dropdown. While keyboard focus is inside the view, the behavior also watches the surrounding
 * diagram node and left clicks, so deselecting the node or clicking elsewhere ends editing. When
 * an editor leaves edit mode, its binding may be pushed to the source, and the editable state is
 * then switched off again.
 */
using Infragistics.Windows.Editors.Events;
using Ixvoto.Utilities.Logging;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.SimEditor.View;
using Syncfusion.UI.Xaml.Diagram;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace SimCentral.Client.SimEditor.Behaviors
{
    /// <summary>
    /// Variable reference behavior handling Edit.
    /// </summary>
    public class VariableReferenceEditBehavior : Behavior<VariableReferenceView>
    {
        /// <summary>
        /// Holds whether the last key seen during editing was Return, and OnEditModeEnded reads it.
        /// It only changes while editor handlers are registered, so it keeps its last value between
        /// editing sessions.
        /// </summary>
        private bool isEnterKeyDown = false;

        /// <summary>
        /// <see cref="Microsoft.Xaml.Behaviors.Behavior.OnAttached"/>.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // Only double-click and focus-within changes are hooked at attach time. All other
            // handlers are added later by SetEditMode or RegisterNodeEvents.
            AssociatedObject.PreviewMouseDoubleClick += OnAssociatedObjectPreviewMouseDoubleClick;
            AssociatedObject.IsKeyboardFocusWithinChanged += OnAssociatedObjectIsKeyboardFocusWithinChanged;
        }

        /// <summary>
        /// <see cref="Microsoft.Xaml.Behaviors.Behavior.OnDetaching"/>.
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Only the two handlers added in OnAttached are removed here. Editor and node handlers
            // are removed through SetEditMode(false), focus loss or node deselection.
            AssociatedObject.PreviewMouseDoubleClick -= OnAssociatedObjectPreviewMouseDoubleClick;
            AssociatedObject.IsKeyboardFocusWithinChanged -= OnAssociatedObjectIsKeyboardFocusWithinChanged;
        }

        /// <summary>
        ///  Set the variable editor to edit mode or view mode.
        /// </summary>
        /// <param name="mode">True to set the editor to edit mode.</param>
        public void SetEditMode(bool mode)
        {
            // With hit testing off, the editors receive no mouse hits, so clicks over them go to
            // the elements beneath them.
            AssociatedObject.NameEditor.IsHitTestVisible = mode;
            AssociatedObject.DescriptionEditor.IsHitTestVisible = mode;
            AssociatedObject.ValueEditor.IsHitTestVisible = mode;
            AssociatedObject.UnitsDropdown.IsHitTestVisible = mode;

            // Removing before adding keeps each handler attached at most once. Without it, two
            // double-clicks would subscribe every handler twice and run each callback twice per
            // event.
            UnregisterEditorEvents();

            if (mode)
            {
                RegisterEditorsEvents();
            }
        }

        private void RegisterEditorsEvents()
        {
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            AssociatedObject.PreviewLostKeyboardFocus += OnAssociatedObjectPreviewLostKeyboardFocus;

            AssociatedObject.NameEditor.EditModeEnded += OnEditModeEnded;
            AssociatedObject.DescriptionEditor.EditModeEnded += OnEditModeEnded;
            AssociatedObject.ValueEditor.EditModeEnded += OnEditModeEnded;
            AssociatedObject.UnitsDropdown.EditModeEnded += OnEditModeEnded;
            // A unit selection change is routed to OnEditModeEnded as well, so picking a unit ends
            // the editable state at once.
            AssociatedObject.UnitsDropdown.SelectedItemChanged += OnEditModeEnded;

            // Starting edit mode on any editor makes all four editors focusable. They stay
            // focusable until the node is deselected.
            AssociatedObject.NameEditor.EditModeStarting += OnEditModeStarting;
            AssociatedObject.DescriptionEditor.EditModeStarting += OnEditModeStarting;
            AssociatedObject.ValueEditor.EditModeStarting += OnEditModeStarting;
            AssociatedObject.UnitsDropdown.EditModeStarting += OnEditModeStarting;
        }

        private void UnregisterEditorEvents()
        {
            AssociatedObject.UnitsDropdown.EditModeStarting -= OnEditModeStarting;
            AssociatedObject.ValueEditor.EditModeStarting -= OnEditModeStarting;
            AssociatedObject.NameEditor.EditModeStarting -= OnEditModeStarting;
            AssociatedObject.DescriptionEditor.EditModeStarting -= OnEditModeStarting;

            AssociatedObject.UnitsDropdown.SelectedItemChanged -= OnEditModeEnded;
            AssociatedObject.UnitsDropdown.EditModeEnded -= OnEditModeEnded;
            AssociatedObject.ValueEditor.EditModeEnded -= OnEditModeEnded;
            AssociatedObject.NameEditor.EditModeEnded -= OnEditModeEnded;
            AssociatedObject.DescriptionEditor.EditModeEnded -= OnEditModeEnded;

            AssociatedObject.PreviewLostKeyboardFocus -= OnAssociatedObjectPreviewLostKeyboardFocus;
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
        }

        /// <summary>
        /// These are subscribed while focus is within the view. The left-button handler lets a
        /// click end text editing or start description editing.
        /// </summary>
        private void RegisterNodeEvents(Node node)
        {
            node.PropertyChanged += OnNodePropertyChanged;
            AssociatedObject.PreviewMouseLeftButtonDown += OnAssociatedObjectPreviewMouseLeftButtonDown;
        }

        private void UnregisterNodeEvents(Node node)
        {
            node.PropertyChanged -= OnNodePropertyChanged;
            AssociatedObject.PreviewMouseLeftButtonDown -= OnAssociatedObjectPreviewMouseLeftButtonDown;
        }

        private void OnEditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            EnableFocus(true);
        }

        private void EnableFocus(bool value)
        {
            AssociatedObject.NameEditor.Focusable = value;
            AssociatedObject.DescriptionEditor.Focusable = value;
            AssociatedObject.ValueEditor.Focusable = value;
            AssociatedObject.UnitsDropdown.Focusable = value;
        }

        private void SetTextOnEditMode()
        {
            // The cast requires the DataContext to be a VariableReferenceViewModel. A null
            // DataContext leads to a NullReferenceException when FullDescription is read.
            string fullDescription = ((ViewModel.VariableReferenceViewModel)AssociatedObject.DataContext).FullDescription;
            // A null or empty full description leaves the editor's current value untouched rather
            // than clearing it.
            if (!string.IsNullOrEmpty(fullDescription))
            {
                AssociatedObject.DescriptionEditor.Value = fullDescription;
            }
        }

        #region Events Handlers
        private void OnAssociatedObjectIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var node = GetNode();

            // Node handlers are removed before being added, so repeated focus-within changes do
            // not stack duplicate subscriptions.
            if (AssociatedObject.IsKeyboardFocusWithin)
            {
                if (node != null)
                {
                    UnregisterNodeEvents(node);
                    RegisterNodeEvents(node);
                }
            }
            else
            {
                if (node != null)
                {
                    UnregisterNodeEvents(node);
                }

                // Losing focus ends text editing on the name, value and description editors; the
                // units dropdown is left as it is.
                ClearEdit();
            }
        }

        /// <summary>
        /// Returns true when the click lands on the name, value or description editor while that
        /// editor is already editing, so the caller leaves the click to that editor. All three
        /// checks run even after a match, and the units dropdown is not checked.
        /// </summary>
        private bool HandleVarRefPreviewMouseLeftDown(MouseButtonEventArgs me)
        {
            bool handled = false;
            var hitTestResult = PerformHitTestOnInputElement(me, AssociatedObject.NameEditor);
            if (hitTestResult != null && AssociatedObject.NameEditor.IsInEditMode)
            {
                handled = true;
            }

            hitTestResult = PerformHitTestOnInputElement(me, AssociatedObject.ValueEditor);
            if (hitTestResult != null && AssociatedObject.ValueEditor.IsInEditMode)
            {
                handled = true;
            }

            hitTestResult = PerformHitTestOnInputElement(me, AssociatedObject.DescriptionEditor);
            if (hitTestResult != null && AssociatedObject.DescriptionEditor.IsInEditMode)
            {
                handled = true;
            }

            return handled;
        }

        private void OnAssociatedObjectPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e != null)
            {
                if (HandleVarRefPreviewMouseLeftDown(e))
                {
                    return;
                }
            }

            // Any other click first ends text editing. If the pointer is over the description
            // editor, the full description is then loaded and editing starts there, so one click
            // is enough once focus is inside the view.
            ClearEdit();

            if (AssociatedObject.DescriptionEditor.IsMouseOver)
            {
                SetTextOnEditMode();
                AssociatedObject.DescriptionEditor.StartEditMode();
            }
        }

        private void OnAssociatedObjectPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // We need to wrap all the logic in the try-catch block because even
            // we suppress parsing errors the editor throws the exception occasionally.
            try
            {
                SetEditMode(true);
                // The && chain tries the name, value and description editors in that order and
                // stops at the first hit. Only when none is hit is the units dropdown tested.
                // Example: a double-click on the value editor makes the first call false and the
                // second true, so the description editor is never tested.
                if (!PerformHitTestAndForceEdit(e, AssociatedObject.NameEditor) &&
                    !PerformHitTestAndForceEdit(e, AssociatedObject.ValueEditor) &&
                    !PerformHitTestAndForceEdit(e, AssociatedObject.DescriptionEditor))
                {
                    HitTestResult hitTestResult = PerformHitTestOnInputElement(e, AssociatedObject.UnitsDropdown);
                    if (hitTestResult != null)
                    {
                        ToggleEditModeForUnitsDropDown(true);
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                // The exception is logged and any cursor override is cleared. The editable state
                // set at the start of the handler stays on.
                LogUtilities.LogError(ex);
                // Bug 13771 : If hittestresult value is null and if we try to access isinedit mode const then we will get an error. Added null check to hit test => start edit mode.
                Mouse.OverrideCursor = null;
            }
        }

        private bool PerformHitTestAndForceEdit(MouseButtonEventArgs e, Infragistics.Windows.Editors.XamTextEditor inputElement)
        {
            // The result is true only after edit mode has been forced on the hit editor.
            HitTestResult hitTestResult = PerformHitTestOnInputElement(e, inputElement);
            if (hitTestResult != null)
            {
                ForceEditModeForValueEditor(inputElement);
                return true;
            }

            return false;
        }

        private void OnAssociatedObjectPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!AssociatedObject.IsKeyboardFocusWithin)
            {
                ClearEdit();
            }
        }

        /// <summary>
        /// Checks to see if the Enter key is being pressed during edit mode.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Key down event argument.</param>
        public void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Any key other than Return resets the flag to false, so it reflects the last key
            // pressed, not whether Return was ever pressed.
            isEnterKeyDown = e.Key == Key.Return;
        }

        /// <summary>
        /// Sets edit mode to false when edit mode ends for the name editor or value editor.
        /// </summary>
        private void OnEditModeEnded(object sender, RoutedEventArgs e)
        {
            // The value and description editors push their Value binding only when the last key
            // was not Return and focus is already outside the view. The name editor always pushes
            // its Text binding. Example: typing in the value editor and then clicking outside the
            // node leaves both conditions false, so UpdateSource runs.
            if (AssociatedObject.ValueEditor.Equals(sender) && !isEnterKeyDown && !AssociatedObject.IsKeyboardFocusWithin)
            {
                var bindingExpression = AssociatedObject.ValueEditor.GetBindingExpression(Infragistics.Windows.Editors.XamTextEditor.ValueProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
            }
            else if (AssociatedObject.NameEditor.Equals(sender))
            {
                var bindingExpression = AssociatedObject.NameEditor.GetBindingExpression(Infragistics.Windows.Editors.XamTextEditor.TextProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
            }
            else if (AssociatedObject.DescriptionEditor.Equals(sender) && !isEnterKeyDown && !AssociatedObject.IsKeyboardFocusWithin)
            {
                var bindingExpression = AssociatedObject.DescriptionEditor.GetBindingExpression(Infragistics.Windows.Editors.XamTextEditor.ValueProperty);
                if (bindingExpression != null)
                {
                    bindingExpression.UpdateSource();
                }
            }

            // This runs for every sender, including a unit selection change. The editors stop
            // receiving mouse hits and all editor handlers are removed until the next
            // double-click.
            SetEditMode(false);
        }

        private void OnNodePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only deselection matters here. Once the node is no longer selected, text and units
            // editing end, editor handlers are removed and the editors become non-focusable.
            if (e.PropertyName == "IsSelected")
            {
                Node node = (Node)sender;

                if (!node.IsSelected)
                {
                    ClearEdit();
                    AssociatedObject.UnitsDropdown.IsInEditMode = false;
                    SetEditMode(false);
                    EnableFocus(false);
                }
            }
        }
        #endregion

        #region Private Helper Functions
        /// <summary>
        /// Walks two templated-parent levels up to reach the Node. It returns null when the view
        /// has no templated parent, and the casts throw if the parents are of other types.
        /// </summary>
        private Node GetNode()
        {
            // Should be content presenter surrounding it.
            if (AssociatedObject.TemplatedParent != null)
            {
                // This is actually a contentpresenter, but it's set 
                // as readonly and thus is not accessible.
                FrameworkElement templatedParent = (FrameworkElement)AssociatedObject.TemplatedParent;

                Node node = (Node)templatedParent.TemplatedParent;

                return node;
            }

            return null;
        }

        private void ClearEdit()
        {
            AssociatedObject.NameEditor.IsInEditMode = false;
            AssociatedObject.ValueEditor.IsInEditMode = false;
            AssociatedObject.DescriptionEditor.IsInEditMode = false;
        }

        private static HitTestResult PerformHitTestOnInputElement(MouseButtonEventArgs e, IInputElement inputElement)
        {
            Point position = e.GetPosition(inputElement);
            // The hit test runs on the element's own visual subtree at the position relative to
            // that element. A non-null result means the pointer lies over that element or one of
            // its children.
            return VisualTreeHelper.HitTest((Visual)inputElement, position);
        }

        private void ForceEditModeForValueEditor(Infragistics.Windows.Editors.XamTextEditor editor)
        {
            // The units dropdown is closed first. The editor is made writable before
            // StartEditMode, and the description receives its full text after edit mode starts.
            // SelectAll comes last so the whole text, including a replaced description, is
            // selected.
            ToggleEditModeForUnitsDropDown(false);
            // Bug ID 13553: Make sure ValueEditor is writable
            editor.IsReadOnly = false;
            editor.StartEditMode();

            // This is an ordinal, case-sensitive match on the element's Name; an editor with any
            // other Name skips loading the full description.
            if (editor.Name.Equals("DescriptionEditor", StringComparison.Ordinal))
            {
                SetTextOnEditMode();
            }

            editor.SelectAll();
        }

        private void ToggleEditModeForUnitsDropDown(bool value)
        {
            // Edit mode and the open state are set together, so true starts editing and shows the
            // list, and false ends editing and closes it.
            AssociatedObject.UnitsDropdown.IsInEditMode = value;
            AssociatedObject.UnitsDropdown.IsDropDownOpen = value;
        }
        #endregion
    }
}
