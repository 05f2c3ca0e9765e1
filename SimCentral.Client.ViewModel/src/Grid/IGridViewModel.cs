/*
 * Declares a grid's contract: the graphical object and grid type it shows, its row headers, a copy
 * and paste action view model, header selection, highlighted and pasting header lists, and the
 * selected value cell.
 */
namespace SimCentral.Client.ViewModel.Grid
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;
    using SimCentral.Client.DataServices.Interfaces;
    public interface IGridViewModel : INotifyPropertyChanged
    {

        IGridActionViewModel ActionViewModel { get; set; }

        IGraphicalObject DataModel { get; }

        GridType GridType { get; }

        IList<IGridHeaderViewModel> HighlightedHeaderViewModels { get; }

        IList<IGridHeaderViewModel> PastingHeaderViewModels { get; }

        void ResetHeaderSelection();

        List<IGridHeaderViewModel> RowHeaderViewModels { get; }

        string SelectedComponentsForPlot { get; set; }

        IEnumerable<IGridHeaderViewModel> SelectedItems { get; }

        int SelectedPropertyNumber { get; set; }

        /// <summary>
        /// SelectedValueCell can be set from outside, and SelectedValueCellChanged is a plain event
        /// apart from PropertyChanged, so listeners can follow the selected cell without filtering
        /// property names.
        /// </summary>
        ICellViewModel SelectedValueCell { get; set; }

        void SetHeaderSelection(IEnumerable<IGridHeaderViewModel> headerList);

        event EventHandler SelectedValueCellChanged;
    }
}
