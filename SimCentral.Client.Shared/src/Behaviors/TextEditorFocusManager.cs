/*
 * Holds attached properties that configure text editors and a XamDataGrid, and turns some of them
 * into behaviors. Setting PropertyForUpdate on a TextBox or XamTextEditor attaches a
 * TextBoxFocusBehavior or XamTextEditorFocusBehavior built from the element's IsNumericField and
 * IsEmptyValueAllowed values, plus either CanExecuteUpdateCommandForEvent or IsDeleteAllowed, as
 * they stand at that moment. Those must therefore be set first, because later changes do not reach
 * an existing behavior. IsCellChangedUpdateRequired on a grid hooks its CellChanged event,
 * IsPerformSelectAll focuses and selects a TextBox, and ValidateInputText runs a binding's
 * validation rules over raw text.
 */
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Editors;
using Microsoft.Xaml.Behaviors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace SimCentral.Client.Shared.Behaviors
{
    public static class TextEditorFocusManager
    {
        #region Fields
        /// <summary>
        /// TextBoxFocusBehavior runs this command in place of writing the binding source; when it
        /// is null, the source is written.
        /// </summary>
        public static readonly DependencyProperty ServerUpdateCommandProperty =
            DependencyProperty.RegisterAttached(
                "ServerUpdateCommand",
                typeof(ICommand),
                typeof(TextEditorFocusManager),
                new FrameworkPropertyMetadata(default(ICommand)));

        /// <summary>
        /// This defaults to true here, so behaviors created through PropertyForUpdate commit on
        /// lost focus and Tab unless it is set to false.
        /// </summary>
        public static readonly DependencyProperty CanExecuteUpdateCommandForEventProperty =
            DependencyProperty.RegisterAttached(
                "CanExecuteUpdateCommandForEvent",
                typeof(bool),
                typeof(TextEditorFocusManager),
                new FrameworkPropertyMetadata(true));

        /// <summary>
        /// Parameter for the server command; when it is null, the editor's current text is passed
        /// instead.
        /// </summary>
        public static readonly DependencyProperty ServerUpdateCommandParameterProperty =
            DependencyProperty.RegisterAttached(
                "ServerUpdateCommandParameter",
                typeof(object),
                typeof(TextEditorFocusManager),
                new FrameworkPropertyMetadata(default(object)));

        public static readonly DependencyProperty IsNumericFieldProperty =
            DependencyProperty.RegisterAttached("IsNumericField", typeof(bool), typeof(TextEditorFocusManager),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Names the dependency property whose binding the focus behavior reads, validates and
        /// commits. Setting it creates the behavior, and clearing it removes the behavior.
        /// </summary>
        public static readonly DependencyProperty PropertyForUpdateProperty =
            DependencyProperty.RegisterAttached("PropertyForUpdate",
            typeof(DependencyProperty), typeof(TextEditorFocusManager),
            new PropertyMetadata(null, new PropertyChangedCallback(OnPropertyForUpdateChanged)));

        public static readonly DependencyProperty IsEmptyValueAllowedProperty =
            DependencyProperty.RegisterAttached("IsEmptyValueAllowed",
            typeof(bool), typeof(TextEditorFocusManager), new PropertyMetadata(false));

        /// <summary>
        /// On a XamDataGrid, true subscribes OnXamDataGridCellChanged to CellChanged and false
        /// unsubscribes it; on other elements it has no effect.
        /// </summary>
        public static readonly DependencyProperty IsCellChangedUpdateRequiredProperty =
            DependencyProperty.RegisterAttached("IsCellChangedUpdateRequired",
                typeof(bool), typeof(TextEditorFocusManager), new PropertyMetadata(false, new PropertyChangedCallback(OnIsCellChangedUpdateRequiredChanged)));

        public static readonly DependencyProperty IsDeleteAllowedProperty = DependencyProperty.RegisterAttached(
            "IsDeleteAllowed",
            typeof(bool),
            typeof(TextEditorFocusManager),
            new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsDataGridSelectionRequiredProperty = DependencyProperty.RegisterAttached(
            "IsDataGridSelectionRequired",
            typeof(bool),
            typeof(TextEditorFocusManager),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Only a change to true acts, so the value must go back to false before it can focus and
        /// select again.
        /// </summary>
        public static readonly DependencyProperty IsPerformSelectAllProperty = DependencyProperty.RegisterAttached("IsPerformSelectAll",
            typeof(bool), typeof(TextEditorFocusManager),
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsPerformSelectAllChanged)));

        /// <summary>
        /// TextBoxFocusBehavior reads this to suppress the lost-focus commit and the clearing of
        /// focus, and to keep focus and reselect the text on Return.
        /// </summary>
        public static readonly DependencyProperty KeepFocusProperty = DependencyProperty.RegisterAttached("KeepFocus",
            typeof(bool), typeof(TextEditorFocusManager), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Keeps focus after Return only; Escape and Tab still clear focus unless KeepFocus is set.
        /// </summary>
        public static readonly DependencyProperty IsKeepFocusAfterEnterProperty = DependencyProperty.RegisterAttached("IsKeepFocusAfterEnter",
            typeof(bool), typeof(TextEditorFocusManager), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// This is compared with the string "Integer" to add an int check to the numeric validity
        /// test; the default empty string means only the double check applies.
        /// </summary>
        public static readonly DependencyProperty ValueTypeProperty =
            DependencyProperty.RegisterAttached("ValueType",
            typeof(string),
            typeof(TextEditorFocusManager),
            new UIPropertyMetadata(string.Empty, null));

        public static readonly DependencyProperty MinimumValueProperty =
            DependencyProperty.RegisterAttached("MinimumValue",
            typeof(int?),
            typeof(TextEditorFocusManager),
            new UIPropertyMetadata(null, null));

        /// <summary>
        /// Defaults to true and is read from a XamCheckEditor in OnXamDataGridCellChanged to decide
        /// whether the cell leaves edit mode after a change.
        /// </summary>
        public static readonly DependencyProperty IsEndEditModeRequiredProperty =
            DependencyProperty.RegisterAttached("IsEndEditModeRequired",
            typeof(bool),
            typeof(TextEditorFocusManager),
            new UIPropertyMetadata(true));
        #endregion

        public static void SetMinimumValue(DependencyObject element, int? value)
        {
            element.SetValue(MinimumValueProperty, value);
        }

        public static int? GetMinimumValue(DependencyObject element)
        {
            return (int?)element.GetValue(MinimumValueProperty);
        }

        #region Public Methods
        public static void SetKeepFocus(DependencyObject element, bool value)
        {
            element.SetValue(KeepFocusProperty, value);
        }

        public static bool GetKeepFocus(DependencyObject element)
        {
            return (bool)element.GetValue(KeepFocusProperty);
        }

        public static bool GetIsKeepFocusAfterEnter(DependencyObject element)
        {
            return (bool)element.GetValue(IsKeepFocusAfterEnterProperty);
        }

        public static void SetIsKeepFocusAfterEnter(DependencyObject element, bool value)
        {
            element.SetValue(IsKeepFocusAfterEnterProperty, value);
        }

        public static bool GetCanExecuteUpdateCommandForEvent(DependencyObject element)
        {
            return (bool)element.GetValue(CanExecuteUpdateCommandForEventProperty);
        }

        public static void SetCanExecuteUpdateCommandForEvent(DependencyObject element, bool value)
        {
            element.SetValue(CanExecuteUpdateCommandForEventProperty, value);
        }

        public static void SetIsPerformSelectAll(DependencyObject element, bool value)
        {
            element.SetValue(IsPerformSelectAllProperty, value);
        }

        public static bool GetIsPerformSelectAll(DependencyObject element)
        {
            return (bool)element.GetValue(IsPerformSelectAllProperty);
        }

        public static void SetServerUpdateCommand(DependencyObject element, ICommand value)
        {
            element.SetValue(ServerUpdateCommandProperty, value);
        }

        public static ICommand GetServerUpdateCommand(DependencyObject element)
        {
            return (ICommand)element.GetValue(ServerUpdateCommandProperty);
        }

        public static void SetServerUpdateCommandParameter(DependencyObject element, object value)
        {
            element.SetValue(ServerUpdateCommandParameterProperty, value);
        }
        public static object GetServerUpdateCommandParameter(DependencyObject element)
        {
            return element.GetValue(ServerUpdateCommandParameterProperty);
        }

        public static string GetValueType(DependencyObject obj)
        {
            return (string)obj.GetValue(ValueTypeProperty);
        }

        public static void SetValueType(DependencyObject obj, string value)
        {
            obj.SetValue(ValueTypeProperty, value);
        }

        public static bool GetIsNumericField(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsNumericFieldProperty);
        }

        public static void SetIsNumericField(DependencyObject obj, bool value)
        {
            obj.SetValue(IsNumericFieldProperty, value);
        }

        public static void SetPropertyForUpdate(DependencyObject dp, DependencyProperty value)
        {
            dp.SetValue(PropertyForUpdateProperty, value);
        }

        public static DependencyProperty GetPropertyForUpdate(DependencyObject dp)
        {
            // Returns null for a null element rather than calling GetValue on it;
            // GetIsEmptyValueAllowed and GetIsCellChangedUpdateRequired likewise return false for
            // null.
            return dp?.GetValue(PropertyForUpdateProperty) as DependencyProperty;
        }

        public static void SetIsEmptyValueAllowed(DependencyObject dp, bool value)
        {
            dp.SetValue(IsEmptyValueAllowedProperty, value);
        }

        public static bool GetIsEmptyValueAllowed(DependencyObject dp)
        {
            return dp != null && (bool)dp.GetValue(IsEmptyValueAllowedProperty);
        }

        public static void SetIsCellChangedUpdateRequired(DependencyObject dp, bool value)
        {
            dp.SetValue(IsCellChangedUpdateRequiredProperty, value);
        }

        public static bool GetIsCellChangedUpdateRequired(DependencyObject dp)
        {
            return dp != null && (bool)dp.GetValue(IsCellChangedUpdateRequiredProperty);
        }

        public static bool GetIsDeleteAllowed(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDeleteAllowedProperty);
        }

        public static void SetIsDeleteAllowed(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDeleteAllowedProperty, value);
        }

        public static bool GetIsDataGridSelectionRequired(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDataGridSelectionRequiredProperty);
        }

        public static void SetIsDataGridSelectionRequired(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDataGridSelectionRequiredProperty, value);
        }

        public static bool GetIsEndEditModeRequired(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEndEditModeRequiredProperty);
        }

        public static void SetIsEndEditModeRequired(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEndEditModeRequiredProperty, value);
        }
        #endregion

        #region Events
        private static void OnIsPerformSelectAllChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // Throws for any non-TextBox element, including when the value is set back to false.
            if (!(dp is TextBox))
            {
                throw new InvalidOperationException("This can be used for TextBox controls.");
            }

            var textBox = dp as TextBox;
            // Focus is requested only if the box lacks it, and then the whole text is selected.
            if (textBox != null && (bool)e.NewValue)
            {
                if (!textBox.IsKeyboardFocusWithin)
                {
                    textBox.Focus();
                }
                textBox.SelectAll();
            }
        }

        private static void OnIsCellChangedUpdateRequiredChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // Elements other than XamDataGrid are ignored without error, unlike the TextBox-only
            // properties, which throw.
            var dataGrid = dp as Infragistics.Windows.DataPresenter.XamDataGrid;
            if (dataGrid == null)
            {
                return;
            }

            // The old subscription is removed before a new one is added, so toggling true, false,
            // true leaves exactly one handler.
            if (e.OldValue is bool && (bool)e.OldValue)
            {
                dataGrid.CellChanged -= OnXamDataGridCellChanged;
            }

            if (e.NewValue is bool && (bool)e.NewValue)
            {
                dataGrid.CellChanged += OnXamDataGridCellChanged;
            }
        }

        // Used to force an update to the ComboEditor ItemSource.
        // We are observing notifications intended for the property OnItemsSourceChanged
        // in some user control views.
        // These are casued when a value is chosen in the combo-box editor
        // and we want it to be synchronous.
        // The property would be set to false when it doesnt matter
        private static void OnXamDataGridCellChanged(object sender, CellChangedEventArgs e)
        {
            // Example: items ["A","B","C"] as a List<string> with SelectedIndex 1 set Value to
            // "B", which is then written into the cell. Any other ItemsSource type, or index -1,
            // leaves Value as the editor had it.
            var combo = e.Editor as XamComboEditor;
            if (combo != null)
            {
                var indexSelected = combo.SelectedIndex;
                GetSourceNameFromIndex(combo.ItemsSource as List<string>, combo, indexSelected);
                // The editor's value, possibly just set from the index, is pushed straight into
                // the record's cell.
                e.Cell.Record.SetCellValue(e.Cell.Field, combo.Value, true);
                if (combo.IsDropDownOpen)
                {
                    e.Cell.EndEditMode();
                }
            }

            var checkBox = e.Editor as XamCheckEditor;
            // A check-editor cell leaves edit mode after each change unless the editor's
            // IsEndEditModeRequired is set to false.
            if (checkBox != null && (GetIsEndEditModeRequired(checkBox)))
            {
                e.Cell.EndEditMode();
            }
        }

        private static void GetSourceNameFromIndex(IEnumerable<string> indexSource, 
                                                          XamComboEditor editor, 
                                                          int indexSelected)
        {
            // An index at or past the item count makes ElementAt throw, and a negative index
            // leaves the value unchanged.
            if (indexSource != null && indexSelected >= 0)
            {
                editor.Value = indexSource.ElementAt(indexSelected);
            }
        }

        private static void OnPropertyForUpdateChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // Any other element type throws, whatever value is set.
            if (!(dp is XamTextEditor) && !(dp is TextBox))
            {
                throw new InvalidOperationException("This can be used for TextBox and XamTextEditor controls.");
            }

            if (!(dp is Control))
            {
                return;
            }

            // Because the old behavior is removed before the new one is added, changing from one
            // dependency property to another replaces the behavior and picks up the current
            // attached values.
            if (e.OldValue != null)
            {
                RemoveBehavior(dp);
            }

            if (e.NewValue != null)
            {
                AddBehavior(dp);
            }
        }

        private static void AddBehavior(DependencyObject dp)
        {
            // Adding to this collection attaches the behavior to the element.
            var behaviorCollection = Interaction.GetBehaviors(dp);

            // XamTextEditor and its subclasses get the XamTextEditor behavior, and every other
            // element that reaches here is a TextBox.
            if (dp is XamTextEditor)
            {
                var behavior = GetXamTextEditorFocusBehavior(dp);
                if (behavior != null)
                {
                    behaviorCollection.Add(behavior);
                }
            }
            else
            {
                // The three attached values are copied into readonly fields, so they stay fixed
                // for this behavior instance.
                var behavior = new TextBoxFocusBehavior(
                    GetIsNumericField(dp), 
                    GetIsEmptyValueAllowed(dp), 
                    GetCanExecuteUpdateCommandForEvent(dp));
                behaviorCollection.Add(behavior);
            }
        }

        private static XamTextEditorFocusBehavior GetXamTextEditorFocusBehavior(DependencyObject dp)
        {
            // Passes IsDeleteAllowed where the TextBox behavior gets
            // CanExecuteUpdateCommandForEvent.
            return new XamTextEditorFocusBehavior(GetIsNumericField(dp), 
                                                        GetIsEmptyValueAllowed(dp),
                                                        GetIsDeleteAllowed(dp));
        }

        private static void RemoveBehavior(DependencyObject dp)
        {
            var behaviorCollection = Interaction.GetBehaviors(dp);
            var behavior = GetBehavior(dp, behaviorCollection);
            if (behavior != null)
            {
                // Removing the behavior from the collection detaches it, which runs its
                // OnDetaching and unhooks its event handlers; if no match is found, nothing is
                // removed.
                behaviorCollection.Remove(behavior);
            }
        }

        private static Behavior GetBehavior(DependencyObject dp, BehaviorCollection behaviors)
        {
            // This matches XamTextEditor and its subclasses, as AddBehavior does.
            // SingleOrDefault throws if two matching behaviours exist.
            if (dp is XamTextEditor)
            {
                return behaviors.SingleOrDefault(x => x is XamTextEditorFocusBehavior);
            }

            return behaviors.SingleOrDefault(x => x is TextBoxFocusBehavior);
        }
        #endregion

        /// <summary>
        /// Clears the binding's current errors, then runs its rules in order and stops at the first
        /// one that rejects the text, marking the binding invalid with that rule's error. Example:
        /// with rules [A, B], text rejected by A is marked with A's error and B never runs, while
        /// text both accept leaves the binding free of errors. The source is not written.
        /// </summary>
        public static void ValidateInputText(BindingExpression be, string inputText)
        {
            if (be == null || be.ParentBinding == null ||
                be.ParentBinding.ValidationRules == null)
            {
                return;
            }

            Validation.ClearInvalid(be);

            foreach (var rule in be.ParentBinding.ValidationRules)
            {
                if (InputTextValid(be, inputText, rule))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true when the rule rejects the text, after marking the binding invalid, which
        /// ends the loop in ValidateInputText. The culture is passed as null.
        /// </summary>
        private static bool InputTextValid(BindingExpression be, string inputText, ValidationRule rule)
        {
            // Validate the user input
            var result = rule.Validate(inputText, null);

            // If text is invalid, mark it
            if (!result.IsValid)
            {
                Validation.MarkInvalid(be,
                    new ValidationError(rule, be, result.ErrorContent, null));
                return true;
            }

            return false;
        }
    }
}
