// Stand-in for Infragistics WPF's data grid (InfragisticsWPF.DataPresenter, commercial, not served
// here): XamDataGrid shows its DataSource in a WPF DataGrid, makes one DataRecord per item
// (raising InitializeRecord for each), and reports cell edits (CellChanged), column moves
// (FieldPositionChanged), sorting (Sorting), and the cells it shows (InitializeCellValuePresenter).
// It has no grouping, record filtering or child records: RecordExpanded and RecordFilterChanged are
// never raised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter.Events;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.DataPresenter
{
    public abstract class Record
    {
        public object DataItem { get; internal set; }

        public int Index { get; internal set; }
    }

    public class DataRecord : Record
    {
    }

    public class Field
    {
        public string Name { get; set; }

        public object Label { get; set; }

        public int Index { get; internal set; }
    }

    /// <summary>The header of a field.</summary>
    public class LabelPresenter : ContentControl
    {
    }

    /// <summary>The element that shows one cell.</summary>
    public class CellValuePresenter : ContentControl
    {
        public Field Field { get; internal set; }

        public DataRecord Record { get; internal set; }
    }

    public abstract class DataPresenterBase : Control
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource), typeof(IEnumerable), typeof(DataPresenterBase), new PropertyMetadata(null, (d, e) => ((DataPresenterBase)d).OnDataSourceChanged()));

        private readonly DataGrid grid = new DataGrid { AutoGenerateColumns = true, CanUserReorderColumns = true };
        private readonly List<DataRecord> records = new List<DataRecord>();

        protected DataPresenterBase()
        {
            AddVisualChild(grid);
            grid.CellEditEnding += (s, e) =>
            {
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    CellChanged?.Invoke(this, new CellChangedEventArgs(RecordOf(e.Row.Item), FieldOf(e.Column)));
                }
            };
            grid.ColumnReordered += (s, e) => FieldPositionChanged?.Invoke(this, new FieldPositionChangedEventArgs(FieldOf(e.Column)));
            grid.Sorting += (s, e) =>
            {
                var args = new SortingEventArgs(FieldOf(e.Column));
                Sorting?.Invoke(this, args);
                e.Handled = args.Cancel;
            };
            grid.LoadingRow += (s, e) => InitializeRecord?.Invoke(this, new InitializeRecordEventArgs(RecordOf(e.Row.Item)));
            grid.AutoGeneratingColumn += (s, e) => e.Column.Header = e.PropertyName;
            grid.Loaded += (s, e) =>
            {
                foreach (var column in grid.Columns)
                {
                    foreach (var record in records)
                    {
                        if (column.GetCellContent(record.DataItem) is FrameworkElement content)
                        {
                            var presenter = new CellValuePresenter { Field = FieldOf(column), Record = record, Content = content.DataContext };
                            InitializeCellValuePresenter?.Invoke(this, new InitializeCellValuePresenterEventArgs(presenter));
                        }
                    }
                }
            };
        }

        public event EventHandler<CellChangedEventArgs> CellChanged;

        public event EventHandler<FieldPositionChangedEventArgs> FieldPositionChanged;

        public event EventHandler<InitializeCellValuePresenterEventArgs> InitializeCellValuePresenter;

        public event EventHandler<InitializeRecordEventArgs> InitializeRecord;

        public event EventHandler<RecordExpandedEventArgs> RecordExpanded
        {
            add { }
            remove { }
        }

        public event EventHandler<RecordFilterChangedEventArgs> RecordFilterChanged
        {
            add { }
            remove { }
        }

        public event EventHandler<SortingEventArgs> Sorting;

        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }

        public IReadOnlyList<DataRecord> Records => records;

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => grid;

        protected override Size MeasureOverride(Size constraint)
        {
            grid.Measure(constraint);
            return grid.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            grid.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private void OnDataSourceChanged()
        {
            records.Clear();
            records.AddRange((DataSource?.Cast<object>() ?? Enumerable.Empty<object>()).Select((item, index) => new DataRecord { DataItem = item, Index = index }));
            grid.ItemsSource = DataSource;
        }

        private DataRecord RecordOf(object item) => records.FirstOrDefault(r => Equals(r.DataItem, item)) ?? new DataRecord { DataItem = item, Index = -1 };

        private Field FieldOf(DataGridColumn column) => new Field { Name = column.SortMemberPath, Label = column.Header, Index = column.DisplayIndex };
    }

    public class XamDataGrid : DataPresenterBase
    {
    }
}

namespace Infragistics.Windows.DataPresenter.Events
{
    public class CellChangedEventArgs : RoutedEventArgs
    {
        public CellChangedEventArgs(DataRecord record, Field field)
        {
            Record = record;
            Field = field;
        }

        public DataRecord Record { get; }

        public Field Field { get; }
    }

    public class FieldPositionChangedEventArgs : RoutedEventArgs
    {
        public FieldPositionChangedEventArgs(Field field)
        {
            Field = field;
        }

        public Field Field { get; }
    }

    public class InitializeCellValuePresenterEventArgs : RoutedEventArgs
    {
        public InitializeCellValuePresenterEventArgs(CellValuePresenter cellValuePresenter)
        {
            CellValuePresenter = cellValuePresenter;
        }

        public CellValuePresenter CellValuePresenter { get; }
    }

    public class InitializeRecordEventArgs : RoutedEventArgs
    {
        public InitializeRecordEventArgs(Record record)
        {
            Record = record;
        }

        public Record Record { get; }
    }

    public class RecordExpandedEventArgs : RoutedEventArgs
    {
        public Record Record { get; set; }
    }

    public class RecordFilterChangedEventArgs : RoutedEventArgs
    {
    }

    public class SortingEventArgs : RoutedEventArgs
    {
        public SortingEventArgs(Field field)
        {
            Field = field;
        }

        public Field Field { get; }

        public bool Cancel { get; set; }
    }
}
