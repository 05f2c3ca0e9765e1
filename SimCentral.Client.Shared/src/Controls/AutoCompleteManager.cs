using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.Shared.Controls
{
    /// <summary>
    /// Type-ahead for the one text box of the editor being edited: as the user types at the end of
    /// the text, the first item of <see cref="DataProvider"/> that starts with it (ignoring case)
    /// completes the text, the completed part selected, and a list under the box shows every match.
    /// Up and Down move in the list; Enter, Tab or a click takes the item, Escape closes the list,
    /// both raising <see cref="OnDropDownClosed"/>.
    /// </summary>
    public sealed class AutoCompleteManager : IAutoCompleteManager
    {
        private readonly ListBox list = new ListBox { MaxHeight = 200, MinWidth = 100 };
        private readonly Popup popup;
        private TextBox textBox;
        private string lastText = string.Empty;

        private AutoCompleteManager()
        {
            popup = new Popup { Child = list, Placement = PlacementMode.Bottom, StaysOpen = false };
            list.PreviewMouseLeftButtonUp += (s, e) => Accept();
        }

        /// <summary>
        /// The one manager all auto-complete editors share (and the variable references' monitor
        /// imports).
        /// </summary>
        [Export(typeof(IAutoCompleteManager))]
        public static AutoCompleteManager Instance { get; } = new AutoCompleteManager();

        public event EventHandler OnTextChanged;

        public event EventHandler OnDropDownClosed;

        public IEnumerable<string> DataProvider { get; set; }

        /// <summary>
        /// While set, typing is not completed (an editor's own drop-down is open).
        /// </summary>
        public bool Disabled { get; set; }

        /// <summary>
        /// True while the manager itself writes into the text box.
        /// </summary>
        public bool AutoCompleting { get; private set; }

        public void AttachTextBox(TextBox textEditor)
        {
            if (textBox != null)
            {
                DetachTextBox();
            }

            textBox = textEditor;
            if (textBox == null)
            {
                return;
            }

            lastText = textBox.Text ?? string.Empty;
            popup.PlacementTarget = textBox;
            textBox.TextChanged += TextBoxTextChanged;
            textBox.PreviewKeyDown += TextBoxPreviewKeyDown;
        }

        /// <summary>
        /// The items that start with the pattern, ignoring case, in the provider's order.
        /// </summary>
        public IEnumerable<string> GetItems(string textPattern)
        {
            if (DataProvider == null || string.IsNullOrEmpty(textPattern))
            {
                return Enumerable.Empty<string>();
            }

            return DataProvider.Where(item => item != null && item.StartsWith(textPattern, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public void DetachTextBox()
        {
            popup.IsOpen = false;
            if (textBox != null)
            {
                textBox.TextChanged -= TextBoxTextChanged;
                textBox.PreviewKeyDown -= TextBoxPreviewKeyDown;
                popup.PlacementTarget = null;
                textBox = null;
            }
        }

        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            if (AutoCompleting)
            {
                return;
            }

            var text = textBox.Text ?? string.Empty;
            var typedAtEnd = text.Length > lastText.Length && textBox.CaretIndex == text.Length;
            lastText = text;
            OnTextChanged?.Invoke(this, EventArgs.Empty);
            if (Disabled)
            {
                return;
            }

            var matches = GetItems(text).ToList();
            list.ItemsSource = matches;
            popup.IsOpen = matches.Count > 0;
            if (typedAtEnd && matches.Count > 0 && matches[0].Length > text.Length)
            {
                Complete(text, matches[0]);
            }
        }

        private void TextBoxPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!popup.IsOpen)
            {
                return;
            }

            switch (e.Key)
            {
                case Key.Down:
                case Key.Up:
                    var count = list.Items.Count;
                    var index = list.SelectedIndex;
                    list.SelectedIndex = e.Key == Key.Down ? (index + 1) % count : (index <= 0 ? count - 1 : index - 1);
                    list.ScrollIntoView(list.SelectedItem);
                    e.Handled = true;
                    break;
                case Key.Enter:
                case Key.Tab:
                    Accept();
                    e.Handled = e.Key == Key.Enter;
                    break;
                case Key.Escape:
                    Close();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Writes the item after what was typed, keeping the typed characters, and selects the
        /// added part so that typing on replaces it.
        /// </summary>
        private void Complete(string typed, string item)
        {
            AutoCompleting = true;
            try
            {
                textBox.Text = typed + item.Substring(typed.Length);
                textBox.SelectionStart = typed.Length;
                textBox.SelectionLength = item.Length - typed.Length;
                lastText = textBox.Text;
            }
            finally
            {
                AutoCompleting = false;
            }
        }

        private void Accept()
        {
            if (textBox != null && list.SelectedItem is string item)
            {
                AutoCompleting = true;
                try
                {
                    textBox.Text = item;
                    textBox.CaretIndex = item.Length;
                    lastText = item;
                }
                finally
                {
                    AutoCompleting = false;
                }
            }

            Close();
        }

        private void Close()
        {
            popup.IsOpen = false;
            OnDropDownClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
