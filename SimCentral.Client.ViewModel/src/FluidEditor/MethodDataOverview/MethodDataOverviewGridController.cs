using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.FluidEditor.Cells;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Grid;
using CellView = SimCentral.Client.ViewModel.Grid.CellView;

namespace SimCentral.Client.ViewModel.FluidEditor.MethodDataOverview
{
    using Grid = System.Windows.Controls.Grid;

    /// <summary>
    /// Method data overview grid controller
    /// </summary>
    public abstract class MethodDataOverviewGridController : BaseGridController, IMethodDataOverviewGridController
    {
        #region Fields
        /// <summary>
        /// The method data tab view model
        /// </summary>
        protected readonly IMethodDataTabViewModel MethodDataTabViewModel;
        #endregion
        #region Public Methods

        /// <summary>
        /// Populates the overview grid.
        /// </summary>
        public abstract void PopulateOverviewGrid();

        /// <summary>
        /// Adds the new fluid component.
        /// </summary>
        /// <param name="fluidComponent">The fluid component.</param>
        public abstract void AddNewFluidComponent(IFluidComponent fluidComponent);

        #endregion
        #region Events

        /// <summary>
        /// The overview grid cell click event
        /// </summary>
        public event EventHandler<MethodDataOverviewGridCellEventArgs> OverviewGridCellClicked;

        /// <summary>
        /// Gets the tool tip.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        /// <param name="cellValue">The cell value.</param>
        /// <returns>The tooltip value</returns>
        public abstract string GetTooltip(int rowIndex, int columnIndex, string cellValue);
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MethodDataOverviewGridController"/> class.
        /// </summary>
        /// <param name="methodDataOverviewGrid">The method data overview grid.</param>
        /// <param name="methodDataTabViewModel">The method data tab view model.</param>
        /// <param name="resources">The resources.</param>
        protected MethodDataOverviewGridController(Grid methodDataOverviewGrid, IMethodDataTabViewModel methodDataTabViewModel, IDictionary resources)
            : base(methodDataOverviewGrid, resources)
        {
            methodDataTabViewModel.ThrowIfNullArgument(nameof(methodDataTabViewModel), string.Empty);
            MethodDataTabViewModel = methodDataTabViewModel;

            // The base call is explicit so the override below, which unsubscribes cell events, is
            // not run while this object is still being constructed.
            base.ClearChildren();
        }

