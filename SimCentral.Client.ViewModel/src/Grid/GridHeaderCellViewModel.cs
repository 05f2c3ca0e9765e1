/*
 * Presents one header cell of a grid and ties it to the shared IGridViewModel, which owns the
 * selected value cell, the header selection and the copy and paste commands. The constructor
 * subscribes to SelectedValueCellChanged so that each selection change raises IsHighlighted, and
 * Dispose unsubscribes. Reading IsHighlighted or IsSelected can change the grid: the getters may
 * add this header to the grid's highlighted list or extend its header selection. Copy and paste
 * availability combines the flags fixed at construction with the grid's current command state.
 */
using System.Linq;
using System.Windows.Input;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.ViewModel.Grid
{
   public class GridHeaderCellViewModel : GridCellViewModel, IGridHeaderViewModel, IReorderServiceCollectionItem

   {
      protected readonly IGridItem tableItem;
      private readonly bool isCopySupported;
      private readonly bool isPasteSupported;

      protected GridHeaderCellViewModel(IGridViewModel gridViewModel, IGridItem gridItem, bool isCopySupported, bool isPasteSupported)
         : base(gridViewModel, true)
      {
         this.gridViewModel = gridViewModel;
         tableItem = gridItem;
         this.isCopySupported = isCopySupported;
         this.isPasteSupported = isPasteSupported;
         this.gridViewModel.SelectedValueCellChanged += GridViewModelSelectedValueCellChanged;
      }

      private void GridViewModelSelectedValueCellChanged(object sender, System.EventArgs e)
      {
         OnPropertyChanged("IsHighlighted");
      }

      public override void Dispose()
      {
         gridViewModel.SelectedValueCellChanged -= GridViewModelSelectedValueCellChanged;
         base.Dispose();
      }

      public override bool IsHighlighted
      {
         get
         {
            if (gridViewModel.SelectedValueCell == null)
            {
               return false;
            }

            // A header is highlighted when it shares a row or a column with the selected value
            // cell. For example, a header at row 3 lights up for any selected cell in row 3.
            var rowIsHighlight = Column == gridViewModel.SelectedValueCell.Column;
            var columnIsHighlight = Row == gridViewModel.SelectedValueCell.Row;
            var isHighlighted = rowIsHighlight || columnIsHighlight;
            // Each highlighted header adds itself to the grid's list once, matched by row and
            // column. The grid clears that list before each selection change, so the list is
            // rebuilt as these getters are read.
            var absentFromList = !gridViewModel.HighlightedHeaderViewModels
                                                    .Any(a => a.Row == Row && a.Column == Column);
            if(isHighlighted && absentFromList)
            {
                  gridViewModel.HighlightedHeaderViewModels.Add(this);
            }
            return isHighlighted;
         }
      }

      public override bool IsSelected
      {
         get
         {
            // A row header (row above 0 and listed in RowHeaderViewModels) joins the header
            // selection when a selected header already lies in its row. SetHeaderSelection raises
            // a SelectedItems change, and the result is then read from the updated selection.
            if (!gridViewModel.SelectedItems.Contains(this) && Row > 0 &&
               gridViewModel.SelectedItems.Any(a => a.Row.Equals(row)) &&
               gridViewModel.RowHeaderViewModels.Contains(this))
            {
               gridViewModel.SetHeaderSelection(gridViewModel.SelectedItems.Append(this));
            }
            return gridViewModel.SelectedItems.Contains(this);
         }
         set
         {
            // Selection is set only through the grid's header selection, so assigning this
            // property always throws.
            throw new System.InvalidOperationException();
         }
      }

      public ISequencible SequenceIdObject { get; set; }

      /// <summary>
      /// SequenceIdObject must be assigned before SequenceId is read or written, because both
      /// accessors go straight through to it.
      /// </summary>
      public int SequenceId
      {
         get
         {
            return SequenceIdObject.SequenceId;
         }
         set
         {
            SequenceIdObject.SequenceId = value;
         }
      }

      public virtual string Name { get; set; }

      public IGridItem TableItem
      {
         get
         {
            return tableItem;
         }
      }

      public virtual bool CanEdit
      {
         get { return false; }
      }

      public virtual bool CanDelete { get; set; }

      public virtual bool CanCopy
      {
         get { return isCopySupported && (gridViewModel.ActionViewModel.CopyCommand.CanExecute(null)); }
      }

      public override bool CanPaste
      {
         get { return isPasteSupported && (gridViewModel.ActionViewModel.PasteCommand.CanExecute(null)); }
      }

      public ICommand CopyCommand
      {
         get
         {
            return gridViewModel.ActionViewModel.CopyCommand;
         }
      }

      public string CopyTooltip
      {
         get
         {
            return gridViewModel.ActionViewModel.CopyTooltip;
         }
      }

      public string CopyHeader
      {
         get
         {
            return gridViewModel.ActionViewModel.CopyHeader;
         }
      }

      public bool IsCopySupported
      {
         get { return isCopySupported; }
      }

      public override bool IsPasteSupported
      {
         get { return isPasteSupported; }
         
      }

      private readonly IGridViewModel gridViewModel;
   }
}
