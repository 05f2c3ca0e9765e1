using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using SimCentral.Client.Shared.Converters;
using System.Windows.Controls;

namespace SimCentral.Client.ViewModel.Grid
{
    /// <summary>
    /// The view for cell
    /// </summary>
    public class CellView : XamBaseTextEditor
    {
        /// <summary>
        /// Gets and sets the cell view model
        /// </summary>
        public ICellViewModel CellViewModel { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CellView"/> class
        /// Sets values for <see cref="CellViewModel"/>
        /// </summary>
        public CellView(ICellViewModel cellViewModel)
        {
            // Checked first, because every binding and the paste setup below dereference the view
            // model.
            cellViewModel.ThrowIfNullArgument(nameof(cellViewModel), string.Empty);

            CellViewModel = cellViewModel;
            DataContext = cellViewModel;

            // Set the binding for the editor
            SetBindingForValue();

            // With Explicit update, the tooltip binding never writes back to the source. The
            // converter only formats its display.
            SetBinding(ToolTipProperty, new Binding("Tooltip")
            {
                Converter = new GlobalDisplayPrecisionConverter(),
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit
            });

            // Add items to ContextMenu
            ContextMenu = new ContextMenu();
            // The menu is rebuilt on each opening, so the Paste item reflects CanPaste at that
            // moment.
            ContextMenuOpening += CellViewContextMenuOpening;
            if (CellViewModel.IsPasteSupported)
            {
                // Ctrl+V is bound only when paste is supported. OnPreviewKeyDown returns early on
                // Control, so this gesture does not start edit mode.
                InputBindings.Add(new KeyBinding(CellViewModel.PasteCommand, new KeyGesture(Key.V, ModifierKeys.Control))
                {
                    CommandParameter = CellViewModel
                });
            }
        }
        /// <summary>
        /// Set the binding for value for the cell views to formatted.
        /// Formatted value will make use of System Value before display for non precise (decimal) value types.
        /// </summary>
        private void SetBindingForValue()
        {
            // A tooltip containing "SIMSCIID" marks an identifier value, which is bound without a
            // precision converter so it is shown unrounded. A null view model or tooltip falls
            // through to the converter.
            var valueConvertorType = CellViewModel?.Tooltip?.Contains("SIMSCIID", StringComparison.OrdinalIgnoreCase) ?? false ?
                                     null :
                                     new GlobalDisplayPrecisionConverter() { IsOriginalRoundingDisplayValueRequired = true};
            // With Explicit update, edits reach the view model only when the source is updated,
            // for example when editing ends.
            SetBinding(ValueEditor.ValueProperty, new Binding("Value")
            {
                Converter = valueConvertorType,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.Explicit
            });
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
            if (CellViewModel.CanPaste)
            {
                var pasteMenu = new MenuItem
                {
                    Header = CellViewModel.PasteHeader,
                    Command = CellViewModel.PasteCommand,
                    ToolTip = CellViewModel.PasteTooltip,
                    CommandParameter = CellViewModel
                };

                ContextMenu.Items.Add(pasteMenu);
            }
        }

        /// <summary>
        /// OnPreviewKeyDown.  Will end edit mode, if possible.
        /// </summary>
        /// <param name="e">the key event arguments</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Control chords are left to the input bindings such as Ctrl+V, and neither start nor
            // end editing.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                return;
            }
            if (e.Key == Key.Left 
                || e.Key == Key.Right 
                || e.Key == Key.Up 
                || e.Key == Key.Down 
                || e.Key == Key.Tab
                || e.Key == Key.Escape)
            {
                if (AllowEditMode)
                {
                    // Escape cancels the edit and the other navigation keys commit it.
                    // AllowEditMode is cleared so the next printable key re-enters edit mode.
                    EndEditMode(e.Key != Key.Escape, true);
                    AllowEditMode = false;
                }
            }
            else if (!AllowEditMode)
            {
                // Any other key switches the cell into edit mode before the base editor handles
                // the key.
                AllowEditMode = true;
                StartEditMode();
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Clean up event handlers
        /// </summary>
        protected override void CleanUp()
        {
            // The DataContext check makes cleanup run once. A second call does not dispose the
            // view model again.
            if (DataContext != null)
            {
                // Remove items from ContextMenu
                ContextMenuOpening -= CellViewContextMenuOpening;

                BindingOperations.ClearBinding(this, ValueEditor.ValueProperty);
                BindingOperations.ClearBinding(this, ToolTipProperty);

                CellViewModel.Dispose();
                DataContext = null;
            }
        }

        /// <summary>
        /// On edit mode started, remove the value converter.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected override void OnEditModeStarted(EditModeStartedEventArgs args)
        {
            if (!args.Handled)
            {
                // While editing, the converter is removed so the user edits the raw value rather
                // than the rounded display text.
                SetBinding(ValueEditor.ValueProperty, new Binding("Value")
                {
                    Converter = null,
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.Explicit
                });
            }
            base.OnEditModeStarted(args);

            // Apply the edit background resource.
            SetResourceReference(Control.BackgroundProperty, "NgsEditTextBackground");
        }

        /// <summary>
        /// On edit mode ended, set the value converter to have formatted value.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected override void OnEditModeEnded(EditModeEndedEventArgs args)
        {
            if (!args.Handled)
            {
                // Restores the formatting converter, applying the same SIMSCIID rule as the
                // constructor.
                SetBindingForValue();
            }
            base.OnEditModeEnded(args);

            var backgroundProperty = "NgSSelectedBrush";
            if (!CellViewModel.IsRowHighlighted)
            {
                // Unhighlighted rows alternate brushes. Rows 1, 3, 5 and so on get the alternate
                // brush, while row 0 and even rows are transparent.
                backgroundProperty = CellViewModel.Row > 0 && (CellViewModel.Row - 1) % 2 == 0 ? "NgSDataGridAlternateBrush" : "NgsDataGridTransparentBrush";
            }

            SetResourceReference(Control.BackgroundProperty, backgroundProperty);
        }
    }
}
