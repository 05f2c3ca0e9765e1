/*
 * Adds commit and revert handling to a XamTextEditor. It selects all text on focus, double click
 * and edit start, validates text while typing, and commits or restores the bound value on Enter,
 * Tab, Escape and the end of edit mode. Three options come from the constructor. The value type,
 * minimum value, property to update and server update command are read from TextEditorFocusManager
 * on the editor. The text captured at edit start and the isClientAndServerUpdated flag are shared
 * between key handling and edit-mode end, so a key commit is not repeated. A commit passes through
 * an empty-value check and a numeric check before UpdateSource.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using Microsoft.Xaml.Behaviors;
using Ixvoto.Utilities;

namespace SimCentral.Client.Shared.Behaviors
{
    public class XamTextEditorFocusBehavior : Behavior<XamTextEditor>
    {
        /// <summary>
        /// Turns on the numeric rules: empty text is pushed to the source instead of reverted, and
        /// invalid or below-minimum text is reverted.
        /// </summary>
        private readonly bool isNumericType;
        private readonly bool isEmptyValuesAllowed;
        /// <summary>
        /// Text at edit start; ending edit mode with the same text restores the value from the
        /// source rather than committing.
        /// </summary>
        private string previousValue;
        /// <summary>
        /// Set when a key press committed or reverted the value, and reset at edit start, so
        /// OnEditModeEnded does not commit a second time.
        /// </summary>
        private bool isClientAndServerUpdated;
        private readonly bool isDeleteAllowed;
        /// <summary>
        /// Captured once at attach and used only for validation while typing; the other paths fetch
        /// the binding expression again.
        /// </summary>
        private BindingExpression bindingExpression;

        /// <summary>
        /// XAML instantiation needs a parameterless constructor; it leaves all three options off.
        /// </summary>
        public XamTextEditorFocusBehavior()
        {
            isNumericType = false;
            isEmptyValuesAllowed = false;
            isDeleteAllowed = false;
        }

        public XamTextEditorFocusBehavior(bool numericType, bool emptyValuesAllowed, bool deleteAllowed)
        {
            isNumericType = numericType;
            isEmptyValuesAllowed = emptyValuesAllowed;
            isDeleteAllowed = deleteAllowed;
        }

        /// <summary>
        /// True means the text should be reverted. Non-numeric editors give false. For value type
        /// "Integer", text that is not an int gives true, e.g. "2.5". Otherwise text that is not a
        /// double gives true, e.g. "abc", and parsable text gives true only when below the minimum.
        /// Example: minimum 10 and text "7" gives true, while "15" gives false and is committed.
        /// </summary>
        private bool IsUpdateTargetAllowedForInteger
        {
            get
            {
                if (isNumericType)
                {
                    if (TextEditorFocusManager.GetValueType(AssociatedObject) != "Integer" || DataTypeUtilities.IsValidValueToType<int>(AssociatedObject.Text))
                    {
                        if (DataTypeUtilities.IsValidValueToType<double>(AssociatedObject.Text))
                        {
                            return !IsInBound;
                        }
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// With no minimum any text counts as in bound. Text that fails to parse becomes 0, so
        /// "abc" with minimum 1 is out of bound.
        /// </summary>
        private bool IsInBound
        {
            get
            {
                var minimumValue = TextEditorFocusManager.GetMinimumValue(AssociatedObject);
                if (!minimumValue.HasValue) return true;
                double.TryParse(AssociatedObject.Text, out double upperLimit);
                return upperLimit >= minimumValue;
            }
        }

        /// <summary>
        /// If the property is not yet bound here, the cached expression stays null for typing
        /// validation.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            RegisterEvents();
            bindingExpression = GetBindingExpression();
        }

        private void RegisterEvents()
        {
            RegisterEditModeEvents();
            RegisterMouseEvents();
            RegisterKeyEvents();

            AssociatedObject.TextChanged += OnTextChanged;
        }

        private void RegisterKeyEvents()
        {
            AssociatedObject.PreviewKeyDown += OnPreviewKeyDown;
            AssociatedObject.PreviewGotKeyboardFocus += OnSelection;
            AssociatedObject.PreviewLostKeyboardFocus += OnPreviewLostKeyboardFocus;
        }

        private void RegisterMouseEvents()
        {
            AssociatedObject.PreviewMouseDoubleClick += OnSelection;
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        private void RegisterEditModeEvents()
        {
            AssociatedObject.EditModeStarted += OnEditModeStarted;
            AssociatedObject.EditModeEnded += OnEditModeEnded;
        }

        protected override void OnDetaching()
        {
            DeregisterEvents();
            base.OnDetaching();
        }

        private void DeregisterEvents()
        {
            DeregisterEditModeEvents();
            DeregisterMouseEvents();
            DeregisterKeyEvents();

            AssociatedObject.TextChanged -= OnTextChanged;
        }

        /// <summary>
        /// Together with DeregisterMouseEvents this removes the handlers added by RegisterKeyEvents
        /// and RegisterMouseEvents, though the split differs: the mouse-down handler goes here and
        /// the key-down handler goes there.
        /// </summary>
        private void DeregisterKeyEvents()
        {
            AssociatedObject.PreviewGotKeyboardFocus -= OnSelection;
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewLostKeyboardFocus -= OnPreviewLostKeyboardFocus;
        }

        private void DeregisterMouseEvents()
        {
            AssociatedObject.PreviewMouseDoubleClick -= OnSelection;
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
        }

        private void DeregisterEditModeEvents()
        {
            AssociatedObject.EditModeStarted -= OnEditModeStarted;
            AssociatedObject.EditModeEnded -= OnEditModeEnded;
        }

        /// <summary>
        /// Handles the preview lost keyboard focus. 
        /// Clicking on scroll  bar to scroll when inside the textbox causes the textbox to lose focus and 
        /// results in textbox cursor being visible. Edit mode is ended here to hide it.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="KeyboardFocusChangedEventArgs"/> instance containing the event data.</param>
        private void OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.OldFocus == null) 
                return;

            var textBox = e.OldFocus as System.Windows.Controls.TextBox;
            if (textBox?.TemplatedParent == null) 
                return;

            // Only reacts when the TextBox losing focus belongs to this editor's template;
            // read-only editors keep their mode.
            if (ReferenceEquals(textBox.TemplatedParent, AssociatedObject))
            {
                if (AssociatedObject.IsReadOnly) return;
                AssociatedObject.IsInEditMode = false;
            }
        }

        /// <summary>
        /// Text set outside edit mode, such as from the binding, is not validated.
        /// </summary>
        private void OnTextChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
        {
            if (!AssociatedObject.IsInEditMode)
            {
                return;
            }
            TextEditorFocusManager.ValidateInputText(bindingExpression, AssociatedObject.Text);
        }

        /// <summary>
        /// Forces the grid selection first, then resets the commit flag and snapshots the text that
        /// OnEditModeEnded compares against.
        /// </summary>
        private void OnEditModeStarted(object sender, EditModeStartedEventArgs e)
        {
            ValidateDataGridSelection();
            isClientAndServerUpdated = false;
            previousValue = AssociatedObject.Text;
            AssociatedObject.SelectAll();
        }

        private void ValidateDataGridSelection()
        {
            if (TextEditorFocusManager.GetIsDataGridSelectionRequired(AssociatedObject))
            {
                DataGridSelectionManager.ForceSelectActiveRecord(AssociatedObject);
            }
        }

        private void OnEditModeEnded(object sender, EditModeEndedEventArgs e)
        {
            if (AssociatedObject == null || AssociatedObject.IsReadOnly)
            {
                return;
            }

            ProcessEditModeEnded();
        }

        /// <summary>
        /// Example: the user changes "10" to "12" and presses Tab; the key handler commits and sets
        /// the flag, so this method sees changed text and does nothing. Clicking away instead
        /// leaves the flag false and commits here. When delete is allowed, non-empty text is always
        /// restored here, so such editors commit only through Enter or Tab.
        /// </summary>
        private void ProcessEditModeEnded()
        {
            BindingExpression be = GetBindingExpression();
            if (be == null)
            {
                return;
            }
            // Not changed, just do update target to restore a good value on the control
            if (AssociatedObject.Text == previousValue || (isDeleteAllowed && !string.IsNullOrEmpty(AssociatedObject.Text)))
            {
                be.UpdateTarget();
                ValidationClearInvalid(be);
            }
            else if (!isClientAndServerUpdated)
            {
                // Client or Server side has not been updated, need to do that
                UpdateClientAndServer(be);
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            ExecuteKeyDown(e.Key);
        }

        /// <summary>
        /// Public so callers can replay Enter, Tab or Escape; other keys, editors not in edit mode
        /// and unbound editors are ignored. The key event is not marked handled.
        /// </summary>
        public void ExecuteKeyDown(Key key)
        {
            if (key != Key.Return && key != Key.Escape && key != Key.Tab)
            {
                return;
            }
            
            if (!AssociatedObject.IsInEditMode) 
                return;
            
            BindingExpression be = GetBindingExpression();
            if (be == null)
            {
                return;
            }

            ProcessPreviewKeyDown(key, be);

        }
        /// <summary>
        /// Enter and Tab both commit; Escape reloads the source value and clears any validation
        /// error left by typing.
        /// </summary>
        private void ProcessPreviewKeyDown(Key key, BindingExpression be)
        {
            switch (key)
            {
                case Key.Tab:
                case Key.Return:
                    // Update the client and server data source
                    UpdateClientAndServer(be);
                    break;
                case Key.Escape:
                    // Undo any data changes and clear any invalid data state
                    be.UpdateTarget();
                    ValidationClearInvalid(be);
                    break;
            }
        }

        /// <summary>
        /// A first click while focus is elsewhere is swallowed and only moves focus, so it does not
        /// place the caret over the text selected on focus.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (AssociatedObject.IsKeyboardFocusWithin == false)
            {
                e.Handled = true;
                AssociatedObject.Focus();
            }
        }

        private void OnSelection(object sender, RoutedEventArgs e)
        {
            AssociatedObject.SelectAll();
        }

        /// <summary>
        /// Returns null when no property is configured or the property has no binding; callers then
        /// skip updating.
        /// </summary>
        private BindingExpression GetBindingExpression()
        {
            DependencyProperty prop = TextEditorFocusManager.GetPropertyForUpdate(AssociatedObject);
            if (prop == null)
            {
                return null;
            }

            return AssociatedObject.GetBindingExpression(prop);
        }

        /// <summary>
        /// The flag is set before any check, so a revert through the empty or numeric path also
        /// counts as done for OnEditModeEnded. The numeric check is skipped only for value type
        /// "String".
        /// </summary>
        private void UpdateClientAndServer( BindingExpression be)
        {
            // Indicate that we have updated both the client and server
            isClientAndServerUpdated = true;
            // Check if an empty control has occurred

            if (UpdateCallForEmptyValue(be))
                return;

            if (TextEditorFocusManager.GetValueType(AssociatedObject) != "String")
            {
                if (UpdateCallForInvalidNumericValues(be))
                    return;
            }

            UpdateSource(be);
        }



        /// <summary>
        /// A configured server command replaces the binding update: the binding source is then not
        /// written, and the command gets the configured parameter or the editor itself.
        /// </summary>
        private void UpdateSource(BindingExpression be)
        {
            ValidationClearInvalid(be);

            var commandParameter = TextEditorFocusManager.GetServerUpdateCommandParameter(AssociatedObject);
            var command = TextEditorFocusManager.GetServerUpdateCommand(AssociatedObject);
            if (command != null)
            {
                command.Execute(commandParameter ?? AssociatedObject);
                return;
            }

            be.UpdateSource();
        }

        /// <summary>
        /// Returns true when the empty case was handled. Blank text that is not allowed is restored
        /// for plain text editors, but pushed to the source for numeric or delete-allowed editors.
        /// With empty values allowed this returns false.
        /// </summary>
        private bool UpdateCallForEmptyValue(BindingExpression be)
        {
            // Since the field is empty.
            if (string.IsNullOrWhiteSpace(AssociatedObject.Text) && !isEmptyValuesAllowed)
            {
                //update the cleint and reset back to previous value
                if (!isNumericType && !isDeleteAllowed)
                {
                    be.UpdateTarget();
                    ValidationClearInvalid(be);
                    return true;
                }
                else
                {
                    //update the source so that validation will fail on server
                    UpdateSource(be);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empty text with empty values allowed goes on to UpdateSource; whitespace-only text does
        /// not take this exit. Delete-allowed editors with non-blank text are always restored.
        /// </summary>
        private bool UpdateCallForInvalidNumericValues(BindingExpression be)
        {
            if (string.IsNullOrEmpty(AssociatedObject.Text) && isEmptyValuesAllowed)
            {
                return false;
            }

            if (IsUpdateTargetAllowedForInteger || (isDeleteAllowed && !(string.IsNullOrWhiteSpace(AssociatedObject.Text))))
            {
                be.UpdateTarget();
                ValidationClearInvalid(be);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes validation errors recorded on the binding expression so the editor no longer
        /// shows an invalid state.
        /// </summary>
        private static void ValidationClearInvalid(BindingExpression be)
        {
            System.Windows.Controls.Validation.ClearInvalid(be);
        }
    }
}
