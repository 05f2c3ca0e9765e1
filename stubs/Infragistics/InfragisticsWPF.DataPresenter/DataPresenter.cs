// Stand-in for Infragistics WPF's data grid (InfragisticsWPF.DataPresenter, commercial, not served
// here): XamDataGrid shows its DataSource in a WPF DataGrid and makes one DataRecord per item
// (raising InitializeRecord for each, also for items added to an observable source later). It keeps
// an active record (RecordActivated; the active cell raises CellActivated), a selection of records
// and cells that follows the grid's rows (SelectedItemsChanged), the sort of its field layout
// (SortedFields, Sorting and Sorted), cell edits (EditModeStarting, CellChanged), column moves
// (FieldPositionChanged), the commands that toggle the active record's selection and delete the
// selected records from the source (RecordsDeleting, RecordsDeleted), and the record filters of its
// first field layout (only the items passing them are shown; the first layout its XAML declares
// takes the place of the grid's own empty one). Each cell is shown inside a
// CellValuePresenter (InitializeCellValuePresenter). It has no grouping, filter row, child records
// or cell measuring: RecordExpanded and RecordFilterChanged are never raised.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Infragistics.Windows.DataPresenter.Events;
using Infragistics.Windows.Selection;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.Selection
{
    /// <summary>A record or cell that can be selected.</summary>
    public interface ISelectableItem
    {
        bool IsSelected { get; set; }
    }
}

namespace Infragistics.Windows.DataPresenter
{
    public abstract partial class Record : ISelectableItem
    {
        public object DataItem { get; internal set; }

        public int Index { get; internal set; }

        public DataPresenterBase DataPresenter { get; internal set; }

        public object Tag { get; set; }

        /// <summary>What the record is: this stand-in makes data records only (no grouping).</summary>
        public virtual RecordType RecordType => RecordType.DataRecord;

        /// <summary>The outermost group the record is in (null: this stand-in does not group).</summary>
        public GroupByRecord TopLevelGroup => null;

        public bool IsSelected
        {
            get => DataPresenter != null && DataPresenter.SelectedItems.Records.Contains(this);
            set
            {
                if (DataPresenter == null || value == IsSelected)
                {
                    return;
                }

                if (value)
                {
                    DataPresenter.SelectedItems.Records.Add(this);
                }
                else
                {
                    DataPresenter.SelectedItems.Records.Remove(this);
                }
            }
        }

        public bool IsActive
        {
            get => DataPresenter != null && DataPresenter.ActiveRecord == this;
            set
            {
                if (DataPresenter != null)
                {
                    if (value)
                    {
                        DataPresenter.ActiveRecord = this;
                    }
                    else if (IsActive)
                    {
                        DataPresenter.ActiveRecord = null;
                    }
                }
            }
        }

        /// <summary>Moves the record to where the current sort puts it.</summary>
        public void RefreshSortPosition() => DataPresenter?.RefreshSortPosition(this);

