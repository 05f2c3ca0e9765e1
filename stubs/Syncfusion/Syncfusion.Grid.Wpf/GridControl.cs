// Stand-in for Syncfusion's WPF GridControl (Syncfusion.Grid.Wpf, commercial, not served here): a
// virtual grid whose cells are asked for through the model's QueryCellInfo and shown as text in a
// WPF Grid, with cell, row and column selection by mouse and Ctrl+C copy of the selected ranges as
// tab-separated text. Cells are not edited in place.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Syncfusion.Windows.Controls.Grid
{
    public class GridControl : ScrollViewer
    {
        private readonly System.Windows.Controls.Grid cells = new System.Windows.Controls.Grid();
        private GridCellInfo anchor;

        public GridControl()
        {
            Model = new GridModel(this);
            HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Focusable = true;
            Content = cells;
        }

        public event EventHandler<GridCellKeyEventArgs> CurrentCellPreviewKeyDown;

        public event EventHandler<GridPrepareRenderCellEventArgs> PrepareRenderCell;

        public GridModel Model { get; }

        /// <summary>The number of leading columns kept in view while scrolling sideways.</summary>
        public int FrozenColumns { get; set; }

        public GridCurrentCell CurrentCell { get; } = new GridCurrentCell();

        /// <summary>Asks the model for every cell again and redraws the grid.</summary>
        public void InvalidateCells()
        {
            cells.Children.Clear();
            cells.RowDefinitions.Clear();
            cells.ColumnDefinitions.Clear();
            for (var row = 0; row < Model.RowCount; row++)
            {
                cells.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            for (var column = 0; column < Model.ColumnCount; column++)
            {
                cells.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }

            // Every redraw builds one element for every cell, so QueryCellInfo runs RowCount ×
            // ColumnCount times (500 rows by 10 columns gives 5000 calls). Syncfusion's virtual
            // grid, by contrast, asks only for the cells in view.
            for (var row = 0; row < Model.RowCount; row++)
            {
                for (var column = 0; column < Model.ColumnCount; column++)
                {
                    cells.Children.Add(CreateCell(row, column));
                }
            }
        }

        private UIElement CreateCell(int row, int column)
        {
            var style = Model.QueryStyle(row, column);
            var selected = Model.SelectedRanges.AnyRangeIntersects(GridRangeInfo.Cell(row, column));
            if (selected && Model.Options.HighlightSelectionBackground != null)
            {
                style.Background = Model.Options.HighlightSelectionBackground;
            }

            var args = new GridPrepareRenderCellEventArgs(new GridCellInfo(row, column), style);
            PrepareRenderCell?.Invoke(this, args);
            var border = style.Borders.All;
            var element = new Border
            {
                Background = style.Background,
                BorderBrush = border?.Brush ?? Brushes.LightGray,
                BorderThickness = new Thickness(border?.Thickness ?? 0.5),
                Padding = new Thickness(3, 1, 3, 1),
                Child = new TextBlock
                {
                    Text = Convert.ToString(style.CellValue),
                    Foreground = style.Foreground ?? Foreground,
                    HorizontalAlignment = style.HorizontalAlignment,
                    TextWrapping = TextWrapping.NoWrap,
                },
                ToolTip = style.ShowTooltip ? style.ToolTip : null,
                Tag = new GridCellInfo(row, column),
            };
            System.Windows.Controls.Grid.SetRow(element, row);
            System.Windows.Controls.Grid.SetColumn(element, column);
            element.MouseLeftButtonDown += OnCellMouseDown;
            return element;
        }

        private void OnCellMouseDown(object sender, MouseButtonEventArgs e)
        {
            var cell = (GridCellInfo)((FrameworkElement)sender).Tag;
            Focus();
            CurrentCell.MoveTo(cell.RowIndex, cell.ColumnIndex);
            GridRangeInfo range;
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) && anchor != null)
            {
                range = GridRangeInfo.Cells(Math.Min(anchor.RowIndex, cell.RowIndex), Math.Min(anchor.ColumnIndex, cell.ColumnIndex),
                    Math.Max(anchor.RowIndex, cell.RowIndex), Math.Max(anchor.ColumnIndex, cell.ColumnIndex));
            }
            else
            {
                anchor = cell;
                range = cell.RowIndex == 0 && cell.ColumnIndex > 0 ? GridRangeInfo.Col(cell.ColumnIndex)
                    : cell.ColumnIndex == 0 && cell.RowIndex > 0 ? GridRangeInfo.Row(cell.RowIndex)
                    : GridRangeInfo.Cell(cell.RowIndex, cell.ColumnIndex);
            }

            if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                Model.SelectedRanges.Clear();
            }

            if (Model.Options.AllowSelection != GridSelectionFlags.None)
            {
                Model.SelectedRanges.Add(range);
            }

            InvalidateCells();
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Keys only reach CurrentCellPreviewKeyDown here. No arrow key moves the current cell
            // and Ctrl+C copies nothing, whatever Handled ends as, unlike Syncfusion's grid, which
            // navigates and copies on these keys itself.
            var args = new GridCellKeyEventArgs(e.Key);
            CurrentCellPreviewKeyDown?.Invoke(this, args);
            e.Handled = args.Handled;
            base.OnPreviewKeyDown(e);
        }
    }

    public class GridCurrentCell
    {
        public int RowIndex { get; private set; } = -1;

        public int ColumnIndex { get; private set; } = -1;

        /// <summary>The stand-in has no in-place editor, so a cell is never being edited.</summary>
        public bool IsEditing => false;

        internal void MoveTo(int row, int column)
        {
            RowIndex = row;
            ColumnIndex = column;
        }
    }

    public class GridModel
    {
        private readonly GridControl grid;
        private int rowCount;
        private int columnCount;

        internal GridModel(GridControl grid)
        {
            this.grid = grid;
            CutPaste = new GridModelCutPaste(this);
        }

        public event EventHandler<GridQueryCellInfoEventArgs> QueryCellInfo;

        public event EventHandler<GridCutPasteEventArgs> ClipboardCopy;

        public int RowCount
        {
            get => rowCount;
            set { rowCount = value; grid.InvalidateCells(); }
        }

        public int ColumnCount
        {
            get => columnCount;
            set { columnCount = value; grid.InvalidateCells(); }
        }

        public GridModelOptions Options { get; } = new GridModelOptions();

        public bool EnableContextMenu { get; set; }

        public GridRangeInfoList SelectedRanges { get; } = new GridRangeInfoList();

        public GridModelCutPaste CutPaste { get; }

        /// <summary>Columns always take the width of their widest cell here, so this only redraws.</summary>
        public void ResizeColumnsToFit(GridRangeInfo range, GridResizeToFitOptions options)
        {
            // The range and options are not read, so every column takes its widest cell's width.
            // Syncfusion sizes only the columns in the given range, as the options say.
            grid.InvalidateCells();
        }

        internal GridStyleInfo QueryStyle(int row, int column)
        {
            var style = new GridStyleInfo();
            QueryCellInfo?.Invoke(grid, new GridQueryCellInfoEventArgs(new GridCellInfo(row, column), style));
            return style;
        }

        internal void OnClipboardCopy(GridCutPasteEventArgs args)
        {
            ClipboardCopy?.Invoke(grid, args);
        }
    }

    public class GridModelCutPaste
    {
        private readonly GridModel model;

        internal GridModelCutPaste(GridModel model)
        {
            this.model = model;
        }

        /// <summary>Copies the selected ranges' cell values to the clipboard, one line per row, tabs between cells.</summary>
        public void Copy()
        {
            var args = new GridCutPasteEventArgs(new GridRangeInfoList(model.SelectedRanges));
            model.OnClipboardCopy(args);
            if (args.Handled || args.RangeList.Count == 0)
            {
                return;
            }

            var text = new StringBuilder();
            foreach (var range in args.RangeList)
            {
                var bounded = range.Bound(model.RowCount, model.ColumnCount);
                for (var row = bounded.Top; row <= bounded.Bottom; row++)
                {
                    var values = Enumerable.Range(bounded.Left, Math.Max(bounded.Right - bounded.Left + 1, 0))
                                           .Select(column => Convert.ToString(model.QueryStyle(row, column).CellValue));
                    text.AppendLine(string.Join("\t", values));
                }
            }

            Clipboard.SetText(text.ToString());
        }
    }

    /// <summary>
    /// This stub reads only AllowSelection and HighlightSelectionBackground. Wrapping, the copy
    /// option, activation, selection drawing and the selection frame are stored but change nothing,
    /// unlike Syncfusion, where they alter the grid's behaviour.
    /// </summary>
    public class GridModelOptions
    {
        public GridWrapCellBehavior WrapCellBehavior { get; set; }

        public GridSelectionFlags AllowSelection { get; set; } = GridSelectionFlags.Any;

        public CopyPaste CopyPasteOption { get; set; }

        public GridCellActivateAction ActivateCurrentCellBehavior { get; set; }

        public GridDrawSelectionOptions DrawSelectionOptions { get; set; }

        public Brush HighlightSelectionBackground { get; set; }

        public bool ExcelLikeSelectionFrame { get; set; }

        public Brush HighlightSelectionBorder { get; set; }
    }

    /// <summary>How one cell looks and what it holds.</summary>
    public class GridStyleInfo
    {
        public bool ReadOnly { get; set; }

        public object CellValue { get; set; }

        public object CellValue2 { get; set; }

        public object ToolTip { get; set; }

        public bool ShowTooltip { get; set; }

        public object Tag { get; set; }

        public Brush Background { get; set; }

        public Brush Foreground { get; set; }

        /// <summary>
        /// Never read here: every cell is drawn as a text block. Syncfusion picks the cell's
        /// renderer, such as a check box, by this name.
        /// </summary>
        public string CellType { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Left;

        public GridBordersInfo Borders { get; } = new GridBordersInfo();
    }

    public class GridBordersInfo
    {
        public Pen All { get; set; }
    }

    public class GridCellInfo
    {
        public GridCellInfo(int rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public int RowIndex { get; }

        public int ColumnIndex { get; }
    }

    /// <summary>A block of cells; whole rows, whole columns and the whole table have open ends.</summary>
    public class GridRangeInfo
    {
        private GridRangeInfo(int top, int left, int bottom, int right, bool isRows, bool isCols)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
            IsRows = isRows;
            IsCols = isCols;
        }

        public int Top { get; }

        public int Left { get; }

        public int Bottom { get; }

        public int Right { get; }

        public bool IsRows { get; }

        public bool IsCols { get; }

        public static GridRangeInfo Cell(int row, int column) => new GridRangeInfo(row, column, row, column, false, false);

        public static GridRangeInfo Cells(int top, int left, int bottom, int right) => new GridRangeInfo(top, left, bottom, right, false, false);

        public static GridRangeInfo Row(int row) => new GridRangeInfo(row, 0, row, int.MaxValue, true, false);

        public static GridRangeInfo Col(int column) => new GridRangeInfo(0, column, int.MaxValue, column, false, true);

        public static GridRangeInfo Table() => new GridRangeInfo(0, 0, int.MaxValue, int.MaxValue, true, true);

        public bool IntersectsWith(GridRangeInfo other)
        {
            return Top <= other.Bottom && other.Top <= Bottom && Left <= other.Right && other.Left <= Right;
        }

        internal GridRangeInfo Bound(int rowCount, int columnCount)
        {
            return Cells(Top, Left, Math.Min(Bottom, rowCount - 1), Math.Min(Right, columnCount - 1));
        }
    }

    public class GridRangeInfoList : List<GridRangeInfo>
    {
        public GridRangeInfoList()
        {
        }

        public GridRangeInfoList(IEnumerable<GridRangeInfo> ranges)
            : base(ranges)
        {
        }

        public bool AnyRangeIntersects(GridRangeInfo range) => this.Any(r => r.IntersectsWith(range));
    }

    public class GridQueryCellInfoEventArgs : EventArgs
    {
        public GridQueryCellInfoEventArgs(GridCellInfo cell, GridStyleInfo style)
        {
            Cell = cell;
            Style = style;
        }

        public GridCellInfo Cell { get; }

        public GridStyleInfo Style { get; }
    }

    public class GridPrepareRenderCellEventArgs : EventArgs
    {
        public GridPrepareRenderCellEventArgs(GridCellInfo cell, GridStyleInfo style)
        {
            Cell = cell;
            Style = style;
        }

        public GridCellInfo Cell { get; }

        public GridStyleInfo Style { get; }

        public bool Handled { get; set; }
    }

    public class GridCutPasteEventArgs : EventArgs
    {
        public GridCutPasteEventArgs(GridRangeInfoList rangeList)
        {
            RangeList = rangeList;
        }

        public GridRangeInfoList RangeList { get; }

        public bool Handled { get; set; }
    }

    public class GridCellKeyEventArgs : EventArgs
    {
        public GridCellKeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; }

        public bool Handled { get; set; }
    }

    public enum GridWrapCellBehavior
    {
        None,
        WrapRow,
    }

    public enum GridSelectionFlags
    {
        None,
        Any,
    }

    public enum CopyPaste
    {
        None,
        CopyText,
    }

    public enum GridCellActivateAction
    {
        None,
        ClickOnCell,
    }

    [Flags]
    public enum GridDrawSelectionOptions
    {
        None = 0,
        Rows = 1,
        Columns = 2,
    }

    public enum GridResizeToFitOptions
    {
        None,
    }
}
