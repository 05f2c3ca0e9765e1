/*
 * Read-only text editor that shows a header view model's Value through a one-way binding and
 * offers copy and paste. Keyboard shortcuts are bound once at construction from the support flags.
 * The context menu is rebuilt on each opening from the current CanCopy and CanPaste values, so
 * menu entries follow command state while the shortcuts stay bound.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Infragistics.Windows.Editors;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Client.ViewModel.Grid
{
   public class HeaderCellView : XamBaseTextEditor
   {
      private readonly IGridHeaderViewModel cellViewModel;

      public HeaderCellView(IGridHeaderViewModel cellViewModel)
      {
         cellViewModel.ThrowIfNullArgument("cellViewModel");
         DataContext = cellViewModel;
         this.cellViewModel = cellViewModel;
         IsReadOnly = true;
         SetBinding(ValueProperty, new Binding("Value"){Mode = BindingMode.OneWay});
         ContextMenu = new ContextMenu();

         SetupShortcutKeyBindings();
         ContextMenuOpening += HeaderCellViewContextMenuOpening;

      }

      private void SetupShortcutKeyBindings()
      {
         if (cellViewModel.IsCopySupported)
         {
            InputBindings.Add(new KeyBinding(cellViewModel.CopyCommand, new KeyGesture(Key.C, ModifierKeys.Control)));
         }

         if (cellViewModel.IsPasteSupported)
         {
            // Paste passes the header view model as its command parameter, both here and in the
            // menu, while copy is sent without a parameter.
            InputBindings.Add(new KeyBinding(cellViewModel.PasteCommand, new KeyGesture(Key.V, ModifierKeys.Control))
            {
               CommandParameter = cellViewModel
            });
         }
      }

      internal void HeaderCellViewContextMenuOpening(object sender, ContextMenuEventArgs e)
      {
         // Clearing first keeps items from piling up across openings; if neither item applies, the
         // menu opens empty.
         ContextMenu.Items.Clear();
         AppendCopyContextMenu();
         AppendPasteContextMenu();
      }

      private void AppendCopyContextMenu()
      {
         if (cellViewModel.CanCopy)
         {
            var menu = new MenuItem
                          {
                             Header = cellViewModel.CopyHeader,
                             Command = cellViewModel.CopyCommand,
                             ToolTip = (cellViewModel.CopyTooltip)
                          };
            ContextMenu.Items.Add(menu);
         }
      }

      private void AppendPasteContextMenu()
      {
         if (cellViewModel.CanPaste)
         {
            var menu = new MenuItem
                          {
                             Header = cellViewModel.PasteHeader,
                             Command = cellViewModel.PasteCommand,
                             ToolTip = (cellViewModel.PasteTooltip), 
                             CommandParameter = cellViewModel
                          };
            ContextMenu.Items.Add(menu);
         }
      }

      protected override bool CanEdit()
      {
         // Ties edit permission to the view model. For GridHeaderCellViewModel this is false
         // unless a subclass overrides CanEdit, so edit mode is cancelled even on double-click.
         return cellViewModel.CanEdit;
      }

      protected override void CleanUp()
      {
         // The DataContext check means repeat Dispose calls do nothing after the first, since
         // DataContext is then null.
         if (DataContext != null)
         {
            ContextMenuOpening -= HeaderCellViewContextMenuOpening;
            BindingOperations.ClearBinding(this, ValueProperty);
            DataContext = null;
         }
      }
   }
}