        /// <summary>
        /// Removes the fluid component.
        /// </summary>
        /// <param name="fluidComponent">The fluid component.</param>
        public virtual void RemoveFluidComponent(IFluidComponent fluidComponent)
        {
            // The name is read from the component in both passes, so a null component has to be
            // stopped here.
            fluidComponent.ThrowIfNullArgument(nameof(fluidComponent), string.Empty);

            // Columns are handled before rows; each pass looks up its own header by name, so
            // either pass can run without the other.
            RearrangeGridForRemovedColumn(fluidComponent);

            RearrangeGridForRemovedRow(fluidComponent);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Rearranges the grid for removed column.
        /// </summary>
        /// <param name="fluidComponent">The fluid component.</param>
        private void RearrangeGridForRemovedColumn(IFluidComponent fluidComponent)
        {
            var columnHeader = GetColumnHeader(fluidComponent.Name);
            if (columnHeader != null)
            {
                var columnHeaderViewModel = (HeaderViewModel)columnHeader.DataContext;
                // The header lookup is matched again by exact, case-sensitive name, so a near
                // match is never removed.
                if (columnHeaderViewModel.Value.Equals(fluidComponent.Name, StringComparison.Ordinal))
                {
                    DataGrid.Children.Remove(columnHeader);
                    // Only the cells of the removed column go; the cells to its right are shifted
                    // one column left next.
                    RemoveColumnCellViews(columnHeaderViewModel.Column);
                    // Renumbering starts one past the removed column, while the column definitions
                    // still hold the old count, so the last old column is included in the loop.
                    UpdateColumnNumberForRemainingChildren(columnHeaderViewModel.Column + 1);
                    // The last definition is dropped after the shift, never the removed one,
                    // because every remaining child has already moved one column left.
                    DataGrid.ColumnDefinitions.RemoveAt(GetColumnDefinitionsCount() - 1);
                }
            }
        }

        /// <summary>
        /// Removes the column cell views.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        private void RemoveColumnCellViews(int columnIndex)
        {
            foreach (var childView in GetGridCellViewsForColumn(columnIndex))
            {
                DataGrid.Children.Remove(childView);
            }
        }

        /// <summary>
        /// Updates the column number for remaining children.
        /// </summary>
        /// <param name="startIndex">The start index.</param>
        private void UpdateColumnNumberForRemainingChildren(int startIndex)
        {
            // The bound is read again on each pass, but nothing in the loop changes it, so it
            // stays at the old column count.
            for (var columnIndex = startIndex; columnIndex < GetColumnDefinitionsCount(); columnIndex++)
            {
                // update the column number of column header
                DecrementHeaderColumnNumber(GetGridColumnHeaderForSelectedCell(columnIndex));

                // get the cell views of the specified column
                var cellViews = GetGridCellViewsForColumn(columnIndex).ToList();
                if (cellViews.Count > 0)
                {
                    // update the column number for all the cell views
                    UpdateColumnNumberForCellViews(cellViews);
                }
            }
        }

        /// <summary>
        /// Updates the column number for cell views.
        /// </summary>
        /// <param name="columnChildren">The column children.</param>
        private static void UpdateColumnNumberForCellViews(IEnumerable<FrameworkElement> columnChildren)
        {
            foreach (var frameworkElement in columnChildren)
            {
                DecrementIconCellColumnNumber(frameworkElement);
            }
        }

        /// <summary>
        /// Decrements the header column number.
        /// </summary>
        /// <param name="columnHeaderView">The column header view.</param>
        internal static void DecrementHeaderColumnNumber(HeaderCellView columnHeaderView)
        {
            // A null view or a header without a view model is skipped, not an error.
            var headerViewModel = (HeaderViewModel)columnHeaderView?.DataContext;
            if (headerViewModel != null)
            {
                headerViewModel.DecrementColumnNumber();
                headerViewModel.SetAutomationDetails();
                var columnIndex = Grid.GetColumn(columnHeaderView);
                // The grid column is never moved below zero, even when the view model number is
                // decremented.
                if (columnIndex > 0)
                {
                    Grid.SetColumn(columnHeaderView, columnIndex - 1);
                }
            }
        }

        /// <summary>
        /// Decrements the icon cell column number.
        /// </summary>
        /// <param name="frameworkElement">The framework element.</param>
        internal static void DecrementIconCellColumnNumber(FrameworkElement frameworkElement)
        {
            // Children that are not cell views, or have no view model, are skipped, so mixed
            // children are allowed.
            var cellView = frameworkElement as CellView;
            var cellViewModel = (CellViewModel)cellView?.DataContext;
            if (cellViewModel != null)
            {
                cellViewModel.DecrementColumnNumber();
                cellViewModel.SetAutomationDetails();
                if (Grid.GetColumn(cellView) > 0)
                {
                    Grid.SetColumn(cellView, Grid.GetColumn(cellView) - 1);
                }
            }
        }

        /// <summary>
        /// Rearranges the grid for removed row.
        /// </summary>
        /// <param name="fluidComponent">The fluid component.</param>
        private void RearrangeGridForRemovedRow(IFluidComponent fluidComponent)
        {
            var rowHeader = GetRowHeader(fluidComponent.Name);
            if (rowHeader != null)
            {
                var rowHeaderViewModel = (HeaderViewModel)rowHeader.DataContext;
                // Exact, case-sensitive match, as for the column header.
                if (rowHeaderViewModel.Value.Equals(fluidComponent.Name, StringComparison.Ordinal))
                {
                    DataGrid.Children.Remove(rowHeader);
                    RemoveRowCellViews(rowHeaderViewModel.Row);
                    // Later rows move up one, and their shading is recalculated so that alternate
                    // row striping stays continuous.
                    UpdateRowNumberAndBgColorForRemainingChildren(rowHeaderViewModel.Row + 1);
                    // The last row definition is dropped only after every later child has moved
                    // up.
                    DataGrid.RowDefinitions.RemoveAt(GetRowDefinitionsCount() - 1);
                }
            }
        }

        /// <summary>
        /// Updates the row number and background color for remaining children.
        /// </summary>
        /// <param name="startIndex">The start index.</param>
        private void UpdateRowNumberAndBgColorForRemainingChildren(int startIndex)
        {
            for (var rowIndex = startIndex; rowIndex < GetRowDefinitionsCount(); rowIndex++)
            {
                // This assumes each remaining row has a header; the row lookup below would fail on
                // a null.
                var rowHeaderView = GetGridRowHeaderForSelectedCell(rowIndex);

                // update the row number of row header
                DecrementHeaderRowNumber(rowHeaderView);

                // determine the cell background color
                var cellBackground = ((Grid.GetRow(rowHeaderView) - 1) % 2) == 0 ? "NgSDataGridAlternateBrush" : "NgsDataGridTransparentBrush";
                rowHeaderView.SetResourceReference(Control.BackgroundProperty, cellBackground);

                // get the cell views of the specified row
                var cellViews = GetGridCellViewsForRow(rowIndex).ToList();
                if (cellViews.Count > 0)
                {
                    // update the row number and background for all the cell views
                    UpdateRowNumberForCellViews(cellViews);
                }
            }
        }

        /// <summary>
        /// Decrements the header row number.
        /// </summary>
        /// <param name="headerCellView">The header cell view.</param>
        internal static void DecrementHeaderRowNumber(HeaderCellView headerCellView)
        {
            var headerViewModel = (HeaderViewModel)headerCellView?.DataContext;
            if (headerViewModel != null)
            {
                headerViewModel.DecrementRowNumber();
                headerViewModel.SetAutomationDetails();
                if (Grid.GetRow(headerCellView) > 0)
                {
                    Grid.SetRow(headerCellView, Grid.GetRow(headerCellView) - 1);
                }
            }
        }

        /// <summary>
        /// Clear all children
        /// </summary>
        public override void ClearChildren()
        {
            // Handlers are detached before the base clears the children, so removed cells keep no
            // link to this controller.
            UnsubscribeCellViewEvents();

            base.ClearChildren();
        }

        /// <summary>
        /// Populates the row and column definitions.
        /// </summary>
        /// <param name="rowCounter">The row counter.</param>
        protected void PopulateRowAndColumnDefinitions(int rowCounter = 1)
        {
            // A row counter of 0 means the header column and header row; any other value gives a
            // data column and row.
            var columnWidth = rowCounter == 0 ? DefaultHeaderColumnWidth : DefaultCellWidth;

            AddColumnWithFixedWidth(columnWidth);
            AddRow(rowCounter == 0);
        }

        /// <summary>
        /// Adds the cell.
        /// </summary>
        /// <param name="displayRowNumber">The display row number.</param>
        /// <param name="displayColumnNumber">The display column number.</param>
        /// <param name="dataRowNumber">The data row number.</param>
        /// <param name="dataColumnNumber">The data column number.</param>
        /// <param name="overviewData">The two dimensional array of binary interaction overviews.</param>
        protected void AddIconCell(int displayRowNumber, int displayColumnNumber, int dataRowNumber, int dataColumnNumber, BinaryInteractionOverview[,] overviewData)
        {
            // The data indices can differ from the display indices; the caller maps between them.
            var cellValue = GetCellValue(dataRowNumber, dataColumnNumber, overviewData);

            // create a new cell and add to grid if the value is not null
            if (cellValue != null)
            {
                var newCell = AddCell(displayRowNumber, displayColumnNumber, cellValue, (Style)ResourceDictionary["XamEditorCellStyle"], StringResources.MethodDataGrid, null, false);
                // Focus is used as the click signal, so each added cell must be unsubscribed in
                // ClearChildren.
                newCell.GotFocus += CellViewGotFocus;
                DataGrid.Children.Add(newCell);
            }
        }

        /// <summary>
        /// Gets the cell value.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        /// <param name="overviewData">The two dimensional array of binary interaction overviews.</param>
        /// <returns>A new cell data</returns>
        internal ICellData GetCellValue(int rowIndex, int columnIndex, BinaryInteractionOverview[,] overviewData)
        {
            // Indices outside the array, or a null array, give null and the caller adds no cell.
            // Negative indices are not checked here.
            if (overviewData != null && rowIndex < overviewData.GetLength(0) && columnIndex < overviewData.GetLength(1))
            {
                var cellValue = overviewData[rowIndex, columnIndex].ToDescription();
                // Cells marked InvalidData get no tooltip.
                var tooltip = cellValue.Equals("InvalidData", StringComparison.Ordinal) ? null : GetTooltip(rowIndex, columnIndex, cellValue);
                // Only the first letter of the description is shown in the cell. This assumes the
                // description is never empty.
                return new CellData(cellValue.Substring(0, 1), tooltip);
            }

            return null;
        }

        /// <summary>
        /// Handles the click event on a data cell.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        protected void CellViewGotFocus(object sender, RoutedEventArgs e)
        {
            // view model uses IsInEditMode property; view automation does not support IsInEditMode; so "OnFocus" event is used
            var cellView = (CellView)sender;
            // Edit mode is left at once, so a focused overview cell behaves as a click and cannot
            // be edited.
            cellView.IsInEditMode = false;
            var cellViewModel = (CellViewModel)cellView.DataContext;

            // Cells whose text is "I" do not highlight or raise the event; this matches the first
            // letter of an InvalidData cell.
            if (!cellViewModel.Value.Equals("I", StringComparison.Ordinal))
            {
                HighlightCurrentSelections(cellViewModel, out var rowHeader, out var columnHeader);
                RaiseOverviewGridCellClicked(rowHeader, columnHeader, cellViewModel);
            }
        }

        /// <summary>
        /// Highlights the current selections.
        /// </summary>
        /// <param name="cellViewModel">The cell view model.</param>
        /// <param name="rowHeader">The row header.</param>
        /// <param name="columnHeader">The column header.</param>
        private void HighlightCurrentSelections(CellViewModel cellViewModel, out string rowHeader, out string columnHeader)
        {
            // get the grid cell view of the current selection
            HandleCellSelection(cellViewModel, out var currentRowIndex, out var currentColumnIndex);

            // update column header selection
            columnHeader = HandleColumnHeaderSelection(currentColumnIndex);

            // update row header selection
            rowHeader = HandleRowHeaderSelection(out rowHeader, currentRowIndex);

            // assign the current selection
            AssignCurrentSelectedRowColumnIndex(currentColumnIndex, currentRowIndex);
        }

        /// <summary>
        /// Raises the overview grid cell clicked.
        /// </summary>
        /// <param name="rowHeader">The row header.</param>
        /// <param name="columnHeader">The column header.</param>
        /// <param name="cellViewModel">The cell view model.</param>
        private void RaiseOverviewGridCellClicked(string rowHeader, string columnHeader, CellViewModel cellViewModel)
        {
            // The event carries the header names and the cell's display letter and tooltip, not
            // grid indices.
            OverviewGridCellClicked?.Invoke(this, new MethodDataOverviewGridCellEventArgs(rowHeader, columnHeader, cellViewModel.Value, cellViewModel.Tooltip));
        }

        /// <summary>
        /// Unsubscribes cell view events for the data cells.
        /// </summary>
        private void UnsubscribeCellViewEvents()
        {
            foreach (var child in DataGrid.Children)
            {
                if (child is CellView cellView)
                {
                    cellView.GotFocus -= CellViewGotFocus;
                }
            }
        }
        #endregion
    }
}
