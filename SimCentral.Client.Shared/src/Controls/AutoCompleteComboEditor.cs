using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using Ixvoto.Utilities.View;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SimCentral.Client.Shared.Controls
{
    /// <summary>
    /// AutoCompleteComboBox - Used the AutoComplete code sample from Infragistics Website.
    /// </summary>
    /// <seealso cref="XamComboEditor" />
    public class AutoCompleteComboEditor : XamComboEditor
    {
        /// <summary>
        /// Holds the TextBox found inside the combo while editing; it is reset to null when editing
        /// ends so the next edit looks it up again.
        /// </summary>
        private TextBox editor;

        private int oldSelStart;
        private int oldSelLength;
        private string oldText;
        /// <summary>
        /// The manager is a shared singleton, so only one text box can be attached to it at a time
        /// across all instances.
        /// </summary>
        private static AutoCompleteManager AutoCompleteManager { get { return AutoCompleteManager.Instance; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoCompleteComboEditor"/> class.
        /// </summary>
        public AutoCompleteComboEditor()
        {
            // Auto-complete needs a typing area, so the editor is always editable.
            IsEditable = true;
        }

        /// <summary>
        /// Initializes and attach the text box.
        /// </summary>
        private void InitializeAndAttachTextBox()
        {
            if (editor == null)
            {
                // go through the combo's visual children and get the TextBox it uses
                foreach (TextBox textbox in this.FindVisualChildren<TextBox>())
                {
                    editor = textbox;
                    // Only the first TextBox found is attached.
                    AutoCompleteManager.AttachTextBox(editor);

                    if (ItemsSource == null)
                    {
                        break;
                    }

                    // Suggestions come only from a source of strings; any other item type leaves
                    // the data provider null.
                    AutoCompleteManager.DataProvider = ItemsSource as IEnumerable<string>;
                    break;
                }
            }
        }

        /// <summary>
        /// Called when the element captures the mouse.
        /// </summary>
        /// <param name="e">The event data for the <see cref="E:System.Windows.UIElement.GotMouseCapture" />
        /// event.</param>
        protected override void OnGotMouseCapture(MouseEventArgs e)
        {
            base.OnGotMouseCapture(e);

            // The text and selection are saved when the mouse is captured so an unmatched
            // drop-down can restore them.
            oldSelStart = (int)SelectionStart;
            oldSelLength = (int)SelectionLength;
            oldText = Text;
        }

        /// <summary>
        /// Called before the <see cref="E:System.Windows.UIElement.KeyDown" /> event when a key is pressed while
        /// focus is on this element.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (AutoCompleteManager.AutoCompleting)
            {
                // Keys are ignored while a suggestion is being applied so navigation does not
                // fight the completion.
                return;
            }

            // sync the value with the selected value (this sets the appropriate highlighted item)
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (ComboBox != null)
                {
                    // Syncing the selected value to the typed text makes arrow keys move from the
                    // matching item.
                    ComboBox.SelectedValue = Text;
                }
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Raises the Editor.EditModeStarted event after the editor has entered the editing state.
        /// </summary>
        /// <param name="args">The <see cref="EditModeStartedEventArgs" /> instance containing the event data.</param>
        protected override void OnEditModeStarted(EditModeStartedEventArgs args)
        {
            base.OnEditModeStarted(args);

            // trick the combobox using a "close enough" visual configuration to the Excel way 
            // of doing things - type ahead will happen in the textbox and will be matched 
            // as you type ignoring the case 
            if (ComboBox != null)
            {
                InitializeAndAttachTextBox();
                // Built-in text search is off while typing so only the auto-complete manager
                // matches input, ignoring case.
                ComboBox.IsTextSearchEnabled = false;
            }
        }

        /// <summary>
        /// Raises the Editor.EditModeEnding event before the editor leaves the editing state and either commits the
        /// value or restores the previous value.
        /// </summary>
        /// <param name="args">The <see cref="EditModeEndingEventArgs" /> instance containing the event data.</param>
        protected override void OnEditModeEnding(EditModeEndingEventArgs args)
        {
            if (ComboBox != null && ComboBox.SelectedItem != null)
            {
                // A highlighted item wins over partially typed text when editing commits.
                Value = ComboBox.SelectedItem.ToString();
            }

            base.OnEditModeEnding(args);
        }

        /// <summary>
        /// Raises the Editor.EditModeEnded event when the editor leaves the editing state.
        /// </summary>
        /// <param name="args">The <see cref="EditModeEndedEventArgs" /> instance containing the event data.</param>
        protected override void OnEditModeEnded(EditModeEndedEventArgs args)
        {
            base.OnEditModeEnded(args);

            if (editor != null)
            {
                // Detaching lets the shared manager serve the next editor that enters edit mode.
                AutoCompleteManager.DetachTextBox();
                editor = null;
            }
        }

        /// <summary>
        /// Raises the Infragistics.Windows.Editors.XamComboEditor.DropDownOpened routed event.
        /// </summary>
        /// <param name="args">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        protected override void OnDropDownOpened(RoutedEventArgs args)
        {
            // Auto-complete is suspended while the list is open so it does not rewrite text during
            // list search.
            AutoCompleteManager.Disabled = true;

            if (ComboBox != null)
            {
                ComboBox.IsTextSearchEnabled = true;
                ComboBox.SelectedValue = Text;
                base.OnDropDownOpened(args);

                // if no match is found in the box, exit out by reverting back
                // to the state before the drop-down was opened
                if (ComboBox.SelectedValue == null)
                {
                    Text = oldText;
                    // This assumes the text box was attached when editing started; opening the
                    // list outside edit mode leaves the editor null here.
                    editor.SelectionStart = oldSelStart;
                    editor.SelectionLength = oldSelLength;
                }
            }
        }

        /// <summary>
        /// Raises the Infragistics.Windows.Editors.XamComboEditor.DropDownClosed routed event.
        /// </summary>
        /// <param name="args">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        protected override void OnDropDownClosed(RoutedEventArgs args)
        {
            if (ComboBox != null)
            {
                ComboBox.IsTextSearchEnabled = false;
            }

            base.OnDropDownClosed(args);
            // Re-enabled only after the base close handling so no completion runs during it.
            AutoCompleteManager.Disabled = false;
        }
    }
}
