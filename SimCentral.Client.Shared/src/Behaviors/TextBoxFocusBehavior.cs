/*
 * Drives edit-and-commit for a TextBox whose binding is named by the
 * TextEditorFocusManager.PropertyForUpdate attached property. Focusing or double-clicking selects
 * the text and snapshots it in previousValue. Typing is checked against the binding's validation
 * rules, Return or Tab commits, Escape reloads from the source, and losing focus commits unless
 * KeepFocus is set. A commit either reloads the control for empty or invalid numeric input, runs
 * the ServerUpdateCommand attached property, or writes the binding source. The constructor flags
 * stay fixed for the life of the instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Ixvoto.Utilities;

namespace SimCentral.Client.Shared.Behaviors
{
    public class TextBoxFocusBehavior : Behavior<TextBox>
    {
        #region Constructors
        public TextBoxFocusBehavior()
        {
            // The parameterless form leaves canExecuteUpdateCommandForEvent false, so lost-focus
            // and Tab commits are skipped.
            isNumericType = false;
            isEmptyValueAllowed = false;
        }

        public TextBoxFocusBehavior(bool numericType,
                                         bool emptyValueAllowed,
                                         bool canExecuteUpdateCommandForEvent)
        {
            isNumericType = numericType;
            isEmptyValueAllowed = emptyValueAllowed;
            this.canExecuteUpdateCommandForEvent = canExecuteUpdateCommandForEvent;
        }
        #endregion

        #region Attach/Detach Name

        protected override void OnAttached()
        {
            base.OnAttached();
            RegisterEvents();
            // This may be null if PropertyForUpdate is unset or the binding is not present yet;
            // OnTextChanged fetches it again when needed.
            bindingExpression = GetBindingExpression();
        }

        private void RegisterEvents()
        {
            RegisterKeyEvents();

            RegisterMouseEvents();

            RegisterFocusEvents();

            AssociatedObject.TextChanged += OnTextChanged;
        }

        private void RegisterFocusEvents()
        {
            AssociatedObject.GotKeyboardFocus += OnSelection;
            AssociatedObject.PreviewLostKeyboardFocus += OnPreviewLostKeyboardFocus;
        }

        private void RegisterKeyEvents()
        {
            AssociatedObject.KeyDown += OnKeyDown;
        }

        private void RegisterMouseEvents()
        {
            AssociatedObject.MouseDoubleClick += OnSelection;
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        protected override void OnDetaching()
        {
            DeregisterEvents();

            base.OnDetaching();
        }

        private void DeregisterEvents()
        {
            DeregisterFocusEvents();

            DeregisterMouseEvents();

            AssociatedObject.KeyDown -= OnKeyDown;
            AssociatedObject.TextChanged -= OnTextChanged;
        }

        private void DeregisterMouseEvents()
        {
            AssociatedObject.MouseDoubleClick -= OnSelection;
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        }

        private void DeregisterFocusEvents()
        {
            AssociatedObject.GotKeyboardFocus -= OnSelection;
            AssociatedObject.PreviewLostKeyboardFocus -= OnPreviewLostKeyboardFocus;
        }

        #endregion

        #region Events
        private void OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // With KeepFocus set, leaving the box commits nothing, and commits then come only from
            // keys.
            if (TextEditorFocusManager.GetKeepFocus(AssociatedObject))
            {
                return;
            }

            UpdateLostFocus();
        }

        public void UpdateLostFocus()
        {
            if (AssociatedObject == null || AssociatedObject.IsReadOnly || !canExecuteUpdateCommandForEvent)
            {
                return;
            }

            var be = GetBindingExpression();

            if (be == null)
            {
                return;
            }

            // If the text hasn't changed, then the default WPF behaviour for LostFocus is to not
            // call the server update.  Override this behaviour because want to
            // call update on the server for every update even if no changes have been made.
            if (previousValue == AssociatedObject.Text)
            {
                // When the text is unchanged, the control is reloaded from the source and errors
                // are cleared. While AcceptsReturn is true, OnSelection takes no snapshot, so
                // previousValue stays null and any text counts as changed.
                be.UpdateTarget();
                ValidationClearInvalid(be);
            }
            else
            {
                UpdateClientAndServer(be);
            }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Text written while the box is unfocused, such as a binding refresh from the source,
            // is not validated.
            if (!AssociatedObject.IsKeyboardFocusWithin)
            {
                return;
            }

            if (bindingExpression == null)
            {
                bindingExpression = GetBindingExpression();
            }

            TextEditorFocusManager.ValidateInputText(bindingExpression, AssociatedObject.Text);
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The first click on an unfocused box is swallowed and focus is set instead.
            // GotKeyboardFocus then runs OnSelection, so the whole text stays selected rather than
            // the click placing the caret.
            if (!AssociatedObject.IsKeyboardFocusWithin)
            {
                e.Handled = true;
                AssociatedObject.Focus();
            }
        }

        public void OnSelection(object sender, RoutedEventArgs e)
        {
            // Multi-line boxes move the caret to the end instead of selecting all, and they take
            // no snapshot.
            if (AssociatedObject.AcceptsReturn)
            {
                if (AssociatedObject.CaretIndex != AssociatedObject.Text.Length)
                {
                    AssociatedObject.CaretIndex = AssociatedObject.Text.Length;
                }
                return;
            }
            // We want to perform server update on lost focus if there arent any changes
            previousValue = AssociatedObject.Text;
            AssociatedObject.SelectAll();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // ExecuteKeyDown commits or reverts first and leaves focus alone when KeepFocus is
            // set. Return then reselects the text and is marked handled so it goes no further.
            ExecuteKeyDown(e.Key);

            if (TextEditorFocusManager.GetKeepFocus(AssociatedObject) && e.Key == Key.Return)
            {
                if (!AssociatedObject.IsKeyboardFocusWithin)
                {
                    AssociatedObject.Focus();
                }
                AssociatedObject.SelectAll();
                e.Handled = true;
            }
        }

        public void ExecuteKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Return:
                case Key.Escape:
                case Key.Tab:
                    // Read-only boxes, and Tab when canExecuteUpdateCommandForEvent is false, do
                    // nothing at all here, not even clear focus.
                    if (AssociatedObject.IsReadOnly || (key == Key.Tab && !canExecuteUpdateCommandForEvent))
                    {
                        break;
                    }

                    var be = GetBindingExpression();
                    if (be != null)
                    {
                        switch (key)
                        {
                            case Key.Tab:
                            case Key.Return:
                                UpdateClientAndServer(be);
                                break;

                            case Key.Escape:
                                be.UpdateTarget();
                                ValidationClearInvalid(be);
                                break;
                        }
                    }

                    // Focus is cleared unless KeepFocus is set, or IsKeepFocusAfterEnter is set
                    // and the key is Return. Example: with only IsKeepFocusAfterEnter set, Return
                    // keeps focus but Escape and Tab clear it. Clearing focus raises
                    // PreviewLostKeyboardFocus, which runs UpdateLostFocus as well.
                    if (!TextEditorFocusManager.GetKeepFocus(AssociatedObject) &&
                        !(TextEditorFocusManager.GetIsKeepFocusAfterEnter(AssociatedObject) &&
                        key == Key.Return))
                    {
                        Keyboard.ClearFocus();
                    }
                    break;
            }
        }

        private BindingExpression GetBindingExpression()
        {
            // The result is null when PropertyForUpdate is unset, and also when the named property
            // carries no binding.
            var dp = TextEditorFocusManager.GetPropertyForUpdate(AssociatedObject);
            if (dp != null)
            {
                return AssociatedObject.GetBindingExpression(dp);
            }

            return null;
        }

        private void UpdateClientAndServer(BindingExpression be)
        {
            // Earlier errors are cleared before any branch, and each early branch reloads the
            // control from the source instead of committing.
            ValidationClearInvalid(be);

            // if the textbox is empty and it is not allowed, just update the client
            if (string.IsNullOrWhiteSpace(AssociatedObject.Text) && !isEmptyValueAllowed)
            {
                be.UpdateTarget();
                return;
            }

            // if it is numeric and the value is invalid, update the client only
            if (UpdateCallForInvalidNumericValues(be))
            {
                return;
            }

            // If implemented, the consumer may chose to perform an action prior to
            // updating the binding source - call the update command. The command parameter is explicitly set,
            // or if it has not been set, the command parameter is set to the new value of the text box.
            if (TextEditorFocusManager.GetServerUpdateCommand(AssociatedObject) != null)
            {
                var serverParameter = TextEditorFocusManager.GetServerUpdateCommandParameter(AssociatedObject);

                // A ServerUpdateCommand takes the place of UpdateSource, so the binding source is
                // not written here. Its parameter is the attached parameter or, when that is null,
                // the current text.
                TextEditorFocusManager.GetServerUpdateCommand(AssociatedObject).Execute(serverParameter ?? AssociatedObject.Text);
            }
            else
            {
                be.UpdateSource();
            }
        }

        private bool UpdateCallForInvalidNumericValues(BindingExpression be)
        {
            // Returns true only after reloading the control, which tells UpdateClientAndServer to
            // stop. Empty text passes through when empty values are allowed.
            if (IsUpdateTargetOfNumericType)
            {
                // if the value is empty while emptyValueAllowed checked,
                // simply update the textbox target without 0
                if (isEmptyValueAllowed && string.IsNullOrWhiteSpace(AssociatedObject.Text))
                {
                    return false;
                }

                be.UpdateTarget();
                ValidationClearInvalid(be);
                return true;
            }

            return false;
        }

        private bool IsUpdateTargetOfNumericType
        {
            get
            {
                // Text is invalid when it fails the double check, or when ValueType is "Integer"
                // and it fails the int check. Example with isNumericType true: "2.5" is invalid
                // under "Integer" but valid otherwise, "abc" is invalid either way, and "7" is
                // valid either way.
                return isNumericType && ((
                    TextEditorFocusManager.GetValueType(AssociatedObject) == "Integer" && 
                    !DataTypeUtilities.IsValidValueToType<int>(AssociatedObject.Text)) ||
                    !DataTypeUtilities.IsValidValueToType<double>(AssociatedObject.Text));
            }
        }
        #endregion

        #region Methods

        private static void ValidationClearInvalid(BindingExpression be)
        {
            Validation.ClearInvalid(be);
        }

        #endregion

        #region Private Fields
        private readonly bool isNumericType;
        private readonly bool isEmptyValueAllowed;
        /// <summary>
        /// When false, lost-focus and Tab commits are skipped, while Return and Escape still act.
        /// </summary>
        private readonly bool canExecuteUpdateCommandForEvent;
        /// <summary>
        /// Holds the text as it was at the last select-all on focus or double-click, for comparison
        /// in UpdateLostFocus.
        /// </summary>
        private string previousValue;
        /// <summary>
        /// Cached for OnTextChanged only; the commit paths fetch the expression anew each time.
        /// </summary>
        private BindingExpression bindingExpression;
        #endregion
    }
}
