/*
 * Builds a WPF Grid of header and value cells for a fluid editor and keeps header and cell
 * selection in sync with the IGridViewModel taken from the grid's DataContext. Callers first add
 * row and column definitions, then create header and cell views, which are found again by linear
 * scans of DataGrid.Children, matching on view-model Row/Column, on Grid attached row/column, or
 * on text. Header views get mouse and focus handlers that turn clicks, shift-clicks, drags and
 * keyboard focus into header selections. ClearChildren undoes all of this, and
 * PreviousSelectedRowIndex/ColumnIndex keep the last highlighted cell's position.
 */
namespace SimCentral.Client.ViewModel.FluidEditor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Infragistics.Windows.Editors;
    using Ixvoto.Utilities.Utilities;
    using ViewModel.FluidEditor.Cells;
    using ViewModel.FluidEditor.Interfaces;
    using ViewModel.Grid;

    public class BaseGridController
    {
        internal readonly Grid DataGrid;
        protected readonly IDictionary ResourceDictionary;
        /// <summary>
        /// Obtained by casting the grid's DataContext in the constructor, so the DataContext must
        /// already be set and be an IGridViewModel when the controller is created; it is not
        /// re-read if the DataContext changes later.
        /// </summary>
        protected readonly IGridViewModel GridViewModel;
        protected int DefaultCellWidth = 25;
        protected int DefaultHeaderColumnWidth = 85;
        private const int DefaultCellHeight = 21;
        private const int DefaultHeaderRowHeight = 80;
        /// <summary>
        /// Written only by AssignCurrentSelectedRowColumnIndex, which HighlightCurrentSelections
        /// calls after each cell highlight, so these hold the row and column of the most recently
        /// highlighted cell.
        /// </summary>
        internal int PreviousSelectedColumnIndex;
        internal int PreviousSelectedRowIndex;

        public BaseGridController(
            Grid dataGrid,
            IDictionary resources)
        {
            dataGrid.ThrowIfNullArgument(nameof(dataGrid));
            resources.ThrowIfNullArgument(nameof(resources));

            DataGrid = dataGrid;
            ResourceDictionary = resources;
            // A direct cast throws InvalidCastException if the DataContext is some other type, so
            // a grid with the wrong DataContext fails here rather than on first use.
            GridViewModel = (IGridViewModel)dataGrid.DataContext;
        }

        internal void AddRow(bool isHeaderRow = false)
        {
            // Header rows are 80 pixels tall and all other rows are 21, so the first row the
            // caller adds with isHeaderRow set holds the column headers.
            DataGrid.RowDefinitions.Add(value: new RowDefinition
            {
                Height = new GridLength(pixels: isHeaderRow ? DefaultHeaderRowHeight : DefaultCellHeight)
            });
        }

        internal void AddColumn(int width)
        {
            // With GridUnitType.Auto the column sizes to its content, so the width argument does
            // not pin the column's size the way AddColumnWithFixedWidth does.
            DataGrid.ColumnDefinitions.Add(value: new ColumnDefinition
            {
                Width = new GridLength(value: width, type: GridUnitType.Auto)
            });
        }

        internal void AddRelativeSizeColumn(int size)
        {
            // Star sizing shares the space left over after fixed and auto columns in proportion to
            // size: two columns added with 1 and 2 get one third and two thirds of it.
            DataGrid.ColumnDefinitions.Add(value: new ColumnDefinition
            {
                Width = new GridLength(value: size, type: GridUnitType.Star)
            });
        }

        internal void AddColumnWithFixedWidth(int width)
        {
            DataGrid.ColumnDefinitions.Add(value: new ColumnDefinition
            {
                Width = new GridLength(pixels: width)
            });
        }

        internal HeaderCellView AddHeaderCell(
            int rowIndex,
            int columnIndex,
            ICellData cellData,
            Style style,
            string gridName,
            bool isCopySupported = false,
            bool isPasteSupported = false)
        {
            // Row 0 holds column headers and column 0 holds row headers; the same view model type
            // serves both, and Row/Column decide which kind it is in every lookup below.
            var cellViewModel = new HeaderViewModel(
                rowNumber: rowIndex,
                columnNumber: columnIndex,
                cellData: cellData,
                gridName: gridName,
                gridViewModel: GridViewModel,
                isCopySupported: isCopySupported,
                isPasteSupported: isPasteSupported);

            var gridHeaderCell = new HeaderCellView(cellViewModel: cellViewModel)
            {
                Style = style
            };
            // Margin, font weight and a transparent background are set locally after the style, so
            // these local values take precedence over the style's setters for the same properties.
            gridHeaderCell.Margin = new Thickness();
            gridHeaderCell.FontWeight = FontWeights.Normal;
            gridHeaderCell.Background = new System.Windows.Media.SolidColorBrush(color: System.Windows.Media.Colors.Transparent);
            // Every header view gets the three selection handlers here; ClearChildren later
            // removes them through UnsubscribeEvents.
            SubscribeHeaderEvents(header: gridHeaderCell);

            // Only row headers are collected in RowHeaderViewModels; the column headers in row 0
            // are left out, and ClearChildren empties the list again.
            if (rowIndex > 0)
            {
                GridViewModel.RowHeaderViewModels.Add(item: cellViewModel);
            }

            DataGrid.Children.Add(element: gridHeaderCell);
            // The view is looked up after being added, which returns the first HeaderCellView in
            // Children whose view model has this Row and Column.
            var headerCellViewForRowAndColumn = GetHeaderCellViewForRowAndColumn(
                rowIndex: rowIndex,
                columnIndex: columnIndex);

            // SetResourceReference binds to the named resource dynamically, so a later change to
            // that resource recolors the header without rebuilding the grid.
            headerCellViewForRowAndColumn.SetResourceReference(dp: Control.ForegroundProperty, name: "NgSDataGridHeaderForeground");

            // Striping starts with the first row header: rows 1, 3, 5 have (rowIndex - 1) % 2 == 0
            // and get the alternate brush, replacing the transparent background, while rows 2, 4,
            // 6 stay transparent.
            if (rowIndex > 0 && (rowIndex-1) % 2 == 0)
            {
                headerCellViewForRowAndColumn.SetResourceReference(dp: Control.BackgroundProperty, name: "NgSDataGridAlternateBrush");
            }

            return gridHeaderCell;
        }

        internal ComboEditorCellView AddComboEditorEditorCell(
            int displayRowIndex,
            int displayColumnIndex,
            string tooltip,
            Style style,
            string gridName,
            string selectedText,
            IEnumerable itemSource,
            bool isPasteSupported = true)
        {
            // Builds the view model and view only; nothing is added to DataGrid.Children here, so
            // the caller must place the returned editor in the grid itself.
            var viewModel = new ComboEditorCellViewModel(
                rowNumber: displayRowIndex,
                columnNumber: displayColumnIndex,
                tooltip: tooltip,
                gridName: gridName,
                gridViewModel: GridViewModel,
                selectedValue: selectedText,
                isPasteSupported: isPasteSupported);

            var comboEditor = new ComboEditorCellView(cellViewModel: viewModel)
            {
                Style = style,
                ItemsSource = itemSource
            };

            return comboEditor;
        }

        internal CheckBoxCellView AddCheckEditorCell(
            int displayRowIndex,
            int displayColumnIndex,
            string tooltip,
            Style style,
            string gridName,
            bool isChecked,
            bool isPasteSupported = true)
        {
            // As with the combo editor, the returned view is not added to the grid; the checked
            // state is set on the view, not passed to the view model.
            var viewModel = new CheckEditorCellViewModel(
                rowNumber: displayRowIndex,
                columnNumber: displayColumnIndex,
                tooltip: tooltip,
                gridName: gridName,
                gridViewModel: GridViewModel,
                isPasteSupported: isPasteSupported);

            var checkBoxEditor = new CheckBoxCellView(cellViewModel: viewModel)
            {
                Style = style,
                IsChecked = isChecked
            };

            return checkBoxEditor;
        }

        internal CellView AddCell(
            int displayRowIndex,
            int displayColumnIndex,
            ICellData cellData,
            Style style,
            string gridName,
            string validationType = null,
            bool isPasteSupported = true)
        {
            // Creates the view model and view for a value cell; the caller adds the returned
            // CellView to the grid and positions it.
            var datum = new CellViewModel(
                rowNumber: displayRowIndex,
                columnNumber: displayColumnIndex,
                cellData: cellData,
                gridName: gridName,
                gridViewModel: GridViewModel,
                isPasteSupported: isPasteSupported);

            // A null validationType leaves the view model's default validation rule in place; any
            // other value, including an empty string, is passed on.
            if (validationType != null)
            {
                datum.UpdateValidationParamRuleType(validationType);
            }

            var editor = new CellView(cellViewModel: datum)
            {
                Style = style
            };

            return editor;
        }

        /// <summary>
        /// Column headers are recognised by Row == 0, so a column index of 0 finds the corner
        /// header at (0, 0) if one exists; returns null when no match is found.
        /// </summary>
        protected HeaderCellView GetGridColumnHeaderForSelectedCell(int columnIndex)
        {
            return (HeaderCellView)DataGrid.Children.Cast<FrameworkElement>().FirstOrDefault(predicate: e =>
                e is HeaderCellView
                && ((HeaderViewModel)e.DataContext).Column == columnIndex
                && ((HeaderViewModel)e.DataContext).Row == 0);
        }

        /// <summary>
        /// Row headers are recognised by Column == 0; returns null when no header has this row.
        /// </summary>
        protected HeaderCellView GetGridRowHeaderForSelectedCell(int rowIndex)
        {
            return (HeaderCellView)DataGrid.Children.Cast<FrameworkElement>().FirstOrDefault(predicate: e =>
                e is HeaderCellView
                && ((HeaderViewModel)e.DataContext).Column == 0
                && ((HeaderViewModel)e.DataContext).Row == rowIndex);
        }

        protected HeaderCellView GetHeaderCellViewForSelectedRowAndColumn(int rowIndex, int columnIndex)
        {
            return (HeaderCellView)DataGrid.Children.Cast<FrameworkElement>().FirstOrDefault(predicate: e =>
                e is HeaderCellView
                && ((IGridHeaderViewModel)e.DataContext).Row == rowIndex
                && ((IGridHeaderViewModel)e.DataContext).Column == columnIndex);
        }

        /// <summary>
        /// Same match as GetHeaderCellViewForSelectedRowAndColumn, but typed as FrameworkElement;
        /// AddHeaderCell uses it to set resource references.
        /// </summary>
        protected FrameworkElement GetHeaderCellViewForRowAndColumn(int rowIndex, int columnIndex)
        {
            return DataGrid.Children.Cast<FrameworkElement>().FirstOrDefault(predicate: e =>
                e is HeaderCellView
                && ((IGridHeaderViewModel)e.DataContext).Row == rowIndex
                && ((IGridHeaderViewModel)e.DataContext).Column == columnIndex);
        }

        /// <summary>
        /// Matches only CellView instances by view-model position, so combo and check-box cells at
        /// the same position are not returned.
        /// </summary>
        protected FrameworkElement GetCellViewForRowAndColumn(int rowIndex, int columnIndex)
        {
            return DataGrid.Children.Cast<FrameworkElement>().FirstOrDefault(predicate: e =>
                e is CellView
                && ((ICellViewModel)e.DataContext).Row == rowIndex
                && ((ICellViewModel)e.DataContext).Column == columnIndex);
        }

        /// <summary>
        /// Uses the Grid.Column attached property rather than the view model, so it returns every
        /// element placed in that column, headers included. ToList takes a snapshot, letting
        /// callers remove children while iterating.
        /// </summary>
        protected IEnumerable<FrameworkElement> GetGridChildrenForColumn(int columnIndex)
        {
            return DataGrid.Children.Cast<FrameworkElement>()
                .Where(predicate: e => Grid.GetColumn(element: e) == columnIndex)
                .ToList();
        }

        /// <summary>
        /// Text comparison is ordinal, so case and culture differences count as different values;
        /// only XamBaseTextEditor children are considered.
        /// </summary>
        protected IEnumerable<FrameworkElement> GetGridChildrenForCellValueAndColumnIndex(string cellValue, int columnIndex)
        {
            return DataGrid.Children.Cast<FrameworkElement>()
                .Where(predicate: e =>
                    e is XamBaseTextEditor
                    && ((ICellViewModel)e.DataContext).Column == columnIndex
                    && (((ICellViewModel)e.DataContext).Value.Equals(cellValue, StringComparison.Ordinal)))
                .ToList();
        }

        protected HeaderCellView GetGridChildForHeaderCellValueAndColumnIndex(string cellValue, int columnIndex)
        {
            return (HeaderCellView)DataGrid.Children.Cast<FrameworkElement>()
                .FirstOrDefault(predicate: e =>
                    e is HeaderCellView
                    && ((ICellViewModel)e.DataContext).Column == columnIndex
                    && (((ICellViewModel)e.DataContext).Value.Equals(cellValue, StringComparison.Ordinal)));
        }

        /// <summary>
        /// Like GetGridChildrenForColumn, this goes by the Grid.Row attached property and returns a
        /// snapshot list.
        /// </summary>
        protected IEnumerable<FrameworkElement> GetGridChildrenForRow(int rowIndex)
        {
            return DataGrid.Children.Cast<FrameworkElement>()
                .Where(predicate: e => Grid.GetRow(element: e) == rowIndex)
                .ToList();
        }

        /// <summary>
        /// Finds a column header by its text, searching row 0 only; the first ordinal match wins if
        /// two headers share a name.
        /// </summary>
        protected HeaderCellView GetColumnHeader(string headerName)
        {
            return (HeaderCellView)DataGrid.Children.Cast<FrameworkElement>().FirstOrDefault(predicate: e =>
                e is HeaderCellView
                && ((HeaderViewModel)e.DataContext).Row == 0
                && ((HeaderViewModel)e.DataContext).Value.Equals(headerName, StringComparison.Ordinal));
        }

        protected HeaderCellView GetRowHeader(string headerName)
        {
            return (HeaderCellView)DataGrid.Children.Cast<FrameworkElement>().FirstOrDefault(predicate: e =>
                e is HeaderCellView
                && ((HeaderViewModel)e.DataContext).Column == 0
                && ((HeaderViewModel)e.DataContext).Value.Equals(headerName, StringComparison.Ordinal));
        }

        /// <summary>
        /// Matches any XamBaseTextEditor whose view model is in the row, by view-model Row rather
        /// than grid placement.
        /// </summary>
        protected IEnumerable<FrameworkElement> GetGridCellViewsForRow(int rowIndex)
        {
            return DataGrid.Children.Cast<FrameworkElement>().Where(predicate: e =>
                e is XamBaseTextEditor && ((ICellViewModel)e.DataContext).Row == rowIndex).ToList();
        }

        protected IEnumerable<FrameworkElement> GetGridCellViewsForColumn(int columnIndex)
        {
            return DataGrid.Children.Cast<FrameworkElement>().Where(predicate: e =>
                e is CellView && ((CellViewModel)e.DataContext).Column == columnIndex).ToList();
        }

        /// <summary>
        /// Returns only check boxes in the column whose view model reports IsChecked; unchecked
        /// ones are left out.
        /// </summary>
        protected IEnumerable<FrameworkElement> GetGridCheckEditorCellViewsForColumn(int columnIndex)
        {
            return DataGrid.Children.Cast<FrameworkElement>()
                .Where(predicate: e => e is CheckBoxCellView
                   && ((CheckEditorCellViewModel)e.DataContext).Column == columnIndex
                   && ((CheckEditorCellViewModel)e.DataContext).IsChecked).ToList();
        }

        /// <summary>
        /// Both queries are materialised with ToList before removal, because removing from
        /// DataGrid.Children while enumerating it directly would throw.
        /// </summary>
        protected void RemoveRowCellViews(int rowIndex)
        {
            // Remove all the cell views from grid which is of the row to be deleted
            foreach (var child in GetGridCellViewsForRow(rowIndex: rowIndex))
            {
                DataGrid.Children.Remove(element: child);
            }

            // Combo editors are removed in a second pass, matched by XamComboEditor type and the
            // row of their view model.
            foreach (var combo in DataGrid.Children.Cast<FrameworkElement>()
                .Where(predicate: e => e is XamComboEditor && ((ComboEditorCellViewModel)e.DataContext).Row == rowIndex).ToList())
            {
                DataGrid.Children.Remove(element: combo);
            }
        }

        /// <summary>
        /// Intended for the elements below a deleted row; each element is handed to
        /// DecrementIconCellRowNumber, which ignores anything that is not a CellView.
        /// </summary>
        protected static void UpdateRowNumberForCellViews(IEnumerable<FrameworkElement> rowChildren)
        {
            // Decrement Row Numbers for all children whose row number is greater than one which is deleted
            foreach (var element in rowChildren)
            {
                DecrementIconCellRowNumber(frameworkElement: element);
            }
        }

        /// <summary>
        /// Non-CellView elements, or a CellView with no DataContext, are left untouched because the
        /// as-cast and the null check skip them.
        /// </summary>
        internal static void DecrementIconCellRowNumber(FrameworkElement frameworkElement)
        {
            var cellView = frameworkElement as CellView;
            var iconCellViewModel = (CellViewModel)cellView?.DataContext;
            if (iconCellViewModel != null)
            {
                // The view-model row is decremented first so that the automation details refreshed
                // next reflect the new row.
                iconCellViewModel.DecrementRowNumber();

                // set automation id again after decrement
                iconCellViewModel.SetAutomationDetails();

                // The grid placement moves up one row, e.g. from row 5 to row 4, but an element
                // already at row 0 stays there, so its attached row never goes negative even
                // though its view-model row was still decremented.
                if (Grid.GetRow(element: cellView) > 0)
                {
                    Grid.SetRow(element: cellView, value: Grid.GetRow(element: cellView) - 1);
                }
            }
            
        }

        /// <summary>
        /// Virtual so derived controllers can add their own cleanup. The order matters: handlers
        /// are detached and selection state reset while the children are still present, and the
        /// views are disposed before Children.Clear empties the collection they are read from.
        /// </summary>
        public virtual void ClearChildren()
        {
            foreach (var child in DataGrid.Children.Cast<FrameworkElement>())
            {
                UnsubscribeEvents(child: child);
            }

            GridViewModel.RowHeaderViewModels.Clear();
            // Passing an empty array clears the header selection in the view model, so no
            // selection points at a header that is about to be removed.
            GridViewModel.SetHeaderSelection(headerList: Array.Empty<IGridHeaderViewModel>());

            DataGrid.ColumnDefinitions.Clear();
            DataGrid.RowDefinitions.Clear();

            foreach (var child in DataGrid.Children)
            {
                ClearCellViews(child: child);
            }

            DataGrid.Children.Clear();
        }

        /// <summary>
        /// Each type is tested separately, so a child matching none of the three views is left as
        /// is and still removed by Children.Clear.
        /// </summary>
        private static void ClearCellViews(object child)
        {

            if (child is CellView cell)
            {
                // Clear all the children inside each cell
                cell.Dispose();
            }

            if (child is HeaderCellView headerCell)
            {
                // Clear all the children inside each cell
                headerCell.Dispose();
            }

            if (child is CheckBoxCellView checkBoxCell)
            {
                // Clear all the children inside each cell
                checkBoxCell.CleanUp();
            }
        }

        /// <summary>
        /// Only header editors receive handlers in this class, so value cells, combo boxes and
        /// check boxes are skipped.
        /// </summary>
        private void UnsubscribeEvents(FrameworkElement child)
        {
            if (!(child is XamBaseTextEditor))
            {
                return;
            }

            if (child is XamBaseTextEditor editor && editor.DataContext is IGridHeaderViewModel)
            {
                UnsubscribeHeaderCellEvents(child: child);
            }
        }

        protected int GetRowDefinitionsCount()
        {
            return DataGrid.RowDefinitions.Count;
        }

        protected int GetColumnDefinitionsCount()
        {
            return DataGrid.ColumnDefinitions.Count;
        }

        /// <summary>
        /// Highlights the cell, looks up its column header, whose text is discarded here, and then
        /// records the cell's row and column as the previous selection.
        /// </summary>
        protected void HighlightCurrentSelections(ICellViewModel cellViewModel)
        {
            HandleCellSelection(cellViewModel: cellViewModel, selectedRowIndex: out var selectedRowIndex, selectedColumnIndex: out var selectedColumnIndex);

            HandleColumnHeaderSelection(selectedColumnIndex: selectedColumnIndex);

            AssignCurrentSelectedRowColumnIndex(selectedColumnIndex: selectedColumnIndex, selectedRowIndex: selectedRowIndex);
        }

        /// <summary>
        /// Set Row Header cell.
        /// </summary>
        /// <param name="rowHeader">The row header text.</param>
        /// <param name="selectedRowIndex">The selected row index.</param>
        internal string HandleRowHeaderSelection(out string rowHeader, int selectedRowIndex)
        {
            // The text is returned and also passed out; both are null when no row header exists
            // for the index.
            GetSelectedRowHeaderCellView(selectedRowIndex: selectedRowIndex, rowHeader: out rowHeader);

            return rowHeader;
        }

        /// <summary>
        /// Set Column Header cell.
        /// </summary>
        /// <param name="selectedColumnIndex">The selected column index.</param>
        internal string HandleColumnHeaderSelection(int selectedColumnIndex)
        {
            GetSelectedColumnHeaderCellView(selectedColumnIndex: selectedColumnIndex, columnHeader: out var columnHeader);
            return columnHeader;
        }

        /// <summary>
        /// Highlight selected cell.
        /// </summary>
        /// <param name="cellViewModel">CellViewModel.</param>
        /// <param name="selectedRowIndex">Selected Row Index.</param>
        /// <param name="selectedColumnIndex">Selected Column Index.</param>
        internal void HandleCellSelection(ICellViewModel cellViewModel, out int selectedRowIndex, out int selectedColumnIndex)
        {
            HighlightSelectedCell(cellViewModel: cellViewModel, selectedRowIndex: out selectedRowIndex, selectedColumnIndex: out selectedColumnIndex);
        }

        private void HighlightSelectedCell(ICellViewModel cellViewModel, out int selectedRowIndex, out int selectedColumnIndex)
        {
            // Setting SelectedValueCell is the only step that changes view-model state; the row
            // and column are read straight from the cell view model.
            GridViewModel.SelectedValueCell = cellViewModel;
            selectedColumnIndex = cellViewModel.Column;
            selectedRowIndex = cellViewModel.Row;
        }

        private void GetSelectedRowHeaderCellView(int selectedRowIndex, out string rowHeader)
        {
            var rowActive = GetGridRowHeaderForSelectedCell(rowIndex: selectedRowIndex);
            // The null-conditional leaves the header text null when no header view matches, rather
            // than throwing.
            rowHeader = rowActive?.Value.ToString();
        }

        private void GetSelectedColumnHeaderCellView(int selectedColumnIndex, out string columnHeader)
        {
            var colActive = GetGridColumnHeaderForSelectedCell(columnIndex: selectedColumnIndex);
            columnHeader = colActive?.Value.ToString();
        }

        internal void AssignCurrentSelectedRowColumnIndex(int selectedColumnIndex, int selectedRowIndex)
        {
            PreviousSelectedColumnIndex = selectedColumnIndex;
            PreviousSelectedRowIndex = selectedRowIndex;
        }

        private void SubscribeHeaderEvents(IInputElement header)
        {
            header.PreviewMouseLeftButtonDown += HeaderPreviewMouseLeftButtonDown;

            header.PreviewGotKeyboardFocus += HeaderOnGotFocus;

            header.MouseEnter += HeaderMouseEnter;
        }

        /// <summary>
        /// The sender is cast to XamBaseTextEditor, so these handlers assume every header view is
        /// that editor type and carries an IGridHeaderViewModel DataContext.
        /// </summary>
        private void HeaderPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) //NOSONAR
        {
            var cellViewModel = (IGridHeaderViewModel)((XamBaseTextEditor)sender).DataContext;
            var isShiftKeyPressed = Keyboard.IsKeyDown(key: Key.LeftShift) || Keyboard.IsKeyDown(key: Key.RightShift);
            SetSelectionOnPreviewMouseLeftButtonDown(isShiftKeyPressed: isShiftKeyPressed, cellViewModel: cellViewModel);
        }

        internal void SetSelectionOnPreviewMouseLeftButtonDown(bool isShiftKeyPressed, IGridHeaderViewModel cellViewModel)
        {
            // Compares the kind of header clicked with the current selection: clicking a row
            // header (Row > 0) is "different" if any column header (Row 0) is selected, and vice
            // versa. For example, with column header (0, 3) selected, shift-clicking row header
            // (2, 0) gives true.
            var isRowDifferent = cellViewModel.Row > 0
                                    ? GridViewModel.SelectedItems.Any(a => a.Row == 0)
                                    : GridViewModel.SelectedItems.Any(a => a.Row > 0);

            // Shift extends the selection only within one kind of header; mixing row and column
            // headers falls back to a single selection, as in the example above.
            if (isShiftKeyPressed && !isRowDifferent)
            {
                SetMultipleHeaderSelection(cellViewModel: cellViewModel);
            }
            else
            {
                SetSingleHeaderSelection(cellViewModel: cellViewModel);
            }
        }

        internal void SetSingleHeaderSelection(IGridHeaderViewModel cellViewModel)
        {
            // Clearing the selected value cell keeps a cell highlight and a header selection from
            // being active at the same time.
            GridViewModel.SelectedValueCell = null;
            var headerViewModels = new List<IGridHeaderViewModel> { cellViewModel };
            GridViewModel.SetHeaderSelection(headerList: headerViewModels);
        }

        private void HeaderOnGotFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var cellViewModel = (IGridHeaderViewModel)((XamBaseTextEditor)sender).DataContext;
            SetSelectionOnHeaderGotFocus(cellViewModel: cellViewModel);
        }

        /// <summary>
        /// When focus lands on a header that is already part of a multi-selection, the selection is
        /// kept, so tabbing or clicking inside a shift-selected range does not collapse it.
        /// </summary>
        internal void SetSelectionOnHeaderGotFocus(IGridHeaderViewModel cellViewModel)
        {
            if (!GridViewModel.SelectedItems.Contains(cellViewModel))
            {
                SetSingleHeaderSelection(cellViewModel: cellViewModel);
            }
        }

        private void HeaderMouseEnter(object sender, MouseEventArgs e) //NOSONAR
        {
            var cellViewModel = (IGridHeaderViewModel)((XamBaseTextEditor)sender).DataContext;
            var isMouseLeftButtonPressed = e.MouseDevice.LeftButton == MouseButtonState.Pressed;
            SetSelectionOnHeaderMouseEnter(isMouseLeftButtonPressed: isMouseLeftButtonPressed, cellViewModel: cellViewModel);
        }

        /// <summary>
        /// Dragging with the left button held adds each header the pointer enters; unlike a
        /// shift-click, there is no row-versus-column check here.
        /// </summary>
        internal void SetSelectionOnHeaderMouseEnter(bool isMouseLeftButtonPressed, IGridHeaderViewModel cellViewModel)
        {
            if (isMouseLeftButtonPressed)
            {
                SetMultipleHeaderSelection(cellViewModel: cellViewModel);
            }
        }

        /// <summary>
        /// The new header goes first, followed by the existing selection: with [A, B] selected,
        /// entering C yields [C, A, B]. A header already selected leaves the selection unchanged,
        /// which also keeps duplicates out.
        /// </summary>
        internal void SetMultipleHeaderSelection(IGridHeaderViewModel cellViewModel)
        {
            var headerViewModels = new List<IGridHeaderViewModel> { cellViewModel };

            if (GridViewModel.SelectedItems.Contains(cellViewModel))
            {
                return;
            }

            headerViewModels.AddRange(collection: GridViewModel.SelectedItems);
            GridViewModel.SetHeaderSelection(headerList: headerViewModels);
        }

        /// <summary>
        /// Removes exactly the three handlers attached by SubscribeHeaderEvents so that cleared
        /// header views no longer call into this controller.
        /// </summary>
        private void UnsubscribeHeaderCellEvents(IInputElement child)
        {
            child.MouseEnter -= HeaderMouseEnter;
            child.PreviewGotKeyboardFocus -= HeaderOnGotFocus;
            child.PreviewMouseLeftButtonDown -= HeaderPreviewMouseLeftButtonDown;
        }
    }
}
