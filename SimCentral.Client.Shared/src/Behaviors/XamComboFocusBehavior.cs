using System;
using System.Windows;
using System.Windows.Input;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.Shared.Controls;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Linq;

namespace SimCentral.Client.Shared.Behaviors
{
    /// <summary>
    /// Provides client side validation for the XamComboEditor
    /// Rolls back validation if it is different to the selected value in
    /// the drop down - if drop down was not opened
    /// </summary>
    public class XamComboFocusBehavior : Behavior<XamComboEditor>
    {
        /// <summary>
        /// Text captured when edit mode starts; compared against the current text to decide between
        /// rolling back the UI and pushing the value.
        /// </summary>
        private string previousValue;
        /// <summary>
        /// Set by UpdateClientAndServer so later handlers in the same edit do not send the same
        /// update twice; cleared on edit start, mouse down and drop-down close.
        /// </summary>
        private bool isClientAndServerUpdated = false;

        public static readonly DependencyProperty IsReselectRequiredProperty =
            DependencyProperty.RegisterAttached("IsReselectRequired", typeof(bool), typeof(XamComboFocusBehavior), new PropertyMetadata(false, new PropertyChangedCallback(OnIsReselectRequiredChanged)));

        private static Style comboboxItemStyle = null;

        public XamComboFocusBehavior()
        {
            // By default Escape re-reads the bound value; when false, Escape is marked handled
            // instead.
            IsRevertRequired = true;

        }
        private static Style GetComboStyle()
        {
            // FindResource throws if the key is missing, so the style must be defined in
            // application resources. The found style is cached for all instances.
            if (comboboxItemStyle == null && Application.Current.FindResource("ReSelectComboboxStyle") != null)
            {
                comboboxItemStyle = Application.Current.FindResource("ReSelectComboboxStyle") as Style;
            }
            return comboboxItemStyle;
        }


        public static void SetIsReselectRequired(DependencyObject dp, bool value)
        {
            dp.SetValue(IsReselectRequiredProperty, value);
        }

        public static bool GetIsReselectRequired(DependencyObject dp)
        {
            return (bool)dp.GetValue(IsReselectRequiredProperty);
        }
        /// <summary>
        /// Sometimes the drop down will not open when an editor is focused so in
        /// this case this will be false.
        /// </summary>
        protected virtual bool IsAssociatedObjectKeyboardFocusWithin
        {
            get { return AssociatedObject.IsKeyboardFocusWithin; }
        }

        private bool IsDeleteAllowed
        {
            get { return TextEditorFocusManager.GetIsDeleteAllowed(this.AssociatedObject); }
        }

        public bool IsRevertRequired { get; set; }


        /// <summary>
        /// Create events
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            RegisterEvents();
        }

        private void RegisterEvents()
        {
            RegisterEditModeEvents();
            RegisterMouseEvents();
            RegisterKeyEvents();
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
            AssociatedObject.DropDownOpened += AssociatedObjectDropDownOpened; ;
        }

