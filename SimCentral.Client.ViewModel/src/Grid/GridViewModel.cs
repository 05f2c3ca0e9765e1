/*
 * Holds a grid's shared selection state: the single selected value cell, the selected header
 * sequence and the header lists that header cells read and write. Setting SelectedValueCell to a
 * different object clears the highlighted list and moves IsSelected from the old cell to the new
 * one. It then empties the header selection and raises SelectedValueCellChanged, so listeners see
 * the new cell with no headers selected.
 */
using System;
using System.Collections.Generic;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Client.ViewModel.Grid
{
   public class GridViewModel : NotificationObjectMapper, IGridViewModel
   {
      private ICellViewModel selectedValueCell;
      private IEnumerable<IGridHeaderViewModel> selectedItems = Array.Empty<IGridHeaderViewModel>();
      private readonly IGraphicalObject dataModel;

      public GridViewModel(IGraphicalObject dataModel, GridType gridType)
      {
         dataModel.ThrowIfNullArgument("dataModel");
         this.dataModel = dataModel;
         ActionViewModel = new GridActionViewModel(this);
            GridType = gridType;
         // The three header lists start empty and are replaced only inside this class; callers add
         // to and remove from them directly.
         RowHeaderViewModels = new List<IGridHeaderViewModel>(); 
         HighlightedHeaderViewModels = new List<IGridHeaderViewModel>();
         PastingHeaderViewModels = new List<IGridHeaderViewModel>();
      }

      public ICellViewModel SelectedValueCell
      {
         get
         {
            return selectedValueCell;
         }
         set
         {
            // Assigning the same instance again does nothing, so no event fires and existing
            // highlights stay.
            if (!ReferenceEquals(selectedValueCell, value))
            {
               // The list is cleared before the event so that header cells, whose IsHighlighted
               // getters add themselves back, rebuild it for the new cell only.
               HighlightedHeaderViewModels.Clear();
               SetSelectedValueCell(value);
            }
         }
      }

      private void SetSelectedValueCell(ICellViewModel value)
      {
         // Either side may be null. Clearing the selection only deselects the old cell, and a
         // first selection only selects the new one.
         ResetIsSelected(selectedValueCell, value);
         selectedValueCell = value;

         ResetHeaderSelection();

         var handler = SelectedValueCellChanged;
         if (handler != null)
         {
            handler(this, System.EventArgs.Empty);
         }
      }

      private static void ResetIsSelected(ICellViewModel oldSelected, ICellViewModel newSelected)
      {
         if (oldSelected != null)
         {
            oldSelected.IsSelected = false;
         }
         if (newSelected != null)
         {
            newSelected.IsSelected = true;
         }
      }

      public event System.EventHandler SelectedValueCellChanged;

      public virtual void ResetHeaderSelection()
      {
         selectedItems = Array.Empty<IGridHeaderViewModel>();
          OnPropertyChanged("SelectedItems");
      }

      public void SetHeaderSelection(IEnumerable<IGridHeaderViewModel> headerList)
      {
          // Stores the sequence as given and tells bindings that SelectedItems changed.
          selectedItems = headerList;
         OnPropertyChanged("SelectedItems");
      }

      public virtual IEnumerable<IGridHeaderViewModel> SelectedItems
      {
         get { return selectedItems; }
      }

      public List<IGridHeaderViewModel> RowHeaderViewModels { get; private set; }

      public IList<IGridHeaderViewModel> HighlightedHeaderViewModels { get; private set; }

      public IGridActionViewModel ActionViewModel { get; set; }

      public IGraphicalObject DataModel { get { return dataModel; } }

      public GridType GridType { get; }

      public int SelectedPropertyNumber { get; set; }

      public IList<IGridHeaderViewModel> PastingHeaderViewModels { get; private set; }
      
      public string SelectedComponentsForPlot { get; set; }
   }
}
