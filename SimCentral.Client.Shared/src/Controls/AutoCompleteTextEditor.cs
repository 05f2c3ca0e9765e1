using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Automation;

using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using Ixvoto.Utilities.View;



namespace SimCentral.Client.Shared.Controls
{
    /// <summary>
    /// AutoCompleteTextEditor is an extension of XamTextEditor which provides an
    /// addditional AutoCompleteManager to the TextBox inside the element.
    /// </summary>
    /// <remarks>
    /// Some of these changes cannot be made xaml, hence the custom Control.
    /// </remarks>
    public class AutoCompleteTextEditor : XamTextEditor
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable<string>), typeof(AutoCompleteTextEditor), new UIPropertyMetadata(null));

        public IEnumerable<string> ItemsSource
        {
            get { return (IEnumerable<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Every editor goes through the same AutoCompleteManager.Instance, so attach and detach
        /// must stay paired with edit mode.
        /// </summary>
        private static AutoCompleteManager AutoCompleteManager
        {
            get { return AutoCompleteManager.Instance; }
        }

        protected override void OnEditModeStarted(EditModeStartedEventArgs args)
        {
            base.OnEditModeStarted(args);

            // Initialize the AutoCompleteManager by attaching
            // the first TextBox found inside this editor.
            foreach (var item in VisualTreeHelperUtilities.FindVisualChildren<TextBox>(this))
            {
                AutoCompleteManager.AttachTextBox(item);
                AutoCompleteManager.OnDropDownClosed += OnAutoCompleteManagerDropDownClosed;
                // Only the first TextBox found is attached; if none is found, nothing is attached
                // and no handler is subscribed.
                break;
            }
        }

        /// <summary>
        /// Closing the suggestion list ends edit mode, which runs OnEditModeEnded and detaches the
        /// TextBox.
        /// </summary>
        private void OnAutoCompleteManagerDropDownClosed(object sender, EventArgs e)
        {
            this.IsInEditMode = false;
        }

        protected override void OnEditModeEnded(EditModeEndedEventArgs args)
        {
            // Detach the TextBox from the AutoCompleteManager
            // as we have exited edit mode.
            base.OnEditModeEnded(args);
            // Without detaching and unsubscribing, the shared manager would keep this TextBox, and
            // closing another editor's list would end this editor's edit mode.
            AutoCompleteManager.DetachTextBox();
            AutoCompleteManager.OnDropDownClosed -= OnAutoCompleteManagerDropDownClosed; // Just cleanup
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Key names are "A" to "Z" for letters but "D1", "Space" or "Back" for other keys, so
            // the length check below passes only for letter keys.
            var key = e.Key.ToString();

            // If we have an ItemsSource that has been provided
            // and our key is a single character, 
            // we'll update our AutoCompleteManager's DataProvider with
            // this fresh copy.
            if (ItemsSource != null && 
                !String.IsNullOrWhiteSpace(key) && 
                key.Length == 1)
            {
                    // Set again on each letter so the shared manager offers this editor's current
                    // list, not one left by another editor.
                    AutoCompleteManager.DataProvider = ItemsSource;
            }
        }
    }
}
