/*
 * Configures a Syncfusion GridControl to show a table held in TableAggregateData and styles its
 * cells on demand. The constructor empties the grid, sets selection, copy and context-menu
 * options, loads brushes from resources, and subscribes handlers that Dispose later removes. Cell
 * content is pulled lazily through QueryCellInfo. RefreshTableData, which is protected so derived
 * classes call it, sizes the grid from the data and invalidates it so cells are queried again.
 * Other handlers repaint after clicks or arrow keys, outline headers of selected rows and columns,
 * and widen whole-row or whole-column copy ranges into explicit cell ranges.
 */
namespace SimCentral.Client.ViewModel.Grid
{
#region Namespaces
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Syncfusion.Windows.Controls.Grid;
using SimCentral.Client.Shared.Converters;

#endregion

    public class GridController : IDisposable
    {
        #region Constructors

        public GridController(GridControl gridView)
        {
            gridView.ThrowIfNullArgument("gridView");
            this.gridView = gridView;

        this.gridView.Model.RowCount = 0;
        this.gridView.Model.ColumnCount = 0;
        // Column 0 holds the row headers, so freezing one column keeps them in view during
        // horizontal scrolling.
        this.gridView.FrozenColumns = 1;

        this.gridView.Model.Options.WrapCellBehavior = GridWrapCellBehavior.WrapRow;

        this.gridView.Model.Options.AllowSelection = GridSelectionFlags.Any;

        this.gridView.Model.Options.CopyPasteOption = CopyPaste.CopyText;
        this.gridView.Model.EnableContextMenu = true;

        this.gridView.Model.Options.ActivateCurrentCellBehavior = GridCellActivateAction.ClickOnCell;
        this.gridView.CurrentCellPreviewKeyDown += this.OnCurrentCellPreviewKeyDown;

        this.gridView.Model.QueryCellInfo += this.ModelQueryCellInfo;

        // The brushes must be loaded before the selection options below, which read
        // cellHighlightBackgroundBrush. Loaded later, those options would get a null brush.
        this.GetDynamicColorBrushes();

        this.gridView.Model.Options.DrawSelectionOptions = GridDrawSelectionOptions.Rows |
                                                                    GridDrawSelectionOptions.Columns;
        this.gridView.Model.Options.HighlightSelectionBackground = this.cellHighlightBackgroundBrush;
        this.gridView.Model.Options.ExcelLikeSelectionFrame = true;
        this.gridView.Model.Options.HighlightSelectionBorder = this.cellHighlightBackgroundBrush;

        this.gridView.Model.ClipboardCopy += this.ModelClipboardCopy;

        this.gridView.PrepareRenderCell += this.GridViewPrepareRenderCell;

        this.gridView.MouseUp += this.GridViewMouseUp;

        this.converter = new SingleToMultilineConverter();
        this.displayConverter = new GlobalDisplayPrecisionConverter();
        }

        #endregion

        #region Properties

        /// <summary>
        /// There is no setter and nothing in this class assigns it, so it stays null unless a
        /// derived class overrides it. While it is null, QueryCellInfo supplies nothing and
        /// RefreshTableData leaves the grid empty.
        /// </summary>
        public virtual TableAggregateData TableAggregateData { get; }

        #endregion

        #region Private Methods

        /// <summary>
        /// FindResource throws if a key cannot be found from the grid, and each cast throws if the
        /// resource is not a SolidColorBrush.
        /// </summary>
        private void GetDynamicColorBrushes()
        {
            this.defaultCellBackgroundBrush = (SolidColorBrush)this.gridView.FindResource("NgsDataGridTransparentBrush");
            this.defaultCellForegroundBrush = (SolidColorBrush)this.gridView.FindResource("NgSTextBlockForeGround");
            this.headerCellForegroundBrush = (SolidColorBrush)this.gridView.FindResource("NgSDataGridHeaderForeground");
            this.alternateRowBackgroundBrush = (SolidColorBrush)this.gridView.FindResource("NgSDataGridAlternateBrush");
            this.cellHighlightBackgroundBrush = (SolidColorBrush)this.gridView.FindResource("NgSTextBoxHoverBorderBrush");
        }