        /// <summary>Writes a value to the field's property of the data item (converted to the property's type).</summary>
        public bool SetCellValue(Field field, object value, bool suppressCellDataError)
        {
            var property = DataItem != null && field?.Name != null ? TypeDescriptor.GetProperties(DataItem)[field.Name] : null;
            if (property == null || property.IsReadOnly)
            {
                return false;
            }

            try
            {
                var converted = value == null || property.PropertyType.IsInstanceOfType(value) ? value : property.Converter.ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, value);
                property.SetValue(DataItem, converted);
                return true;
            }
            catch (Exception) when (suppressCellDataError)
            {
                return false;
            }
        }
    }

    public class DataRecord : Record
    {
        /// <summary>The index of the record's data item in the data source.</summary>
        public int DataItemIndex => DataPresenter?.DataSource?.Cast<object>().TakeWhile(item => !Equals(item, DataItem)).Count() ?? -1;

        /// <summary>The records the record belongs to.</summary>
        public RecordCollection ParentCollection => DataPresenter?.Records;

        /// <summary>The group the record is in (null: this stand-in does not group).</summary>
        public GroupByRecord ParentRecord => null;

        /// <summary>Whether the record was taken out of its presenter (its item deleted or gone from the source).</summary>
        public bool IsDeleted { get; internal set; }

        /// <summary>The record's value of the field (read from the data item's property of the field's name).</summary>
        public object GetCellValue(Field field) => new Cell(this, field).Value;
    }

    public enum RecordType
    {
        DataRecord,
        GroupByField,
        GroupByFieldLayout
    }

    /// <summary>A group of records sharing a value (never made by this stand-in, which does not group).</summary>
    public partial class GroupByRecord : Record
    {
        public override RecordType RecordType => RecordType.GroupByField;

        public object Value { get; set; }

        public bool IsExpanded { get; set; }

        /// <summary>The group's caption.</summary>
        public string Description { get; set; }

        /// <summary>The field whose value the group's records share.</summary>
        public Field GroupByField { get; set; }
    }

    public class FieldItem
    {
        public string Name { get; set; }
    }

    public enum FieldLengthUnitType
    {
        Auto,
        Pixel,
        Star
    }

    public struct FieldLength
    {
        /// <summary>A width in pixels.</summary>
        public FieldLength(double value) : this(value, FieldLengthUnitType.Pixel)
        {
        }

        public FieldLength(double value, FieldLengthUnitType unitType)
        {
            Value = value;
            UnitType = unitType;
        }

        public double Value { get; }

        public FieldLengthUnitType UnitType { get; }
    }

    /// <summary>How a field's cells are edited.</summary>
    public class FieldSettings
    {
        public Type EditAsType { get; set; }

        public Type EditorType { get; set; }

        public bool? AllowEdit { get; set; }

        public Style EditorStyle { get; set; }

        public Style LabelPresenterStyle { get; set; }
    }

    public class Field : FieldItem
    {
        public object Label { get; set; }

        public int Index { get; internal set; }

        /// <summary>The field layout the field is in.</summary>
        public FieldLayout Owner { get; internal set; }

        public object Tag { get; set; }

        public Type DataType { get; set; } = typeof(object);

        public object ToolTip { get; set; }

        public TextAlignment? LabelTextAlignment { get; set; }

        public HorizontalAlignment? HorizontalContentAlignment { get; set; }

        public FieldLength? Width { get; set; }

        /// <summary>The binding the field's cells read their value through (instead of the field's name).</summary>
        public BindingBase AlternateBinding { get; set; }

        public FieldSettings Settings { get; } = new FieldSettings();

        /// <summary>Whether a paste leaves the field's cells alone.</summary>
        public bool DisallowModificationViaClipboard { get; set; }

        /// <summary>The editor the field's cells are edited in (a text editor unless the settings name one).</summary>
        public Type EditorTypeResolved => Settings.EditorType ?? typeof(Infragistics.Windows.Editors.XamTextEditor);

        /// <summary>The field's place among its layout's columns (kept: the stand-in's columns are the grid's own).</summary>
        public int ActualPosition { get; set; }

        /// <summary>The width of the field's cells: the pixel width set on the field (0 while none is; the stand-in does not measure cells).</summary>
        public double CellWidthResolved => Width.HasValue && Width.Value.UnitType == FieldLengthUnitType.Pixel ? Width.Value.Value : 0d;

        /// <summary>Sizes the field to its content: its width becomes Auto.</summary>
        public void PerformAutoSize(FieldAutoSizeOptions options, FieldAutoSizeScope scope) => Width = new FieldLength(0d, FieldLengthUnitType.Auto);
    }

    public enum FieldAutoSizeOptions
    {
        All
    }

    public enum FieldAutoSizeScope
    {
        AllRecords
    }

    /// <summary>The fields of a layout, by position and by name; each knows its layout and index.</summary>
    public class FieldCollection : ObservableCollection<Field>
    {
        private readonly FieldLayout owner;

        internal FieldCollection(FieldLayout owner)
        {
            this.owner = owner;
        }

        public Field this[string name] => this.FirstOrDefault(f => f.Name == name);

        protected override void InsertItem(int index, Field item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
            Reindex();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Reindex();
        }

        private void Reindex()
        {
            for (int i = 0; i < Count; i++)
            {
                this[i].Index = i;
            }
        }
    }

    /// <summary>One cell: a record's value of a field.</summary>
    public class Cell : ISelectableItem
    {
        internal Cell(DataRecord record, Field field)
        {
            Record = record;
            Field = field;
        }

        public DataRecord Record { get; }

        public Field Field { get; }

        public DataPresenterBase DataPresenter => Record?.DataPresenter;

        /// <summary>The record's value of the field (read from the data item's property of the field's name).</summary>
        public object Value
        {
            get
            {
                var property = Record?.DataItem != null && Field?.Name != null ? TypeDescriptor.GetProperties(Record.DataItem)[Field.Name] : null;
                return property?.GetValue(Record.DataItem);
            }
        }

        /// <summary>The value as the field's data type (the value when it does not convert).</summary>
        public object ConvertedValue
        {
            get
            {
                var value = Value;
                var type = Nullable.GetUnderlyingType(Field?.DataType ?? typeof(object)) ?? Field?.DataType;
                if (value == null || type == null || type.IsInstanceOfType(value))
                {
                    return value;
                }

                try
                {
                    return Convert.ChangeType(value, type, System.Globalization.CultureInfo.CurrentCulture);
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
                {
                    return value;
                }
            }
        }

        public bool IsSelected
        {
            get => Record.DataPresenter != null && Record.DataPresenter.SelectedItems.Cells.Contains(this);
            set
            {
                var presenter = Record.DataPresenter;
                if (presenter == null || value == IsSelected)
                {
                    return;
                }

                if (value)
                {
                    presenter.SelectedItems.Cells.Add(this);
                }
                else
                {
                    presenter.SelectedItems.Cells.Remove(this);
                }
            }
        }

        /// <summary>Ends the editing of the cell, keeping the edited value.</summary>
        public bool EndEditMode() => Record.DataPresenter?.CommitCellEdit() ?? false;

        public override bool Equals(object obj) => obj is Cell other && other.Record == Record && other.Field?.Name == Field?.Name;

        public override int GetHashCode() => (Record?.GetHashCode() ?? 0) ^ (Field?.Name?.GetHashCode() ?? 0);
    }

    /// <summary>The selected records and cells of a data presenter; enumerates the records, then the cells.</summary>
    public class SelectedItemHolder : IEnumerable
    {
        public SelectedRecordCollection Records { get; } = new SelectedRecordCollection();

        public ObservableCollection<Cell> Cells { get; } = new ObservableCollection<Cell>();

        public IEnumerator GetEnumerator() => Records.Cast<object>().Concat(Cells).GetEnumerator();
    }

    /// <summary>The selected records; AddRange selects several at once (those not yet selected).</summary>
    public class SelectedRecordCollection : ObservableCollection<Record>
    {
        public void AddRange(IEnumerable<Record> records)
        {
            foreach (var record in records.Where(r => !Contains(r)).ToList())
            {
                Add(record);
            }
        }
    }

    /// <summary>The records of a data presenter, in the order of its source.</summary>
    public class RecordCollection : ObservableCollection<Record>
    {
    }

    /// <summary>The sort of a field: the field's name and the direction.</summary>
    public class FieldSortDescription
    {
        public string FieldName { get; set; }

        public ListSortDirection Direction { get; set; }

        public bool IsGroupBy { get; set; }
    }

    /// <summary>The sorts of a layout, outermost first; by position and by field name.</summary>
    public class FieldSortDescriptionCollection : ObservableCollection<FieldSortDescription>
    {
        public FieldSortDescription this[string fieldName] => this.FirstOrDefault(s => s.FieldName == fieldName);
    }

    /// <summary>
    /// A grid's field layouts. The grid starts with an empty layout of its own; the first layout
    /// added before the grid is initialized (from its XAML) takes that one's place.
    /// </summary>
    public class FieldLayoutCollection : ObservableCollection<FieldLayout>
    {
        private readonly DataPresenterBase owner;
        private FieldLayout initial;

        internal FieldLayoutCollection(DataPresenterBase owner)
        {
            this.owner = owner;
            initial = new FieldLayout { DataPresenter = owner };
            base.InsertItem(0, initial);
            owner.FollowFirstLayout(initial);
        }

        protected override void InsertItem(int index, FieldLayout item)
        {
            item.DataPresenter = owner;
            if (initial != null && !owner.IsInitialized && Count == 1 && this[0] == initial && initial.Fields.Count == 0 && initial.SortedFields.Count == 0 && initial.RecordFilters.Count == 0)
            {
                initial = null;
                SetItem(0, item);
                owner.FollowFirstLayout(item);
                owner.ApplyFirstLayout();
                return;
            }

            initial = null;
            base.InsertItem(index, item);
        }
    }

    /// <summary>A field layout: the fields its records are sorted by, outermost first.</summary>
    public class FieldLayout
    {
        public FieldLayout()
        {
            Fields = new FieldCollection(this);
        }

        public FieldCollection Fields { get; }

        public FieldSortDescriptionCollection SortedFields { get; } = new FieldSortDescriptionCollection();

        /// <summary>The layout's name among the grid's layouts.</summary>
        public object Key { get; set; }

        /// <summary>The grid whose layout this is.</summary>
        public DataPresenterBase DataPresenter { get; internal set; }

        /// <summary>The filters the layout's records must all pass (the grid shows only those that do).</summary>
        public ObservableCollection<RecordFilter> RecordFilters { get; } = new ObservableCollection<RecordFilter>();
    }

    /// <summary>A filter on one field: the record's value of the field must meet the conditions.</summary>
    public class RecordFilter
    {
        public string FieldName { get; set; }

        public Field Field { get; set; }

        public Infragistics.Windows.Controls.ConditionGroup Conditions { get; } = new Infragistics.Windows.Controls.ConditionGroup();

        internal bool Matches(object dataItem)
        {
            var property = dataItem != null && FieldName != null ? TypeDescriptor.GetProperties(dataItem)[FieldName] : null;
            return Conditions.IsMatch(property?.GetValue(dataItem), new Infragistics.Windows.Controls.ConditionEvaluationContext());
        }
    }

    /// <summary>The element that shows a record (none for group records: this stand-in does not group).</summary>
    public class RecordPresenter : Control
    {
        public static RecordPresenter FromRecord(Record record) => null;
    }

    /// <summary>The area the grouped fields' labels are dragged to (never made by this stand-in, which does not group).</summary>
    public class GroupByAreaMulti : Control
    {
    }

    public enum GroupByAreaLocation
    {
        AboveDataArea,
        BelowDataArea
    }

    public enum AllowClipboardOperations
    {
        None,
        Cut
    }

    public class FieldLayoutSettings
    {
        internal event EventHandler Changed;

        private bool copyFieldLabelsToClipboard;

        public AllowClipboardOperations AllowClipboardOperations { get; set; }

        /// <summary>Whether copied cells take their field labels with them.</summary>
        public bool CopyFieldLabelsToClipboard
        {
            get => copyFieldLabelsToClipboard;
            set
            {
                copyFieldLabelsToClipboard = value;
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public static class DataPresenterCommands
    {
        public static readonly RoutedCommand ToggleActiveRecordSelectionState = new RoutedCommand(nameof(ToggleActiveRecordSelectionState), typeof(DataPresenterCommands));

        public static readonly RoutedCommand DeleteSelectedDataRecords = new RoutedCommand(nameof(DeleteSelectedDataRecords), typeof(DataPresenterCommands));

        public static readonly RoutedCommand Paste = new RoutedCommand(nameof(Paste), typeof(DataPresenterCommands));
    }

    /// <summary>The header of a field.</summary>
    public class LabelPresenter : ContentControl
    {
        public Field Field { get; set; }
    }

    /// <summary>The element that shows one cell (inside the grid's cell).</summary>
    public class CellValuePresenter : ContentControl
    {
        private Field assignedField;
        private DataRecord assignedRecord;

        public Field Field
        {
            get => assignedField ?? (GridCell?.Column != null ? DataPresenter?.FieldOf(GridCell.Column) : null);
            internal set => assignedField = value;
        }

        public DataRecord Record
        {
            get => assignedRecord ?? (GridCell != null ? DataPresenter?.RecordFor(GridCell.DataContext) as DataRecord : null);
            internal set => assignedRecord = value;
        }

        /// <summary>The data presenter the cell is shown in.</summary>
        public DataPresenterBase DataPresenter => Ancestor<DataPresenterBase>(this);

        /// <summary>Whether the cell is the grid's current cell; setting it makes it so.</summary>
        public bool IsActive
        {
            get
            {
                var grid = Ancestor<DataGrid>(this);
                var cell = GridCell;
                return grid != null && cell != null && grid.CurrentCell.Column == cell.Column && Equals(grid.CurrentCell.Item, cell.DataContext);
            }

            set
            {
                var grid = Ancestor<DataGrid>(this);
                var cell = GridCell;
                if (value && grid != null && cell != null)
                {
                    grid.CurrentCell = new DataGridCellInfo(cell.DataContext, cell.Column);
                }
            }
        }

        private DataGridCell GridCell => Ancestor<DataGridCell>(this);

        internal static T Ancestor<T>(DependencyObject element) where T : DependencyObject
        {
            do
            {
                element = element is Visual ? VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
            }
            while (element != null && !(element is T));

            return (T)element;
        }
    }

    public abstract class DataPresenterBase : Control
    {
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register(
            nameof(DataSource), typeof(IEnumerable), typeof(DataPresenterBase), new PropertyMetadata(null, (d, e) => ((DataPresenterBase)d).OnDataSourceChanged(e.OldValue as INotifyCollectionChanged)));

        private readonly PresenterGrid grid;
        private Record activeRecord;
        private bool syncingSelection;

        protected DataPresenterBase()
        {
            grid = new PresenterGrid(this);
            AddVisualChild(grid);
            FieldLayouts = new FieldLayoutCollection(this);
            FieldLayoutSettings.Changed += (s, e) => grid.ClipboardCopyMode = FieldLayoutSettings.CopyFieldLabelsToClipboard ? DataGridClipboardCopyMode.IncludeHeader : DataGridClipboardCopyMode.ExcludeHeader;
            SelectedItems.Records.CollectionChanged += (s, e) => OnSelectedRecordsChanged();
            SelectedItems.Cells.CollectionChanged += (s, e) => SelectedItemsChanged?.Invoke(this, new SelectedItemsChangedEventArgs());
            grid.CellEditEnding += (s, e) =>
            {
                if (e.EditAction == DataGridEditAction.Commit)
                {
                    var editor = e.EditingElement as Infragistics.Windows.Editors.ValueEditor ?? FindEditor(e.EditingElement);
                    CellChanged?.Invoke(this, new CellChangedEventArgs(RecordFor(e.Row.Item) as DataRecord, FieldOf(e.Column)) { Editor = editor });
                }
            };
            grid.BeginningEdit += (s, e) =>
            {
                var args = new EditModeStartingEventArgs(new Cell(RecordFor(e.Row.Item) as DataRecord, FieldOf(e.Column)));
                EditModeStarting?.Invoke(this, args);
                e.Cancel = args.Cancel;
            };
            grid.ColumnReordered += (s, e) => FieldPositionChanged?.Invoke(this, new FieldPositionChangedEventArgs(FieldOf(e.Column)));
            grid.AutoGeneratingColumn += (s, e) => e.Column.Header = e.PropertyName;
            grid.SelectionChanged += (s, e) =>
            {
                if (!syncingSelection)
                {
                    syncingSelection = true;
                    foreach (var record in e.RemovedItems.Cast<object>().Select(RecordFor).Where(r => r != null))
                    {
                        SelectedItems.Records.Remove(record);
                    }

                    foreach (var record in e.AddedItems.Cast<object>().Select(RecordFor).Where(r => r != null && !SelectedItems.Records.Contains(r)))
                    {
                        SelectedItems.Records.Add(record);
                    }

                    syncingSelection = false;
                }
            };
            grid.CurrentCellChanged += (s, e) =>
            {
                var record = grid.CurrentCell.Item != null ? RecordFor(grid.CurrentCell.Item) : null;
                if (record != null)
                {
                    ActiveRecord = record;
                    if (grid.CurrentCell.Column != null)
                    {
                        CellActivated?.Invoke(this, new CellActivatedEventArgs(new Cell(record as DataRecord, FieldOf(grid.CurrentCell.Column))));
                    }
                }
            };
        }

        public event EventHandler<CellChangedEventArgs> CellChanged;

        public event EventHandler<CellActivatedEventArgs> CellActivated;

        public event EventHandler<EditModeStartingEventArgs> EditModeStarting;

        public event EventHandler<FieldPositionChangedEventArgs> FieldPositionChanged;

        public event EventHandler<InitializeCellValuePresenterEventArgs> InitializeCellValuePresenter;

        public event EventHandler<InitializeRecordEventArgs> InitializeRecord;

        public event EventHandler<RecordActivatedEventArgs> RecordActivated;

        public event EventHandler<RecordsDeletingEventArgs> RecordsDeleting;

        public event EventHandler<RecordsDeletedEventArgs> RecordsDeleted;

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

        public event EventHandler<SelectedItemsChangedEventArgs> SelectedItemsChanged;

        public event EventHandler<SortingEventArgs> Sorting;

        /// <summary>Raised before one of the <see cref="DataPresenterCommands"/> runs; a handler may cancel it.</summary>
        public event EventHandler<Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs> ExecutingCommand;

        /// <summary>Raised when a paste cannot write its values.</summary>
        public event EventHandler<ClipboardOperationErrorEventArgs> ClipboardOperationError;

        public event EventHandler<SortedEventArgs> Sorted;

        public IEnumerable DataSource { get => (IEnumerable)GetValue(DataSourceProperty); set => SetValue(DataSourceProperty, value); }

        public RecordCollection Records { get; } = new RecordCollection();

        public SelectedItemHolder SelectedItems { get; } = new SelectedItemHolder();

        public FieldLayoutCollection FieldLayouts { get; }

        /// <summary>Where the area of grouped fields' labels is (kept: this stand-in shows no such area).</summary>
        public GroupByAreaLocation GroupByAreaLocation { get; set; }

        public FieldLayoutSettings FieldLayoutSettings { get; } = new FieldLayoutSettings();

        public FieldLayout DefaultFieldLayout => FieldLayouts[0];

        /// <summary>The items of a grid given no DataSource (this stand-in shows its DataSource only).</summary>
        public ObservableCollection<object> DataItems { get; } = new ObservableCollection<object>();

        /// <summary>The grid's current cell (null when there is none; setting null clears it).</summary>
        public Cell ActiveCell
        {
            get => grid.CurrentCell.Column != null && grid.CurrentCell.Item != null && RecordFor(grid.CurrentCell.Item) is DataRecord record
                ? new Cell(record, FieldOf(grid.CurrentCell.Column)) : null;
            set => grid.CurrentCell = value?.Record == null
                ? new DataGridCellInfo()
                : new DataGridCellInfo(value.Record.DataItem, grid.Columns.FirstOrDefault(c => FieldOf(c)?.Name == value.Field?.Name));
        }

        /// <summary>The records in the order they are shown (after sorting).</summary>
        public IEnumerable<Record> ViewableRecords => grid.Items.Cast<object>().Select(RecordFor).Where(r => r != null).ToList();

        /// <summary>The active record; setting another one raises RecordActivated.</summary>
        public Record ActiveRecord
        {
            get => activeRecord;
            set
            {
                if (value == activeRecord)
                {
                    return;
                }

                activeRecord = value;
                if (value != null)
                {
                    if (!Equals(grid.CurrentItem, value.DataItem))
                    {
                        grid.CurrentItem = value.DataItem;
                    }

                    RecordActivated?.Invoke(this, new RecordActivatedEventArgs(value));
                }
            }
        }

        protected override int VisualChildrenCount => 1;

        /// <summary>Runs one of the <see cref="DataPresenterCommands"/>.</summary>
        public bool ExecuteCommand(RoutedCommand command)
        {
            var executing = Sourced(new Infragistics.Windows.Controls.Events.ExecutingCommandEventArgs(command, null));
            ExecutingCommand?.Invoke(this, executing);
            if (executing.Cancel)
            {
                return false;
            }

            if (command == DataPresenterCommands.Paste)
            {
                return PasteFromClipboard();
            }

            if (command == DataPresenterCommands.ToggleActiveRecordSelectionState)
            {
                if (ActiveRecord == null)
                {
                    return false;
                }

                ActiveRecord.IsSelected = !ActiveRecord.IsSelected;
                return true;
            }

            if (command == DataPresenterCommands.DeleteSelectedDataRecords)
            {
                return DeleteSelectedDataRecords();
            }

            return false;
        }

        public void BringRecordIntoView(Record record)
        {
            if (record?.DataItem != null)
            {
                grid.ScrollIntoView(record.DataItem);
            }
        }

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

        internal Record RecordFor(object item) => Records.FirstOrDefault(r => Equals(r.DataItem, item));

        internal Field FieldOf(DataGridColumn column) => DefaultFieldLayout.Fields[column.SortMemberPath] ?? new Field { Name = column.SortMemberPath, Label = column.Header, Index = column.DisplayIndex, Owner = DefaultFieldLayout };

        private static readonly RoutedEvent PresenterEvent = EventManager.RegisterRoutedEvent("PresenterEvent", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(DataPresenterBase));

        /// <summary>Makes this presenter the source of event arguments raised outside WPF's routing.</summary>
        private T Sourced<T>(T args) where T : RoutedEventArgs
        {
            args.RoutedEvent = PresenterEvent;
            args.Source = this;
            return args;
        }

        /// <summary>Writes the clipboard's tab-separated rows into the records from the active cell on, skipping fields that disallow it.</summary>
        private bool PasteFromClipboard()
        {
            var start = ActiveCell;
            var text = Clipboard.ContainsText() ? Clipboard.GetText() : null;
            if (start == null || string.IsNullOrEmpty(text))
            {
                return false;
            }

            var columns = grid.Columns.OrderBy(c => c.DisplayIndex).Select(FieldOf).ToList();
            var records = ViewableRecords.ToList();
            int firstColumn = columns.FindIndex(f => f.Name == start.Field.Name), firstRow = records.IndexOf(start.Record);
            var rows = text.TrimEnd('\r', '\n').Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            bool failed = false;
            for (int r = 0; r < rows.Length && firstRow + r < records.Count; r++)
            {
                var values = rows[r].Split('\t');
                for (int c = 0; c < values.Length && firstColumn + c < columns.Count; c++)
                {
                    var field = columns[firstColumn + c];
                    failed |= field.DisallowModificationViaClipboard || !records[firstRow + r].SetCellValue(field, values[c], true);
                }
            }

            if (failed)
            {
                ClipboardOperationError?.Invoke(this, Sourced(new ClipboardOperationErrorEventArgs("The clipboard's values could not all be pasted.")));
            }

            return !failed;
        }

        internal void RefreshSortPosition(Record record)
        {
            if (grid.Items.SortDescriptions.Count > 0 && grid.Items is IEditableCollectionView view && view.CanRemove && !view.IsAddingNew && !view.IsEditingItem && grid.Items.Contains(record.DataItem))
            {
                // Committing an edit of the item puts it where the view's sort places it.
                view.EditItem(record.DataItem);
                view.CommitEdit();
            }
        }

        internal bool CommitCellEdit() => grid.CommitEdit(DataGridEditingUnit.Cell, true);

        private static Infragistics.Windows.Editors.ValueEditor FindEditor(DependencyObject element)
        {
            for (int i = 0; element != null && i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                var editor = child as Infragistics.Windows.Editors.ValueEditor ?? FindEditor(child);
                if (editor != null)
                {
                    return editor;
                }
            }

            return null;
        }

        internal void OnInitializeCellValuePresenter(CellValuePresenter presenter) => InitializeCellValuePresenter?.Invoke(this, new InitializeCellValuePresenterEventArgs(presenter));

        /// <summary>Sorts by a column the user clicked, unless a Sorting handler cancels; then raises Sorted.</summary>
        internal void OnGridSorting(DataGridSortingEventArgs e, Action sortByGrid)
        {
            var args = new SortingEventArgs(FieldOf(e.Column));
            Sorting?.Invoke(this, args);
            if (args.Cancel)
            {
                e.Handled = true;
                return;
            }

            sortByGrid();
            var sorted = FieldLayouts[0].SortedFields;
            sorted.Clear();
            if (e.Column.SortDirection.HasValue)
            {
                sorted.Add(new FieldSortDescription { FieldName = e.Column.SortMemberPath, Direction = e.Column.SortDirection.Value });
            }

            Sorted?.Invoke(this, Sourced(new SortedEventArgs(sorted.FirstOrDefault())));
        }

        private void ApplySort()
        {
            grid.Items.SortDescriptions.Clear();
            foreach (var sort in FieldLayouts[0].SortedFields)
            {
                grid.Items.SortDescriptions.Add(new SortDescription(sort.FieldName, sort.Direction));
            }

            foreach (var column in grid.Columns)
            {
                column.SortDirection = FieldLayouts[0].SortedFields.FirstOrDefault(s => s.FieldName == column.SortMemberPath)?.Direction;
            }
        }

        /// <summary>Sorts and filters the records by the first layout's sorts and record filters.</summary>
        internal void FollowFirstLayout(FieldLayout layout)
        {
            layout.SortedFields.CollectionChanged += (s, e) => { if (FieldLayouts.Count > 0 && FieldLayouts[0] == layout) ApplySort(); };
            layout.RecordFilters.CollectionChanged += (s, e) => { if (FieldLayouts.Count > 0 && FieldLayouts[0] == layout) ApplyRecordFilters(); };
        }

        /// <summary>Applies the first layout's sorts and record filters as they stand.</summary>
        internal void ApplyFirstLayout()
        {
            ApplySort();
            ApplyRecordFilters();
        }

        /// <summary>Shows only the items that pass every record filter of the first layout.</summary>
        private void ApplyRecordFilters()
        {
            var filters = FieldLayouts[0].RecordFilters.ToList();
            grid.Items.Filter = filters.Count == 0 ? null : item => filters.All(filter => filter.Matches(item));
        }

        private bool DeleteSelectedDataRecords()
        {
            var selected = SelectedItems.Records.OfType<DataRecord>().ToList();
            if (selected.Count == 0)
            {
                return false;
            }

            var deleting = new RecordsDeletingEventArgs(selected);
            RecordsDeleting?.Invoke(this, deleting);
            if (deleting.Cancel)
            {
                return false;
            }

            if (DataSource is IList list && !list.IsReadOnly && !list.IsFixedSize)
            {
                foreach (var record in selected.Where(r => list.Contains(r.DataItem)))
                {
                    list.Remove(record.DataItem);
                }
            }

            // A source that does not report its changes keeps its items; the records go all the same.
            foreach (var record in selected.Where(Records.Contains))
            {
                RemoveRecord(record);
            }

            RecordsDeleted?.Invoke(this, new RecordsDeletedEventArgs());
            return true;
        }

        private void OnSelectedRecordsChanged()
        {
            if (!syncingSelection && grid.SelectionMode == DataGridSelectionMode.Extended)
            {
                syncingSelection = true;
                grid.SelectedItems.Clear();
                foreach (var record in SelectedItems.Records.Where(r => grid.Items.Contains(r.DataItem)))
                {
                    grid.SelectedItems.Add(record.DataItem);
                }

                syncingSelection = false;
            }

            SelectedItemsChanged?.Invoke(this, new SelectedItemsChangedEventArgs());
        }

        private void OnDataSourceChanged(INotifyCollectionChanged oldSource)
        {
            if (oldSource != null)
            {
                oldSource.CollectionChanged -= OnSourceCollectionChanged;
            }

            ActiveRecord = null;
            SelectedItems.Records.Clear();
            SelectedItems.Cells.Clear();
            Records.Clear();
            grid.ItemsSource = DataSource;
            foreach (var item in DataSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                AddRecord(item, Records.Count);
            }

            if (DataSource is INotifyCollectionChanged source)
            {
                source.CollectionChanged += OnSourceCollectionChanged;
            }
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset || e.Action == NotifyCollectionChangedAction.Move)
            {
                OnDataSourceChanged(null);
                return;
            }

            foreach (var item in e.OldItems?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var record = RecordFor(item);
                if (record != null)
                {
                    RemoveRecord(record);
                }
            }

            var index = e.NewStartingIndex >= 0 ? e.NewStartingIndex : Records.Count;
            foreach (var item in e.NewItems?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                AddRecord(item, Math.Min(index++, Records.Count));
            }
        }

        private void AddRecord(object item, int index)
        {
            var record = new DataRecord { DataItem = item, DataPresenter = this };
            Records.Insert(index, record);
            Reindex();
            InitializeRecord?.Invoke(this, new InitializeRecordEventArgs(record));
        }

        private void RemoveRecord(Record record)
        {
            SelectedItems.Records.Remove(record);
            foreach (var cell in SelectedItems.Cells.Where(c => c.Record == record).ToList())
            {
                SelectedItems.Cells.Remove(cell);
            }

            if (ActiveRecord == record)
            {
                ActiveRecord = null;
            }

            Records.Remove(record);
            if (record is DataRecord dataRecord)
            {
                dataRecord.IsDeleted = true;
            }

            Reindex();
        }

        private void Reindex()
        {
            for (int i = 0; i < Records.Count; i++)
            {
                Records[i].Index = i;
            }
        }

        /// <summary>The WPF DataGrid that shows the records; each cell's content sits in a CellValuePresenter.</summary>
        private sealed class PresenterGrid : DataGrid
        {
            private readonly DataPresenterBase owner;

            public PresenterGrid(DataPresenterBase owner)
            {
                this.owner = owner;
                AutoGenerateColumns = true;
                CanUserReorderColumns = true;
                var presenter = new FrameworkElementFactory(typeof(CellValuePresenter));
                presenter.SetValue(ContentControl.ContentProperty, new FrameworkElementFactory(typeof(ContentPresenter)));
                presenter.AddHandler(LoadedEvent, new RoutedEventHandler((s, e) => owner.OnInitializeCellValuePresenter((CellValuePresenter)s)));
                var template = new ControlTemplate(typeof(DataGridCell)) { VisualTree = presenter };
                var style = new Style(typeof(DataGridCell));
                style.Setters.Add(new Setter(TemplateProperty, template));
                CellStyle = style;
            }

            protected override void OnSorting(DataGridSortingEventArgs eventArgs) => owner.OnGridSorting(eventArgs, () => base.OnSorting(eventArgs));
        }
    }

    public partial class XamDataGrid : DataPresenterBase
    {
    }
}

namespace Infragistics.Windows.DataPresenter.Events
{
    using Infragistics.Windows.Editors;

    public class CellChangedEventArgs : RoutedEventArgs
    {
        public CellChangedEventArgs(DataRecord record, Field field)
        {
            Record = record;
            Field = field;
            Cell = new Cell(record, field);
        }

        public DataRecord Record { get; }

        public Field Field { get; }

        public Cell Cell { get; }

        /// <summary>The value editor the cell was edited in (null when it is not one).</summary>
        public ValueEditor Editor { get; internal set; }
    }

    public class CellActivatedEventArgs : RoutedEventArgs
    {
        public CellActivatedEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; }
    }

    public class EditModeStartingEventArgs : RoutedEventArgs
    {
        public EditModeStartingEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; }

        public bool Cancel { get; set; }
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

        /// <summary>Whether the record is initialized again because its sort value changed (never: this stand-in initializes each record once).</summary>
        public bool SortValueChanged => false;
    }

    public class RecordActivatedEventArgs : RoutedEventArgs
    {
        public RecordActivatedEventArgs(Record record)
        {
            Record = record;
        }

        public Record Record { get; }
    }

    public class RecordsDeletingEventArgs : Infragistics.Windows.Controls.Events.CancelableRoutedEventArgs
    {
        public RecordsDeletingEventArgs(IList<DataRecord> records)
        {
            Records = records;
        }

        public IList<DataRecord> Records { get; }

        /// <summary>Whether the grid asks the user first; this stand-in never asks.</summary>
        public bool DisplayPromptMessage { get; set; } = true;
    }

    public class RecordsDeletedEventArgs : RoutedEventArgs
    {
    }

    public class RecordExpandedEventArgs : RoutedEventArgs
    {
        public Record Record { get; set; }
    }

    public class RecordFilterChangedEventArgs : RoutedEventArgs
    {
        public RecordFilter RecordFilter { get; set; }
    }

    public class SelectedItemsChangedEventArgs : RoutedEventArgs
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

    public class SortedEventArgs : RoutedEventArgs
    {
        public SortedEventArgs(FieldSortDescription sortDescription)
        {
            SortDescription = sortDescription;
        }

        /// <summary>The sort now in force, or null when the records are not sorted.</summary>
        public FieldSortDescription SortDescription { get; }
    }
    /// <summary>A cell entering or leaving edit mode.</summary>
    public class EditModeEventArgs : RoutedEventArgs
    {
        public EditModeEventArgs(Cell cell)
        {
            Cell = cell;
        }

        public Cell Cell { get; }

        /// <summary>The value editor the cell is edited in (null when it is not one).</summary>
        public ValueEditor Editor { get; internal set; }
    }

    public class EditModeStartedEventArgs : EditModeEventArgs
    {
        public EditModeStartedEventArgs(Cell cell) : base(cell)
        {
        }
    }

    public class EditModeEndedEventArgs : EditModeEventArgs
    {
        public EditModeEndedEventArgs(Cell cell, bool changesAccepted) : base(cell)
        {
            ChangesAccepted = changesAccepted;
        }

        /// <summary>Whether the edited value was kept (false when the edit was cancelled).</summary>
        public bool ChangesAccepted { get; }
    }

    /// <summary>Raised before the selected cells are copied; the handler may cancel the copy.</summary>
    public class ClipboardCopyingEventArgs : RoutedEventArgs
    {
        public ClipboardCopyingEventArgs(IList<Field> fields, CellValueHolder[,] values)
        {
            Fields = fields;
            Values = values;
        }

        public bool Cancel { get; set; }

        /// <summary>The copied fields, in the order of the values' columns.</summary>
        public IList<Field> Fields { get; }

        /// <summary>The copied values, by record and field.</summary>
        public CellValueHolder[,] Values { get; }

        public int RecordCount => Values.GetLength(0);

        /// <summary>The column of the values the field was copied to (-1 when it was not copied).</summary>
        public int GetSourceFieldIndex(Field field) => field == null ? -1 : Fields.ToList().FindIndex(f => f.Name == field.Name);
    }

    /// <summary>One copied value, and whether it is already the text to put on the clipboard.</summary>
    public class CellValueHolder
    {
        public CellValueHolder(object value, bool isDisplayText)
        {
            Value = value;
            IsDisplayText = isDisplayText;
        }

        public object Value { get; set; }

        public bool IsDisplayText { get; set; }
    }

    /// <summary>A copy or paste that failed; whether the grid tells the user.</summary>
    public class ClipboardOperationErrorEventArgs : RoutedEventArgs
    {
        public ClipboardOperationErrorEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }

        public bool DisplayErrorMessage { get; set; } = true;
    }
}
