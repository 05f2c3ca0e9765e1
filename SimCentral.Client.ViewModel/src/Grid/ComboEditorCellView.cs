using Infragistics.Windows.Editors;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.ViewModel.FluidEditor.Cells;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace SimCentral.Client.ViewModel.Grid
{
    /// <summary>
    /// The view for cell
    /// </summary>
    public class ComboEditorCellView : XamComboEditor
    {
        public ComboEditorCellViewModel DropDownViewModel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComboEditorCellView"/> class
        /// Sets values for <see cref="DropDownViewModel"/>
        /// </summary>
        public ComboEditorCellView(ComboEditorCellViewModel cellViewModel)
        {
            cellViewModel.ThrowIfNullArgument(nameof(cellViewModel), string.Empty);
            DropDownViewModel = cellViewModel;

            DataContext = DropDownViewModel;
            // Binds the displayed text, not the selected item, so SelectedValue must match an
            // item's text. Each change is pushed immediately.
            SetBinding(ValueEditor.TextProperty, new Binding("SelectedValue")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

            // Add items to ContextMenu
            ContextMenu = new ContextMenu();
            ContextMenuOpening += CellViewContextMenuOpening;
            // Ctrl+V is bound only when the view model supports paste, and the menu item further
            // depends on CanPaste when opened.
            if (DropDownViewModel.IsPasteSupported)
            {
                InputBindings.Add(new KeyBinding(DropDownViewModel.PasteCommand, new KeyGesture(Key.V, ModifierKeys.Control))
                {
                    CommandParameter = DropDownViewModel
                });
            }
        }

        /// <summary>
        /// Event Handler For Context Menu Opening Event
        /// </summary>
        /// <param name="sender">Event Sender</param>
        /// <param name="e">Context Menu Event Arguments.</param>
        internal void CellViewContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            ContextMenu.Items.Clear();
            AppendPasteContextMenu();
        }

        private void AppendPasteContextMenu()
        {
            if (DropDownViewModel.CanPaste)
            {
                var pasteMenu = new MenuItem
                {
                    Header = DropDownViewModel.PasteHeader,
                    Command = DropDownViewModel.PasteCommand,
                    ToolTip = DropDownViewModel.PasteTooltip,
                    CommandParameter = DropDownViewModel
                };

                ContextMenu.Items.Add(pasteMenu);
            }
        }

        /// <summary>
        /// The base handler is deliberately not called. Focusing first lets the paste command's
        /// CanExecute evaluate against this cell.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            // We need to set focus to cell so that context menu should be enabled.
            Keyboard.Focus(this);
        }

        /// <summary>
        /// Only unhooks the menu and clears DataContext. Unlike the other cell views, the view
        /// model is not disposed here.
        /// </summary>
        public void CleanUp()
        {
            if (DataContext != null)
            {
                // Remove items from ContextMenu
                ContextMenuOpening -= CellViewContextMenuOpening;

                DataContext = null;
            }
        }
    }
}