        /// <summary>
        /// A click outside edit mode repaints all cells, so the header outlines drawn in
        /// PrepareRenderCell follow the new selection.
        /// </summary>
        private void GridViewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (this.gridView.CurrentCell != null && !this.gridView.CurrentCell.IsEditing)
            {
                this.gridView.InvalidateCells();
            }
        }

        private void OnCurrentCellPreviewKeyDown(object sender, GridCellKeyEventArgs args)
        {
            // Ctrl+C goes to the grid model's own copy, and the return skips the arrow-key
            // repaint.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                if (args.Key == Key.C)
                {
                    this.gridView.Model.CutPaste.Copy();
                    return;
                }
            }

            // The keyboard state is read directly rather than args.Key, so any arrow key held
            // during the key event triggers a full repaint.
            if (Keyboard.IsKeyDown(Key.Up) || Keyboard.IsKeyDown(Key.Down) || Keyboard.IsKeyDown(Key.Left) || Keyboard.IsKeyDown(Key.Right))
            {
                this.gridView.InvalidateCells();
            }
        }

        private void GridViewPrepareRenderCell(object sender, GridPrepareRenderCellEventArgs e)
        {
            // Row 0 holds column headers and column 0 holds row headers. A header whose column or
            // row intersects any selected range gets a highlight border of thickness 2. Example: a
            // selection covering column 3 outlines cell (0,3).
            if (e.Cell.RowIndex == 0 && this.gridView.Model.SelectedRanges.AnyRangeIntersects(GridRangeInfo.Col(e.Cell.ColumnIndex)))
            {
                e.Style.Borders.All = new Pen(this.cellHighlightBackgroundBrush, 2);
            }
            else if (e.Cell.ColumnIndex == 0)
            {
                if (this.gridView.Model.SelectedRanges.AnyRangeIntersects(GridRangeInfo.Row(e.Cell.RowIndex)))
                {
                    e.Style.Borders.All = new Pen(this.cellHighlightBackgroundBrush, 2);
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Each whole-column or whole-row range is replaced by an explicit cell range spanning the
        /// full grid, including header row 0 or header column 0. The replacement is removed and
        /// appended at the end, so decrementing both i and countRange leaves the next original
        /// range at index i and never revisits appended ranges. Example: with 5 rows, columns 2–3
        /// become cells (0,2)–(4,3).
        /// </summary>
        private void ModelClipboardCopy(object sender, GridCutPasteEventArgs e)
        {
            if (e.RangeList.Count > 0)
            {
                var countRange = e.RangeList.Count;
                for (var i = 0; i < countRange; i++)
                {
                    var range = e.RangeList[i];
                    if (range.IsCols)
                    {
                        e.RangeList.Remove(range);
                        e.RangeList.Add(GridRangeInfo.Cells(0, range.Left, this.gridView.Model.RowCount - 1, range.Right));
                        i--;
                        countRange--;
                    }
                    else if (range.IsRows)
                    {
                        e.RangeList.Remove(range);
                        e.RangeList.Add(GridRangeInfo.Cells(range.Top, 0, range.Bottom, this.gridView.Model.ColumnCount - 1));
                        i--;
                        countRange--;
                    }
                }
            }
        }

        /// <summary>
        /// Cells outside the data's rows, or beyond the cell count of their row, are left with the
        /// grid's default style.
        /// </summary>
        private void ModelQueryCellInfo(object sender, GridQueryCellInfoEventArgs e)
        {
            if (this.TableAggregateData != null && this.TableAggregateData.Rows.Any())
            {
                if (e.Cell.RowIndex < this.TableAggregateData.Rows.Count)
                {
                    if (e.Cell.ColumnIndex < this.TableAggregateData.Rows[e.Cell.RowIndex].Cells.Count)
                    {
                        var cell = this.TableAggregateData.Rows[e.Cell.RowIndex].Cells[e.Cell.ColumnIndex];

                        e.Style.ReadOnly = cell.IsReadOnly;
                        e.Style.CellValue2 = cell.Value;
                        // CellValue2 keeps the raw text, while CellValue may be replaced below by
                        // a precision-formatted number for data cells.
                        e.Style.CellValue = cell.Value;
                        e.Style.ToolTip = cell.Tooltip;
                        
                        e.Style.Tag = cell.CellId;

                        e.Style.Background = this.defaultCellBackgroundBrush;
                        e.Style.Foreground = this.defaultCellForegroundBrush;
                        if (e.Cell.ColumnIndex == 0 || e.Cell.RowIndex == 0)
                        {
                            e.Style.CellType = "TextBox";
                            e.Style.Foreground = this.headerCellForegroundBrush;
                        }

                        // The tooltip is shown only when the cell has a value. In that case the
                        // multiline-converted tooltip replaces the plain one set above.
                        if (!string.IsNullOrEmpty(cell.Value))
                        {
                            e.Style.ToolTip = this.converter.Convert(cell.Tooltip, null, null, null);
                            e.Style.ShowTooltip = true;
                        }

                        if (e.Cell.RowIndex == 0)
                        {
                            e.Style.HorizontalAlignment = HorizontalAlignment.Center;
                        }
                        else if (e.Cell.ColumnIndex > 0)
                        {
                            e.Style.HorizontalAlignment = HorizontalAlignment.Right;
                        }

                        if (e.Cell.RowIndex > 0)
                        {
                            // Rows 1, 3, 5 and so on get the alternate background, including their
                            // row-header cell in column 0. Row 0 keeps the default.
                            if ((e.Cell.RowIndex - 1) % 2 == 0)
                            {
                                e.Style.Background = this.alternateRowBackgroundBrush;
                            }
                        }

                        if (e.Cell.RowIndex > 0)
                        {
                            if (e.Cell.ColumnIndex > 0)
                            {
                                var script = cell.Value;

                                string formattedScript;

                                // Only data cells are reformatted. Text that parses as a double
                                // under the current culture goes through the display precision
                                // converter, and anything else is shown unchanged.
                                if (!string.IsNullOrEmpty(script) && double.TryParse(script, out var doubleScript))
                                {
                                    formattedScript = this.displayConverter.Convert(doubleScript, null, null, null).ToString();
                                }
                                else
                                {
                                    formattedScript = script;
                                }

                                e.Style.CellValue = formattedScript;
                            }
                        }

                        // A zero-thickness pen in the cell's own background brush means this
                        // handler gives the cell no visible border.
                        e.Style.Borders.All = new Pen(e.Style.Background, 0);
                    }
                }
            }
        }

        protected void RefreshTableData()
        {
            if (this.TableAggregateData != null)
            {
                this.gridView.Model.RowCount = this.TableAggregateData.Rows.Count;
                // The column count is taken from the first row, and shorter rows are covered by
                // the bounds check in QueryCellInfo. With no rows, both counts are 0.
                // InvalidateCells makes the grid query its cells again.
                this.gridView.Model.ColumnCount = this.TableAggregateData.Rows.Count == 0 ? 0 : this.TableAggregateData.Rows[0].Cells.Count;
                this.gridView.Model.ResizeColumnsToFit(GridRangeInfo.Table(), GridResizeToFitOptions.None);
                this.gridView.InvalidateCells();
            }
            else
            {
                this.gridView.Model.RowCount = 0;
                this.gridView.Model.ColumnCount = 0;
            }
        }

        #endregion

        #region Dispose Methods

        /// <summary>
        /// Removes all five handlers attached in the constructor. Until this runs, the grid's
        /// events keep the controller reachable.
        /// </summary>
        public virtual void Dispose()
        {
            this.gridView.MouseUp -= this.GridViewMouseUp;
            this.gridView.PrepareRenderCell -= this.GridViewPrepareRenderCell;
            this.gridView.Model.ClipboardCopy -= this.ModelClipboardCopy;
            this.gridView.Model.QueryCellInfo -= this.ModelQueryCellInfo;
            this.gridView.CurrentCellPreviewKeyDown -= this.OnCurrentCellPreviewKeyDown;
        }

        #endregion

        #region Fields

        protected readonly GridControl gridView;

        private SolidColorBrush cellHighlightBackgroundBrush;

        private SolidColorBrush defaultCellBackgroundBrush;
        private SolidColorBrush alternateRowBackgroundBrush;

        private SolidColorBrush defaultCellForegroundBrush;
        private SolidColorBrush headerCellForegroundBrush;

        private readonly SingleToMultilineConverter converter;
        private readonly GlobalDisplayPrecisionConverter displayConverter;
        #endregion
    }
}