        private void AssociatedObjectDropDownOpened(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                XamComboEditor comboEditor = sender as XamComboEditor;
                // Index 1 is measured, so the height is only set when the list has at least two
                // generated items. SystemIdle priority lets the containers be generated and laid
                // out first, so ActualHeight is nonzero.
                ComboBoxItem lst = comboEditor?.ComboBox != null ? (ComboBoxItem)comboEditor.ComboBox.ItemContainerGenerator.ContainerFromIndex(1) : null;
                if (lst != null)
                {
                    // Fits about twenty rows, e.g. an item 18 high gives (18 + 0.2) * 20 = 364.
                    comboEditor.MaxDropDownHeight = (lst.ActualHeight + 0.2) * 20;
                }
            }), DispatcherPriority.SystemIdle);
        }
        /// <summary>
        /// Remove events
        /// </summary>
        protected override void OnDetaching()
        {
            DeregisterEvents();
            base.OnDetaching();
        }

        private void DeregisterEvents()
        {
            DeRegisterEditModeEvents();
            DeregisterMouseEvents();
            DeregisterKeyEvents();
            // Subscribed only during edit mode, but removed here too in case the behavior is
            // detached mid-edit.
            AssociatedObject.SelectedItemChanged -= OnSelectedItemChanged;
            AssociatedObject.DropDownClosed -= AssociatedObjectDropDownClosed;
        }

        private void DeregisterKeyEvents()
        {
            AssociatedObject.PreviewKeyDown -= OnPreviewKeyDown;
            AssociatedObject.PreviewGotKeyboardFocus -= OnSelection;
            AssociatedObject.PreviewLostKeyboardFocus -= OnPreviewLostKeyboardFocus;
        }

        private void DeregisterMouseEvents()
        {
            AssociatedObject.PreviewMouseDoubleClick -= OnSelection;
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;

        }

        private void DeRegisterEditModeEvents()
        {
            AssociatedObject.DropDownOpened -= AssociatedObjectDropDownOpened;
            AssociatedObject.EditModeEnded -= OnEditModeEnded;
            AssociatedObject.EditModeStarted -= OnEditModeStarted;
        }
        /// <summary>
        /// When the value is selected from the drop down, Check If
        /// Combobox edit mode if yes, then call method to update the content of the combobox.
        /// if combobox is not on edit mode then no changes are done (or be allowed to be saved to the database).
        /// </summary>
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // [#114069] Values which are updated via API behind the code gets staled.
            if (e.NewValue == null || this.AssociatedObject is AutoCompleteComboEditor
                && AutoCompleteManager.Instance.AutoCompleting)
            {
                return;
            }

            var be = GetBindingExpression();
            if (be == null)
            {
                return;
            }
            // If the value has not changed, roll back the UI
            // [#50416] Occassionally revert the modification of the combobox
            if (AssociatedObject.Text == previousValue)
            {
                be.UpdateTarget();
            }
            else
            {
                UpdateClientAndServer(be);
                previousValue = AssociatedObject.Text;

                // Unless deleting is allowed, a selection ends the edit at once, which runs
                // OnEditModeEnded.
                if (!IsDeleteAllowed)
                {
                    AssociatedObject.IsInEditMode = false;
                }
            }
        }

        /// <summary>
        /// When the combobox goes into edit mode, store the current text value
        /// </summary>
        private void OnEditModeStarted(object sender, EditModeStartedEventArgs e)
        {
            this.isClientAndServerUpdated = false;
            previousValue = AssociatedObject.Text;
            // These handlers live only for one edit session and are removed in OnEditModeEnded, so
            // changes made in code outside edit mode are not pushed.
            AssociatedObject.SelectedItemChanged += OnSelectedItemChanged;
            AssociatedObject.DropDownClosed += AssociatedObjectDropDownClosed;

            if (AssociatedObject.IsEditable)
            {
                AssociatedObject.SelectAll();
            }
        }

        private static void OnIsReselectRequiredChanged(DependencyObject dp, DependencyPropertyChangedEventArgs e)
        {
            // Any DependencyObject can carry the attached property; anything other than a
            // XamComboEditor throws.
            if (!(dp is XamComboEditor))
            {
                throw new InvalidOperationException("This can be used for XamComboEditor controls.");
            }

            XamComboEditor outputProcessed = dp as XamComboEditor;

            // The existing behavior is removed when the old value was true, and a new one is
            // added only when the new value is true.
            if ((bool)e.OldValue)
            {
                RemoveBehavior(dp);
            }

            if ((bool)e.NewValue)
            {
                AddBehavior(dp);
                outputProcessed.ComboBoxStyle = GetComboStyle();
            }
        }

        private static void AddBehavior(DependencyObject dp)
        {
            BehaviorCollection behaviors = Interaction.GetBehaviors(dp);
            XamComboFocusBehavior behavior = GetXamComboFocusBehavior();

            if (behavior != null)
            {
                behaviors.Add(behavior);
            }
        }

        private static XamComboFocusBehavior GetXamComboFocusBehavior()
        {
            return new XamComboFocusBehavior();
        }

        private static void RemoveBehavior(DependencyObject dp)
        {
            BehaviorCollection behaviors = Interaction.GetBehaviors(dp);
            Behavior behavior = GetBehavior(behaviors);

            if (behavior != null)
            {
                behaviors.Remove(behavior);
            }
        }

        private static Behavior GetBehavior(BehaviorCollection behaviors)
        {
            // SingleOrDefault throws if more than one XamComboFocusBehavior is attached to the
            // same element.
            return behaviors.SingleOrDefault(x => x is XamComboFocusBehavior);
        }
        /// <summary>
        /// Auto complete combo editor control doesn't clear the index value when read-only is true and typed in the editor text box.
        /// Because of this, it is not saving the value to the database. fixes[#114741].
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AssociatedObjectDropDownClosed(object sender, RoutedEventArgs e)
        {
            var be = GetBindingExpression();
            if (be == null)
            {
                return;
            }

            // Pushes the value when the drop-down closes on the item the user clicked or pressed
            // Enter on, if it equals the text at edit start and nothing was sent yet in this edit.
            if (previousValue == XamComboSelectedItemBehavior.SelectedItem && !this.isClientAndServerUpdated)
            {
                UpdateClientAndServer(be);
            }
            this.isClientAndServerUpdated = false;
            // The selected text is shared static state, so it is cleared to keep it from matching
            // in a later drop-down.
            XamComboSelectedItemBehavior.SelectedItem = null;
        }

        /// <summary>
        /// Unregister the selection event once edit mode is ended
        /// </summary>
        private void OnEditModeEnded(object sender, EditModeEndedEventArgs e)
        {
            // Runs before the handlers are removed so the final value is committed or rolled back
            // while the session state is still valid.
            ExecuteSelctionChanged();
            AssociatedObject.SelectedItemChanged -= OnSelectedItemChanged;
            AssociatedObject.DropDownClosed -= AssociatedObjectDropDownClosed;
        }

        private void ExecuteSelctionChanged()
        {
            if (this.AssociatedObject == null 
                // [#108242] Unable to save the field value when it is read-only.
                || this.AssociatedObject.IsReadOnly)
            {
                return;
            }

            var be = GetBindingExpression();
            if (be == null)
            {
                return;
            }

            // Unchanged text is rolled back unless deleting is allowed, in which case the value is
            // still sent.
            if (AssociatedObject.Text == previousValue && !IsDeleteAllowed)
            {
                be.UpdateTarget();
            }
            else
            {
                // [#68885] Enter is updating the UI with the server update when the drop down is open
                if (!isClientAndServerUpdated)
                {
                    UpdateClientAndServer(be);
                }
            }
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return && e.Key != Key.Escape)
            {
                return;
            }

            if (!AssociatedObject.IsInEditMode)
            {
                return;
            }

            var be = GetBindingExpression();
            if (be == null)
            {
                return;
            }
            switch (e.Key)
            {
                case Key.Return:
                    // With the drop-down open, Enter picks an item and the update comes from the
                    // selection change instead.
                    if (!AssociatedObject.IsDropDownOpen)
                    {
                        UpdateClientAndServer(be);
                    }
                    break;
                case Key.Escape:
                    if (IsRevertRequired)
                    {
                        be.UpdateTarget();
                    }
                    else
                    {
                        e.Handled = true;
                    }
                    break;
            }

        }
        // [#62155] Clicking the reset button twice we get this!
        // [#38760] Why Red box does not go away even after rule is satisfied.
        private void OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // OldFocus is null when nothing had focus before, so there is no inner text box to
            // check.
            if (e.OldFocus == null)
            {
                return;
            }

            // This is for reset value button click handled.
            // If you type in the text at this stage the filter wouldn't be updated
            // Causing issues as shown in the previous example
            // This prevents this happening
            var textbox = e.OldFocus as TextBox;
            if (textbox == null || textbox.TemplatedParent == null)
            {
                return;
            }

            // If your tab through the auto complete control the usual tabber behaviour does not happen. [#114116]
            // With the auto complete the text editor will still have the focus
            // Do not treat this scenario with normal combo editor as there isn't
            // a known issue yet. Could break other scenairos
            if (textbox.TemplatedParent.Equals(this.AssociatedObject.ComboBox))
            {
                if (AssociatedObject.IsReadOnly)
                {
                    return;
                }
                AssociatedObject.IsInEditMode = false;
            }
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.isClientAndServerUpdated = false;
            OnAssociatedObjectPreviewMouseLeftButtonDown(sender, e);
        }

        private void OnSelection(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.IsEditable)
            {
                AssociatedObject.SelectAll();
            }
        }

        protected virtual void OnAssociatedObjectPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Drop downs not clickable previously so need to trap mouse down events
            if (this.AssociatedObject is AutoCompleteComboEditor)
            {
                return;
            }

            // The first click on an unfocused editor is swallowed, then focus is taken and the
            // list opened, so a single click opens the drop-down.
            if (!IsAssociatedObjectKeyboardFocusWithin)
            {
                e.Handled = true;
                AssociatedObject.Focus(); // Focus first
                ForceOpenDropDown();
            }
        }

        protected virtual void ForceOpenDropDown()
        {
            // Does not open the list when the editor ignores hit testing.
            if (AssociatedObject.IsHitTestVisible)
            {
                AssociatedObject.IsDropDownOpen = true;
            }
        }

        private BindingExpression GetBindingExpression()
        {
            // The SelectedItem binding is preferred; the Text binding is used only when
            // SelectedItem is not bound.
            BindingExpression be = AssociatedObject.GetBindingExpression(XamComboEditor.SelectedItemProperty);
            if (be == null)
            {
                be = AssociatedObject.GetBindingExpression(ValueEditor.TextProperty);
            }
            return be;
        }

        private void UpdateClientAndServer(BindingExpression be)
        {
            isClientAndServerUpdated = true;
            // [#58828] Wrong behaviour
            // In this scenario the reset value button is clicked and an updated occurs on the client and then the server
            // This causes a status banner message to be shown to say that the unit has been updated
            // Which is a misleading message as the operator didn't really initiate this
            if (string.IsNullOrWhiteSpace(AssociatedObject.Text) && !IsDeleteAllowed)
            {
                be.UpdateTarget();
            }
            else
            {
                UpdateSource(be);
            }
        }

        private void UpdateSource(BindingExpression be)
        {
            // A server update command, when set, replaces the normal binding write, so the source
            // is not updated by this call.
            if (TextEditorFocusManager.GetServerUpdateCommand(this.AssociatedObject) != null)
            {
                TextEditorFocusManager.GetServerUpdateCommand(this.AssociatedObject).Execute(this.AssociatedObject);
            }
            else
            {
                be.UpdateSource();
            }
        }
    }
}
