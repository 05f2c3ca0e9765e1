// Stand-in for Excel as the Excel add-in's host, in the form of its interop assembly
// (Microsoft.Office.Interop.Excel): the application with its workbooks, active workbook, sheet and
// cell, cursor, status bar, command bars and the events the add-in (052) handles; workbooks with
// their worksheets and custom document properties; worksheets as in-memory grids of cells holding
// text, numbers or formulas; ranges over them. Only the members the add-in calls are here, plus
// what the host does itself (opening a workbook, activating a sheet or cell, the user functions it
// calculates formulas with). Formulas are calculated by Formulas.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlMousePointer
    {
        xlDefault = -4143,
        xlWait = 2,
        xlNorthwestArrow = 1,
        xlIBeam = 3
    }

    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook Wb);

    public delegate void AppEvents_WorkbookBeforeSaveEventHandler(Workbook Wb, bool SaveAsUI, ref bool Cancel);

    public delegate void AppEvents_WorkbookBeforeCloseEventHandler(Workbook Wb, ref bool Cancel);

    public delegate void AppEvents_SheetBeforeRightClickEventHandler(object Sh, Range Target, ref bool Cancel);

    public class Application
    {
        private readonly List<Workbook> workbooks = new List<Workbook>();

        public Application()
        {
            Cursor = XlMousePointer.xlDefault;
            Interactive = true;
        }

        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;

        public event AppEvents_WorkbookBeforeSaveEventHandler WorkbookBeforeSave;

        public event AppEvents_WorkbookBeforeCloseEventHandler WorkbookBeforeClose;

        public event AppEvents_SheetBeforeRightClickEventHandler SheetBeforeRightClick;

        /// <summary>
        /// The user functions formulas may call, by name (the host's part: what an add-in
        /// registers with Excel).
        /// </summary>
        public IDictionary<string, Func<object[], object>> Functions { get; } =
            new Dictionary<string, Func<object[], object>>(StringComparer.OrdinalIgnoreCase);

        public IReadOnlyList<Workbook> Workbooks => workbooks;

        public Workbook ActiveWorkbook { get; private set; }

        public Worksheet ActiveSheet => ActiveWorkbook?.ActiveSheet;

        public Range ActiveCell => ActiveSheet?.ActiveCell;

        /// <summary>
        /// The active workbook's sheets.
        /// </summary>
        public Sheets Sheets => ActiveWorkbook?.Worksheets;

        public XlMousePointer Cursor { get; set; }

        /// <summary>
        /// The handle of Excel's main window: none here.
        /// </summary>
        public int Hwnd => 0;

        public bool Interactive { get; set; }

        public object StatusBar { get; set; }

        public CommandBars CommandBars { get; } = new CommandBars();

        /// <summary>
        /// Opens a new workbook with one empty sheet and activates it. A path of "" is an unsaved
        /// workbook.
        /// </summary>
        public Workbook OpenWorkbook(string name, string path = "")
        {
            var workbook = new Workbook(this, name, path);
            workbook.Worksheets.Add("Sheet1");
            workbooks.Add(workbook);
            Activate(workbook);
            return workbook;
        }

        public void Activate(Workbook workbook)
        {
            ActiveWorkbook = workbook;
            Raise(WorkbookActivate, handler => handler(workbook));
        }

        /// <summary>
        /// The user right-clicks the cell; gives whether a handler cancelled the menu.
        /// </summary>
        public bool RightClick(Range target)
        {
            var cancel = false;
            Raise(SheetBeforeRightClick, handler => handler(target.Worksheet, target, ref cancel));
            return cancel;
        }

        /// <summary>
        /// Calls each handler of the event; as Excel does with its add-ins' handlers, one that
        /// fails does not stop Excel or the other handlers (its failure is traced).
        /// </summary>
        private static void Raise<T>(T handlers, Action<T> call) where T : Delegate
        {
            foreach (T handler in handlers?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    call(handler);
                }
                catch (Exception exception)
                {
                    System.Diagnostics.Trace.TraceWarning("An add-in's {0} handler failed: {1}", typeof(T).Name, exception);
                }
            }
        }

        /// <summary>
        /// Saves the workbook's sheets and document properties as text beside its path, unless a
        /// handler cancels; gives whether it was saved.
        /// </summary>
        public bool Save(Workbook workbook)
        {
            var cancel = false;
            WorkbookBeforeSave?.Invoke(workbook, false, ref cancel);
            if (!cancel)
            {
                workbook.SaveTo(Path.Combine(workbook.Path, workbook.Name));
            }

            return !cancel;
        }

        /// <summary>
        /// Closes the workbook unless a handler cancels; the next open one becomes active.
        /// </summary>
        public bool Close(Workbook workbook)
        {
            var cancel = false;
            WorkbookBeforeClose?.Invoke(workbook, ref cancel);
            if (cancel)
            {
                return false;
            }

            workbooks.Remove(workbook);
            if (ActiveWorkbook == workbook)
            {
                ActiveWorkbook = null;
                if (workbooks.Count > 0)
                {
                    Activate(workbooks[workbooks.Count - 1]);
                }
            }

            return true;
        }
    }

    public class Workbook
    {
        internal Workbook(Application application, string name, string path)
        {
            Application = application;
            Name = name;
            Path = path ?? string.Empty;
            Worksheets = new Sheets(this);
        }

        public Application Application { get; }

        public string Name { get; set; }

        public string Path { get; set; }

        public Sheets Worksheets { get; }

        public Worksheet ActiveSheet { get; set; }

        public object CustomDocumentProperties { get; } = new DocumentProperties();

        /// <summary>
        /// Refreshes the workbook's external data, which the stand-in has none of, and calculates
        /// its sheets.
        /// </summary>
        public void RefreshAll()
        {
            foreach (Worksheet sheet in Worksheets)
            {
                sheet.Calculate();
            }
        }

        internal void SaveTo(string file)
        {
            using (var writer = new StreamWriter(file))
            {
                foreach (DocumentProperty property in (DocumentProperties)CustomDocumentProperties)
                {
                    writer.WriteLine("property\t{0}\t{1}", property.Name, property.Value);
                }

                foreach (Worksheet sheet in Worksheets)
                {
                    foreach (var cell in sheet.FilledCells())
                    {
                        writer.WriteLine("{0}\t{1}\t{2}", sheet.Name, Formulas.Address(cell.Key.Item1, cell.Key.Item2), cell.Value.Formula);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A workbook's worksheets, numbered from 1 or found by name.
    /// </summary>
    public class Sheets : IEnumerable
    {
        private readonly Workbook workbook;
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        internal Sheets(Workbook workbook)
        {
            this.workbook = workbook;
        }

        public int Count => sheets.Count;

        public Worksheet this[object index]
        {
            get
            {
                if (index is int position)
                {
                    return sheets[position - 1];
                }

                var name = Convert.ToString(index);
                return sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))
                    ?? throw new ArgumentException("No sheet named " + name);
            }
        }

        /// <summary>
        /// Adds an empty sheet; the first one becomes the active sheet.
        /// </summary>
        public Worksheet Add(string name)
        {
            var sheet = new Worksheet(workbook, name);
            sheets.Add(sheet);
            if (workbook.ActiveSheet == null)
            {
                workbook.ActiveSheet = sheet;
            }

            return sheet;
        }

        public IEnumerator GetEnumerator() => sheets.ToList().GetEnumerator();
    }

    public interface _Worksheet
    {
        string Name { get; set; }

        Range UsedRange { get; }

        bool EnableCalculation { get; set; }

        void Calculate();
    }

    /// <summary>
    /// A sheet as a grid of cells, rows and columns counted from 1. A cell holds what was entered
    /// (its formula: text, a number, or "=..." for a formula) and its value.
    /// </summary>
    public class Worksheet : _Worksheet
    {
        private readonly Dictionary<Tuple<int, int>, Cell> cells = new Dictionary<Tuple<int, int>, Cell>();

        internal Worksheet(Workbook workbook, string name)
        {
            Parent = workbook;
            Name = name;
            ActiveCell = Cells(1, 1);
        }

        public Workbook Parent { get; }

        public string Name { get; set; }

        public bool EnableCalculation { get; set; } = true;

        public Range ActiveCell { get; set; }

        /// <summary>
        /// The smallest rectangle holding every filled cell; A1 on an empty sheet.
        /// </summary>
        public Range UsedRange
        {
            get
            {
                var filled = FilledCells().Select(c => c.Key).ToList();
                if (filled.Count == 0)
                {
                    return Cells(1, 1);
                }

                return new Range(this, filled.Min(k => k.Item1), filled.Min(k => k.Item2), filled.Max(k => k.Item1), filled.Max(k => k.Item2));
            }
        }

        public Range Cells(int row, int column) => new Range(this, row, column, row, column);

        /// <summary>
        /// The range of an address such as "B3", "$B$3" or "A1:C4" (cell2 gives the other corner).
        /// </summary>
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            var first = Formulas.ParseAddress(Convert.ToString(Cell1).Split(':')[0]);
            var lastText = Cell2 != null ? Convert.ToString(Cell2) : Convert.ToString(Cell1).Split(':').Last();
            var last = Formulas.ParseAddress(lastText);
            return new Range(this, Math.Min(first.Item1, last.Item1), Math.Min(first.Item2, last.Item2), Math.Max(first.Item1, last.Item1), Math.Max(first.Item2, last.Item2));
        }

        /// <summary>
        /// Calculates every formula of the sheet, unless its calculation is off.
        /// </summary>
        public void Calculate()
        {
            if (!EnableCalculation)
            {
                return;
            }

            foreach (var cell in FilledCells().ToList())
            {
                Calculate(cell.Value);
            }
        }

        internal void Calculate(Cell cell)
        {
            if (cell.IsFormula)
            {
                cell.Value = Formulas.Evaluate(this, cell.Formula.Substring(1));
            }
        }

        internal Cell GetCell(int row, int column, bool create)
        {
            var key = Tuple.Create(row, column);
            if (!cells.TryGetValue(key, out var cell) && create)
            {
                cell = new Cell();
                cells.Add(key, cell);
            }

            return cell;
        }

        internal IEnumerable<KeyValuePair<Tuple<int, int>, Cell>> FilledCells() =>
            cells.Where(c => !string.IsNullOrEmpty(c.Value.Formula)).OrderBy(c => c.Key.Item1).ThenBy(c => c.Key.Item2);
    }

    internal class Cell
    {
        private string formula = string.Empty;

        public string Formula
        {
            get { return formula; }
            set
            {
                formula = value ?? string.Empty;
                Value = IsFormula ? null : Formulas.Constant(formula);
            }
        }

        public bool IsFormula => formula.StartsWith("=", StringComparison.Ordinal);

        public object Value { get; set; }
    }

    /// <summary>
    /// A rectangle of a worksheet's cells. Formula, Value and Value2 of one cell are that cell's;
    /// of several cells, arrays numbered from 1 by row and column.
    /// </summary>
    public class Range
    {
        private readonly int top, left, bottom, right;

        internal Range(Worksheet worksheet, int top, int left, int bottom, int right)
        {
            Worksheet = worksheet;
            this.top = top;
            this.left = left;
            this.bottom = bottom;
            this.right = right;
        }

        public Worksheet Worksheet { get; }

        public int Row => top;

        public int Column => left;

        public int Count => (bottom - top + 1) * (right - left + 1);

        /// <summary>
        /// The cell to the right of the range's first cell.
        /// </summary>
        public Range Next => Worksheet.Cells(top, left + 1);

        /// <summary>
        /// What was entered: text, a number's text or "=..."; setting a cell's text that starts
        /// with "=" enters a formula, which is calculated at once.
        /// </summary>
        public dynamic Formula
        {
            get { return Read(cell => cell?.Formula ?? string.Empty); }
            set { Write(value); }
        }

        /// <summary>
        /// The cells' values: a formula's result, a number as double, text; empty cells give null.
        /// Setting it enters the value as if typed.
        /// </summary>
        public dynamic Value
        {
            get { return Read(cell => cell?.Value); }
            set { Write(value); }
        }

        public dynamic Value2
        {
            get { return Value; }
            set { Value = value; }
        }

        public void ClearContents()
        {
            ForEachCell((row, column) => { var cell = Worksheet.GetCell(row, column, false); if (cell != null) cell.Formula = string.Empty; });
        }

        public void Calculate()
        {
            ForEachCell((row, column) => { var cell = Worksheet.GetCell(row, column, false); if (cell != null) Worksheet.Calculate(cell); });
        }

        private object Read(Func<Cell, object> read)
        {
            if (Count == 1)
            {
                return read(Worksheet.GetCell(top, left, false));
            }

            var values = (object[,])Array.CreateInstance(typeof(object), new[] { bottom - top + 1, right - left + 1 }, new[] { 1, 1 });
            ForEachCell((row, column) => values[row - top + 1, column - left + 1] = read(Worksheet.GetCell(row, column, false)));
            return values;
        }

        private void Write(object value)
        {
            ForEachCell((row, column) =>
            {
                var cell = Worksheet.GetCell(row, column, true);
                cell.Formula = Formulas.Text(value);
                Worksheet.Calculate(cell);
            });
        }

        private void ForEachCell(Action<int, int> action)
        {
            for (var row = top; row <= bottom; row++)
            {
                for (var column = left; column <= right; column++)
                {
                    action(row, column);
                }
            }
        }
    }
}
